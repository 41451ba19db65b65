/*
 * Sets up a networked match when the battle scene loads and handles Photon connection events for
 * it. Start spawns the local player through PhotonNetwork.Instantiate. Then, depending on offline
 * mode, the active scene and the bot-match flag, it adds AI players, adds one tutorial AI, or only
 * logs an analytics event. Disconnect callbacks reconnect and rejoin unless isExitRoom is set. A
 * remote player leaving clears the local player's friend link and shows the result screen. Awake
 * records the match start time that MatchDuration measures from.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Telsafen.Kepler.Photon
{
    public class TowarIOGameManager : global::Photon.PunBehaviour
    {
        /// <summary>
        /// Assigned in Start rather than Awake, so other scripts can rely on it only after this
        /// object's Start has run.
        /// </summary>
        public static TowarIOGameManager Instance;
        
        #region Public Variables

        [Tooltip("The prefab to use for representing the player")]
        public GameObject playerPrefab;
        public GameObject aiPrefab;
        
        public bool isExitRoom;
        public int playerId;

        #endregion

        #region Private Variables

        [SerializeField]
        private string [] firstNameSyllables; 
        /// <summary>
        /// Counts disconnects for the lifetime of this manager and is only logged.
        /// </summary>
        private int disconnectsCount;
        private float matchStartTime;

        #endregion

        /// <summary>
        /// Writes playerId when this client owns the view and overwrites it when reading, so
        /// observers receive the owner's value.
        /// </summary>
        private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
	        stream.Serialize(ref this.playerId);
        }

        #region MonoBehaviour Messages

        void Awake()
        {
            // Awake runs before Start, so MatchDuration counts from scene load rather than from
            // player spawning.
            matchStartTime = Time.time;
        }
        
        void Start()
        {
            Instance = this;
            PlayerColorMapping.Reset();

            if (playerPrefab == null)
            {
                Debug.LogError("<Color=Red><a>Missing</a></Color> playerPrefab Reference. Please set it up in GameObject 'Game Manager'", this);
            }
            else
            {
                // An existing local player instance means one already survived into this scene, so
                // nothing new is spawned.
                if (PlayerManager.LocalPlayerInstance == null)
                {
                    Player player = null;

                    try
                    {
                        player = PhotonNetwork.Instantiate(this.playerPrefab.name, new Vector3(0f, 0f, 0f), Quaternion.identity, 0).GetComponent<Player>();
                    }
                    catch (Exception e)
                    {
                        // The error is logged and player stays null, so no AI or analytics setup
                        // follows.
                        Debug.LogError("[TowarIOGameManager] Start() " + e.Message);
                    }

	                if (player != null)
	                {
		                if (PhotonNetwork.offlineMode)
		                {
			                if (SceneManager.GetActiveScene().name != Telsafen.Kepler.Client.Storage.LevelsNames.TutorialSceneName)
			                {
				                Amplitude.Instance.logEvent("START_OFFLINE");
				                startBotMatch(player);
			                }
		                }
		                if (PhotonNetwork.offlineMode)
		                {
			                // The tutorial gets a single AI opponent with playerId 2 instead of a
			                // full bot match.
			                if (SceneManager.GetActiveScene().name == Telsafen.Kepler.Client.Storage.LevelsNames.TutorialSceneName)
			                {
				                Player instAi = PhotonNetwork.Instantiate(this.aiPrefab.name, new Vector3(0f, 0f, 0f), Quaternion.identity, 0).GetComponent<Player>();
				                instAi.playerId = 2;
				                instAi.playerName = CreateNewName();
				                instAi.Create();
			                }
		                }
		                else if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient && Telsafen.Kepler.Client.Storage.GameplayStorage.isBotMatch)
		                {
			                // Online bots are spawned only on the master client, since
			                // PhotonNetwork.Instantiate creates each object for every client in
			                // the room.
			                Amplitude.Instance.logEvent("START_ONLINE_BOT_MATCH");
			                startBotMatch(player);
		                }
		                else if (!PhotonNetwork.offlineMode)
		                {
			                var evtArgs = new System.Collections.Generic.Dictionary<string, object>();
			                evtArgs["players"] = PhotonNetwork.playerList.Length;
			                evtArgs["master_client"] = PhotonNetwork.isMasterClient;
			                Amplitude.Instance.logEvent("START_ONLINE", evtArgs);
		                }
	                }
                }
                else
                {
                    Debug.Log("Ignoring scene load for " + SceneManager.GetActiveScene().name);
                }
            }
		}

		private void startBotMatch(Player player)
		{
			// Random.Range with integer bounds excludes the maximum, so the local id is 1 to 4.
			playerId = UnityEngine.Random.Range(1, 5); // На случай, чтобы в режиме Быстрая игра создали случайного персонажа.
			player.playerId = playerId;
			player.UpdateCameraStartPosition();

			// Fills every other id from 1 to 4 with an AI; with playerId 3, AIs get ids 1, 2 and
			// 4.
			for (int i = 1; i <= 4; i++)
			{
				if (i != playerId)
				{
					Player instAi = PhotonNetwork.Instantiate(this.aiPrefab.name, new Vector3(0f, 0f, 0f), Quaternion.identity, 0).GetComponent<Player>();
					instAi.playerId = i;
					instAi.playerName = CreateNewName();
					instAi.Create();
				}
			}
		}


		public override void OnLeftRoom()
        {
            Debug.Log(" + --------------------- OnLeftRoom");
        }

        public override void OnPhotonPlayerConnected(PhotonPlayer other)
        {
            Debug.Log("OnPhotonPlayerConnected() " + other.NickName);
            if (PhotonNetwork.isMasterClient) {
                Debug.Log("OnPhotonPlayerConnected isMasterClient " + PhotonNetwork.isMasterClient);
            }
        }

        public override void OnPhotonPlayerDisconnected(PhotonPlayer other)
        {
            Debug.Log("OnPhotonPlayerDisconnected() " + other.NickName);
            // The friend clearing and result screen apply only while an object named PlayerUI
            // exists.
            if (GameObject.Find("PlayerUI"))
            {
                Player player = Player.GetLocalPlayer();
                player.ClearFriend(other.UserId);
                player.ShowWinLoseScreen();
                Debug.Log("ClearFriend");
            }                      
        }
        
        public override void OnDisconnectedFromPhoton()
        {
            disconnectsCount++;
            Debug.Log(" + --------------------- OnDisconnectedFromPhoton: " + disconnectsCount);

            // Unless the player chose to exit, a dropped connection tries to rejoin the same room;
            // otherwise the game returns to the Launcher scene.
            if (!isExitRoom)
            {
	            PhotonNetwork.ReconnectAndRejoin();
            }
            else
            {
	            SceneManager.LoadScene("Launcher");
            }
        }

        public override void OnConnectedToPhoton()
        {
            Debug.Log(" + --------------------- OnConnectedToPhoton");
        }

        #endregion

        #region Public Methods

        public void LeaveRoom()
        {
            PhotonNetwork.LeaveRoom(true);
            Debug.Log("+ ----------------------- LeaveRoom");
        }

        #endregion

        #region Private Methods

        private string CreateNewName()
        {
            string firstName = "";
            // Gives 2 or 3 syllables because the integer Range excludes its upper bound;
            // firstNameSyllables must be non-empty and must yield a non-empty name, or Substring
            // throws.
            int syllableCount = UnityEngine.Random.Range(2, 4);
            for (int i = 0; i < syllableCount; i++)
            {
                firstName += firstNameSyllables[UnityEngine.Random.Range(0, firstNameSyllables.Length)];
            }
	    		
            // первая буква всегда в верхнем регистре
            string firstLetter = firstName.Substring(0, 1);
            firstName = firstName.Remove(0, 1);
            firstName = firstLetter.ToUpper() + firstName;

            return firstName;
        }

        
        #endregion

        #region Properties

        public float MatchStartTime {
            get { return matchStartTime; }
        }
        
        public float MatchDuration {
            // Seconds of scaled game time since Awake, so it stops advancing while Time.timeScale
            // is 0.
            get { return Time.time - matchStartTime; }
        }

        #endregion
    }
}
