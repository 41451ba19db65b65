using FSG.iOSKeychain;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.Events;

public class GameSparksService : MonoBehaviour, IService {
	public const string DEVICE_ID = "device_id";

	[SerializeField]
	protected UnityEvent authenticatedEvent = new UnityEvent();
	[SerializeField]
	protected UnityEvent disconnectedEvent = new UnityEvent();
	[SerializeField]
	protected StringEvent receivedCardPacksEvent = new StringEvent();
	[SerializeField]
	protected UnityEvent outdatedVersionEvent = new UnityEvent();
	
	[SerializeField]
	private IServiceEvent destroyedEvent = new IServiceEvent();


	#region Constants

	//Script-data
	const string SCRIPT_TROPHIES = "trophies";

	//Events
	const string EVENT_ADD_TROPHIES = "add_trophies";
	const string EVENT_COMPLETED_MATCH = "completed_match";


	//The game's current version as a string to compare to the game's latest version on GameSparks
	//If the latest version is not set, or is higher, the user's game will invoke the OutdatedVersionEvent.
	const string GAME_VERSION = "14";

	#endregion

	private static GameSparksService instance;

	public UnityEvent AuthenticatedEvent {
		get {
			return authenticatedEvent;
		}
	}
	public UnityEvent DisconnectedEvent {
		get {
			return disconnectedEvent;
		}
	}
	public StringEvent ReceivedCardPacksEvent {
		get {
			return receivedCardPacksEvent;
		}
	}
	public UnityEvent OutdatedVersionEvent {
		get {
			return outdatedVersionEvent;
		}
	}
	public IServiceEvent DestroyedEvent {
		get {
			return destroyedEvent;
		}
	}

	private void OnDestroy() {
		destroyedEvent.Invoke (this);
	}
	
	private void Start() {
		if(instance != null) {
			Destroy (gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad (gameObject);

		//Log available and authenticated status
		if (Debug.isDebugBuild) {
			Debug.Log(debugName + "GameSparks available: " + GameSparks.Core.GS.Available);
			Debug.Log(debugName + "GameSparks authenticated: " + GameSparks.Core.GS.Authenticated);
		}
		
		//Authentication waits until GameSparks is available
		if (GameSparks.Core.GS.Available) {
			StartCoroutine(deviceAuthenticate());
		}
		else {
			GameSparks.Core.GS.GameSparksAvailable = onGameSparksAvailable;
		}
	}

	public void DeletePlayer() {
		if (!GameSparks.Core.GS.Authenticated) {
			Debug.LogError("Tried to delete player while not connected to GameSparks");
			return;
		}

		new GameSparks.Api.Requests.LogEventRequest().SetEventKey("delete_player").Send((response) => {
			if (response.HasErrors) {
				Debug.LogError(debugName + "Failed to delete player " + response.Errors.JSON);
				return;
			}

			//On success
			if (Debug.isDebugBuild) {
				Debug.Log(debugName + "Player deleted successfully successfully");
			}

			//Force re-launch of app to allow for new default device ID
			GameSparks.Core.GS.Disconnect();
		});
	}

	//-- GameSparks events --

	private void onGameSparksAvailable(bool available) {

		//Log available and authenticated status
		if (Debug.isDebugBuild) {
			Debug.Log(debugName + "GameSparks availability changed to " + available);
			Debug.Log(debugName + "GameSparks authenticated: " + GameSparks.Core.GS.Authenticated);
		}
		
		//GameSparks available but not authenticated - authenticate
		if (available && !GameSparks.Core.GS.Authenticated) {
			StartCoroutine(deviceAuthenticate());
		}

		//GameSparks already authenticated - invoke authenticated event
		else if (available && GameSparks.Core.GS.Authenticated) {
			GameplayStorage.PlayerNameChangedEvent.RemoveListener(SetPlayerName);
			GameplayStorage.PlayerNameChangedEvent.AddListener(SetPlayerName);
			GameplayStorage.TrophiesIncreasedEvent.RemoveListener(onTrophiesIncreased);
			GameplayStorage.TrophiesIncreasedEvent.AddListener(onTrophiesIncreased);
			authenticatedEvent.Invoke();
		
			//Save current ID to keychain if it's not there
			saveIDToKeychain();
		}

		//GameSparks no longer available, invoke disconnected event
		else if (!available) {
			disconnectedEvent.Invoke();
		}
	}


	//-- Authentication --

	private System.Collections.IEnumerator deviceAuthenticate(float delay = 0f) {
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}

		//Try to find device ID from ios keychain

		string deviceId = null;
		
		try {
			deviceId = Keychain.GetValue (DEVICE_ID);
		}
		catch (System.Exception ex) {
			Debug.LogError("Unable to get deviceID from keychain");
			Debug.LogException(ex);
		}

		//Default device ID
		if (string.IsNullOrEmpty (deviceId)) {
			Debug.Log(debugName + "Using default device ID");
			
			new GameSparks.Api.Requests.DeviceAuthenticationRequest().Send(onDeviceAuthenticationResponse);
		}
		
		//Custom device ID
		else {
			Debug.Log(debugName + "Using previously saved device ID");

			new Assets.TowarIO.Scripts.GameSparksIntegration.CustomDeviceAuthenticationRequest().SetDeviceID(deviceId).Send(onDeviceAuthenticationResponse);
		}
	}

	private void onDeviceAuthenticationResponse(AuthenticationResponse response) {
		if(response.HasErrors) {
			Debug.LogError (debugName + "Device authentication failure: " + response.Errors.JSON);
			StartCoroutine(deviceAuthenticate(1));
			return;
		}
		
		//On success
		if(Debug.isDebugBuild)
		{
			Debug.Log(debugName + "Device authentication success");
		}
		handleAuthenticationResponse(response);
	}

	public void AuthenticateWithFacebook(string accessToken) {
		if (Debug.isDebugBuild) {
			Debug.Log (debugName + "AuthenticateWithFacebook()");
		}
		StartCoroutine (facebookAuthenticate (accessToken));
	}
	
	private System.Collections.IEnumerator facebookAuthenticate(string accessToken, float delay = 0f) {
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		
		new GameSparks.Api.Requests.FacebookConnectRequest().SetAccessToken(accessToken).SetSwitchIfPossible(true).SetSyncDisplayName(false).Send((response) => {
			if(response.HasErrors)
			{
				Debug.LogError (debugName + "Facebook authentication failure: " + response.Errors.JSON);
				StartCoroutine(facebookAuthenticate(accessToken, 1));
				return;
			}
			
			//On success
			if(UnityEngine.Debug.isDebugBuild)
			{
				Debug.Log (debugName + "Logged in to GameSparks using Facebook authentication");
			}
			handleAuthenticationResponse(response);
		});
	}

	//Code for getting name, trophies, etc. that is shared between facebook and device authentication
	private void handleAuthenticationResponse(AuthenticationResponse response) {
		//Update name if it has changed
		if (!string.IsNullOrEmpty(response.DisplayName)) {
			GameplayStorage.PlayerNameChangedEvent.RemoveListener (SetPlayerName);
			GameplayStorage.PlayerName = response.DisplayName;
			if (Debug.isDebugBuild) {
				Debug.Log (debugName + "Player name set to " + GameplayStorage.PlayerName);
			}
		}
		GameplayStorage.PlayerNameChangedEvent.RemoveListener(SetPlayerName);
		GameplayStorage.PlayerNameChangedEvent.AddListener(SetPlayerName);
		
		//Update trophies if they've increased (note that they will not be increased server side without submitting an event)
		GameplayStorage.TrophiesIncreasedEvent.RemoveListener(onTrophiesIncreased);
		if (response.NewPlayer.GetValueOrDefault (false) && GameplayStorage.Trophies > 0) {
			AddTrophies (GameplayStorage.Trophies);
		} else {
			int trophies = response.ScriptData.GetInt (SCRIPT_TROPHIES).GetValueOrDefault (0);
			if (trophies > GameplayStorage.Trophies) {
				GameplayStorage.Trophies = trophies;
			}
		}
		GameplayStorage.TrophiesIncreasedEvent.AddListener(onTrophiesIncreased);

		//Other code that holds between authentications
		saveIDToKeychain ();
		authenticatedEvent.Invoke ();
	}

	
	//-- Internal methods --
	private void saveIDToKeychain() {
		try {
			if (string.IsNullOrEmpty (Keychain.GetValue (DEVICE_ID))) {
				Keychain.SetValue (DEVICE_ID, SystemInfo.deviceUniqueIdentifier);
				Debug.Log("Device ID saved to keychain");
			}
		}
		catch (System.Exception ex) {
			Debug.LogError("Unable to access iCloud Keychain:");
			Debug.LogException(ex);
		}
	}

	public void RetrieveGameVersion() {
		StartCoroutine (retrieveGameVersion ());
	}

	private System.Collections.IEnumerator retrieveGameVersion() {
		//Wait until authenticated so that we can fetch properties
		yield return new WaitUntil(() => {
			return GameSparks.Core.GS.Authenticated;
		});
		
		new GameSparks.Api.Requests.GetPropertyRequest().SetPropertyShortCode("game_version").SetDurable (false).Send ((response) => {
			if (response.HasErrors) {
				Debug.LogError(debugName + "Unable to retrieve game version: " + response.Errors.JSON);
				return;
			}

			string latestVersion = null;
			try {
				latestVersion = response.Property.GetString ("game_version_android");
			} catch {
				//Do nothing since the default will be used
			}
			if (string.IsNullOrEmpty (latestVersion)) {
				latestVersion = response.Property.GetString ("game_version");
			}

			string thisVersion = GAME_VERSION;
			
			//Check if this is the current version
			if (Debug.isDebugBuild) {
				Debug.Log(debugName + "Latest game version is " + latestVersion);
			}
			
			//Try to parse version as integers (can be used for string parsing later if integer versions aren't desired)
			int latestVersionNumber, thisVersionNumber;
			if (int.TryParse (latestVersion, out latestVersionNumber) && int.TryParse (thisVersion, out thisVersionNumber)) {		
				//Outdated version (needs an update)
				if (thisVersionNumber < latestVersionNumber) {
					OutdatedVersionEvent.Invoke();
				}
			}
			
			//If version parsing failed, default to a string comparison
			else if (latestVersion != thisVersion) {
				OutdatedVersionEvent.Invoke();
			}
		});
	}

	private void onTrophiesIncreased(int oldTrophies, int newTrophies) {
		int value = newTrophies - oldTrophies;
		if (value > 0) {
			AddTrophies (value);
		}
	}

	public void AddTrophies(int value) {
		new GameSparks.Api.Requests.LogEventRequest().SetEventKey (EVENT_ADD_TROPHIES).SetEventAttribute (SCRIPT_TROPHIES, value).SetDurable (true).Send ((response) => {
			if (response.HasErrors) {
				Debug.LogError(debugName + "Failed to send trophies: " + response.Errors.JSON);
				return;
			}

			//On success
			if (Debug.isDebugBuild) {
				Debug.Log(debugName + "Trophies sent successfully");
			}
		});
	}


	public void ReportMatchCompleted() {
		new GameSparks.Api.Requests.LogEventRequest().SetEventKey (EVENT_COMPLETED_MATCH).SetDurable (true).Send ((response) => {
			if (response.HasErrors) {
				Debug.LogError(debugName + "Failed to report match completed: " + response.Errors.JSON);
				return;
			}
			
			//On success
			if (Debug.isDebugBuild) {
				Debug.Log(debugName + "Match complete sent successfully");
			}

			if (response.ScriptData.GetBoolean("receivedCardPack").GetValueOrDefault(false)) {
				receivedCardPacksEvent.Invoke(Localization.Get("daily-reward-battle-complete"));
			}
		});
	}
	
	public void LogOut() {
		GameSparks.Core.GS.ShutDown();
		GameplayStorage.PlayerNameChangedEvent.RemoveListener (SetPlayerName);
		disconnectedEvent.Invoke();
	}

	public bool IsAuthenticated {
		get {
			return GameSparks.Core.GS.Authenticated;
		}
	}

	public void SetPlayerName(string name) {
		if (!GameSparks.Core.GS.Authenticated) {
			return;
		}
		
		if (Debug.isDebugBuild) {
			Debug.Log (debugName + "SetPlayerName(" + name + ")");
		}
		new GameSparks.Api.Requests.ChangeUserDetailsRequest().SetDisplayName(name).SetDurable(true).Send(response => {
			if (response.HasErrors) {
				Debug.LogError (debugName + "Failed to change player name: " + response.Errors.JSON);
				return;
			}
			
			//On success
			if (Debug.isDebugBuild) {
				Debug.Log (debugName + "Player name set successfully");
			}
		});
	}

	//Used to generate debugging messages
	private string debugName {
		get {
			return "[" + GetType().Name + "] ";
		}
	}
}
