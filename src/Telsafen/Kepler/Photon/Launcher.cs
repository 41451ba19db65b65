using Assets.TowarIO.Scripts.Cards;
using ExitGames.Client.Photon;
using Telsafen.Kepler.Client.Storage;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Telsafen.Kepler.Photon
{
    /// <summary>
    /// The PUN Launcher. It connects to Photon using PUN (Photon Unity Networking) and attempts to start the match
    /// </summary>
    public class Launcher : global::Photon.PunBehaviour
    {
        #region Constants
        /// <summary>
        /// This client's version number. Users are separated from each other by gameversion (which allows you to make breaking changes).
        /// </summary>
        public const string GAME_VERSION = "14";

        /// <summary>
        /// Key used for storing whether we have already rewarded sharing on facebook.
        /// </summary>
        private const string FACEBOOK_REWARD_KEY = "fb_reward";

        /// <summary>
        /// Key used for storing whether we have already rewarded sharing on twitter.
        /// </summary>
        private const string TWITTER_REWARD_KEY = "tw_reward";
        #endregion

        #region Private Fields

        /// <summary>
        /// Whether the server game version has already been requested.
        /// </summary>
        private static bool hasCheckedGameVersion = false;

        /// <summary>
        /// The Maximum number of players per room. When a room is full, it can't be joined by new players, and so new room will be created.
        /// </summary>
        [Tooltip("The maximum number of players per room. When a room is full, it can't be joined by new players, and so new room will be created")]
        public byte MaxPlayersPerRoom = 4;

        #endregion

        #region Public Fields

        /// <summary>
        /// The level sent to Load via PhotonNetwork, can be overriden from the debug settings window
        /// </summary>
        private string DEBUG_overrideLevel = "";

        public string DEBUG_OverrideLevel
        {
            get { return DEBUG_overrideLevel; }
            set { DEBUG_overrideLevel = value; }
        }

        /// <summary>
        /// The PUN loglevel.
        /// </summary>
        public PhotonLogLevel Loglevel;

        /// <summary>
        /// The UI Panel to let the user enter name, connect and play
        /// </summary>
        [Tooltip("The Ui Panel to let the user enter name, connect and play")]
        [SerializeField]
        protected GameObject controlPanel;

        /// <summary>
        /// The UI Label to inform the user that the connection is in progress
        /// </summary>
        [SerializeField]
        [Tooltip("The UI Label to inform the user that the connection is in progress")]
        protected GameObject connectingBanner;

        [SerializeField]
        protected Text connectingBannerText;

        [SerializeField]
        [FormerlySerializedAs("progressLabelCancel")]
        protected Button cancelButton;

        [SerializeField]
        protected AudioSource audioSource;

        [SerializeField]
        protected Text developerModeWarning;
        #endregion

        #region Serialized Private Fields

        [SerializeField]
        private GameObject progressPanel;

        /// <summary>
        /// Progress button.
        /// </summary>
        [SerializeField]
        private Button progressButton;

        /// <summary>
        /// The skin panel which lets you select a character.
        /// </summary>
        [SerializeField]
        private GameObject skinPanel;

        /// <summary>
        /// The main menu buttons.
        /// </summary>
        [SerializeField]
        private GameObject mainButtons;

        /// <summary>
        /// The left button above mainButtons, used for going back to the mainmenu from the perkspanel/mapspanel.
        /// </summary>
        [SerializeField]
        private Button mainMenuButtonOne;

        /// <summary>
        /// The right button above mainButtons, used for going back to the mainmenu from the perkspanel/mapspanel.
        /// </summary>
        [SerializeField]
        private Button mainMenuButtonTwo;

        /// <summary>
        /// The nameinput panel.
        /// </summary>
        [SerializeField]
        private GameObject playerNamePanel;

        /// <summary>
        /// The maps panel which lets you select a map in the singleplayer mode.
        /// </summary>
        [SerializeField]
        private GameObject mapsPanel;

        /// <summary>
        /// Button used for opening the mapsPanel.
        /// </summary>
        [SerializeField]
        private Button mapsButton;

        /// <summary>
        /// Panel used to open after pressing settings button in main menu.
        /// </summary>
        [SerializeField]
        private GameObject settingsPanel;

        /// <summary>
        /// Object which lets the player know that sound is on or off.
        /// </summary>
        [SerializeField]
        private GameObject soundIcon;

        [SerializeField]
        private GameObject dailyBonusBanner;

        [SerializeField]
        private GameObject fbRewardIndicator;

        [SerializeField]
        private GameObject twRewardIndicator;

        [SerializeField]
        private GameObject removeAdsObject;

        [SerializeField]
        AudioClip mainTheme;

        [SerializeField]
        AudioClip easterEggTheme;

        [SerializeField]
        int loopsBeforeEasterEgg;
        #endregion

        /// <summary>
        /// Flag which shows whether we are currently trying to join a room (as opposed to starting our own).
        /// </summary>
        private bool isConnecting;

        /// <summary>
        /// The isOnline daily connect to check to the internet.
        /// </summary>
        private DailyBonus dailyConnect;

        /// <summary>
        /// A list of all map names used for preloading PhotonNetwork in singleplayer.
        /// </summary>
        private string[] mapNames;

        /// <summary>
        /// The level (0-4) variable used for preloading PhotonNetwork in singleplayer after checking what the player level is.
        /// </summary>
        private int levelSelected;

        #region Multiplayer matchmaking

        /// <summary>
        /// The timer in seconds to count down. If greater than 0, the match is about to start and any players still connecting should join
        /// </summary>
        private float matchStartCountdown;

        /// <summary>
        /// Running coroutine for matchStart. Null when inactive.
        /// </summary>
        private Coroutine countdownRoutine;

        /// <summary>
        /// Set to true when starting a tutorial instead of a normal matchmaking game. We don't want to add the player level to the 
        /// custom properties as Photon will then give bigger levels precedence to start, which is found by checking the 'level' key 
        /// in every player's custom properties
        /// </summary>
        private bool startingTutorial;
        #endregion

        #region MonoBehaviour CallBacks

        /// <summary>
        /// MonoBehaviour method called on GameObject by Unity during early initialization phase.
        /// </summary>
        void Awake()
        {
            SetPlayerID();

            PhotonNetwork.logLevel = Loglevel;

            // Don't automatically join lobby. (Default lobby is always used)
            PhotonNetwork.autoJoinLobby = false;

            // Sync scene loading between client.
            PhotonNetwork.automaticallySyncScene = true;

            // Estimated to 1 minute max ping times
            PhotonNetwork.MaxResendsBeforeDisconnect = 8;
            PhotonNetwork.QuickResends = 3;


            //make sure the towers list starts empty at launcher
            GameplayStorage.Towers.Clear();

            if (GameplayStorage.UseHighQualityGraphics)
            {
                QualitySettings.SetQualityLevel(1, true);
            }
            else
            {
                QualitySettings.SetQualityLevel(0, true);
            }

            developerModeWarning.gameObject.SetActive(false);


            if (!hasCheckedGameVersion)
            {
                var gameSpark = GameObject.FindObjectOfType<GameSparksService>();

                if (gameSpark != null)
                {
                    gameSpark.RetrieveGameVersion();
                }

                hasCheckedGameVersion = true;
            }
        }

        /// <summary>
        /// Monobehaviour method which is called after Awake and isEnabled is set to True before Update.
        /// </summary>
        void Start()
        {
            dailyConnect = this.GetComponent<DailyBonus>();
            mapNames = new string[] { "BattleOne", "BattleTwo", "BattleThree", "BattleFour", "BattleFive", };

            mainMenuButtonOne.gameObject.SetActive(false);
            mainMenuButtonTwo.gameObject.SetActive(false);

            connectingBanner.SetActive(false);

            if (GameplayStorage.Sound == 1)
            {
                AudioListener.volume = 1.0f;
            }
            else
            {
                AudioListener.volume = 0;
            }

            StartCoroutine(PlayBackgroundMusic());
        }

        IEnumerator PlayBackgroundMusic()
        {
            while (true)
            {
                for (int i = 0; i < loopsBeforeEasterEgg; i++)
                {
                    GetComponent<AudioSource>().PlayOneShot(mainTheme, 1.0f);
                    yield return new WaitForSeconds(mainTheme.length);
                }

                GetComponent<AudioSource>().PlayOneShot(easterEggTheme, 1.0f);
                yield return new WaitForSeconds(easterEggTheme.length);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the player ID.
        /// </summary>
        private void SetPlayerID()
        {
            // Generate UUID into user id (if not already set)
            if (string.IsNullOrEmpty(PhotonNetwork.player.UserId) || PhotonNetwork.player.UserId.Length < 10)
            {
                string userId;

                try
                {
                    userId = Guid.NewGuid().ToString();
                }
                catch (Exception)
                {
                    userId = UnityEngine.Random.value.ToString();
                }
                PhotonNetwork.player.UserId = userId;
                var playerProperties = PhotonNetwork.player.CustomProperties;
                playerProperties[(byte)253] = userId;

                // also set this property as UserID, as its used for tracking friends (major +1 if UserID is not null...)
                PhotonNetwork.player.SetCustomProperties(playerProperties);
            }

            PhotonNetwork.AuthValues = new AuthenticationValues(PhotonNetwork.player.UserId);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Start the connection process when clicking play button, if not already connected then we try to join, else we attempt connection to Photon.
        /// </summary>
        public void Connect()
        {
            if (dailyConnect.IsOnline && !PhotonNetwork.offlineMode)
            {
                connectingBanner.SetActive(true);
                hideCancelButton();

                isConnecting = true;

                if (PhotonNetwork.connected)
                {
                    joinRoom();
                }
                else
                {
                    PhotonNetwork.ConnectUsingSettings(GAME_VERSION);
                }

                connectingBannerText.text = Localization.Get("connecting");
                controlPanel.SetActive(false);
                mapsPanel.SetActive(false);
                progressPanel.SetActive(false);
            }
            else
            {
                // #Critical, check here if user is not connected to the internet or that the servers are down on gamesparks
                if (PhotonNetwork.offlineMode || !dailyConnect.IsOnline)
                {
                    PhotonNetwork.offlineMode = true;

                    GameplayStorage.trophiesEnabledThisGame = false;
                    PhotonNetwork.CreateRoom(null);

                    connectingBanner.SetActive(true);
                    cancelButton.gameObject.SetActive(false);
                    connectingBannerText.text = Localization.Get("loading");
                    controlPanel.SetActive(false);
                    mapsPanel.SetActive(false);
                    progressPanel.SetActive(false);

                    startBotMatch();
                }
            }
        }
        #endregion

        #region MonoBehaviourPunCallbacks Callbacks

        /// <summary>
        /// MonoBehaviourPunCallbacks method, called by PUN after the connection has been established with the master.
        /// </summary>
        public override void OnConnectedToMaster()
        {
            // we don't want to do anything if we are not attempting to join a room. 
            // this case where isConnecting is false is typically when you lost or quit the game, when this 
            // level is loaded, OnConnectedToMaster will be called, in which case we don't want to automatically 
            // join a room.
            if (isConnecting)
            {
                // #Critical: The first we try to do is to join a potential existing room. 
                // If there is, good, else, we'll be called back with OnPhotonRandomJoinFailed()
                joinRoom();
            }
        }

        /// <summary>
        /// Joins a random room.
        /// </summary>
        void joinRoom()
        {
            PhotonNetwork.JoinRandomRoom(null, 0);
        }

        /// <summary>
        /// Occurs when we failed to connect to the master. 
        /// This could be because the server is down, or networking is not available, etc.
        /// </summary>
        /// <param name="cause">Cause.</param>
        public override void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            if (cause == DisconnectCause.ExceptionOnConnect)
            {
                StartCoroutine(connectToBackupRegion());
            }
        }
        
        /// <summary>
        /// Coroutine used for connecting to the backup photon region after an delay if connection fails for whatever reason.
        /// </summary>
        private IEnumerator connectToBackupRegion()
        {
            yield return new WaitForSeconds(1f);
            PhotonNetwork.ConnectToRegion(GameSettings.BackupPhotonRegion, GAME_VERSION);
        }


        /// <summary>
        /// PUN callbaxk.
        /// </summary>
        /// <param name="codeAndMsg">Code and MSG.</param>
        public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            Debug.Log("Launcher:OnPhotonRandomJoinFailed()");

            RoomOptions roomProperties = new RoomOptions
            {
                MaxPlayers = MaxPlayersPerRoom,

                PlayerTtl = 16000,

                PublishUserId = true
            };

            // #Critical: we failed to join a random room, maybe none exists or they are all full. No worries, we create a new room.
            PhotonNetwork.CreateRoom(null, roomProperties, null);
        }

        /// <summary>
        /// Callback for when player joins a room, sets up player, starts countdown.
        /// </summary>
        public override void OnJoinedRoom()
        {
            // Add player level and picked skin to Custom Properties
            ExitGames.Client.Photon.Hashtable playerProperties = new ExitGames.Client.Photon.Hashtable();

            // also add the players level to his/her playerproperties.
            // NOTE: Photon only calls the playercustomproperties 'setCustomProperties' if it differs from what is already in the player
            // this means if we disconnect from online to offline, the previously cached properties are kept (including gameId, which has caused crashes)
            playerProperties.Add("level", GetComponent<PlayerLevelController>().PlayerLevel);
            playerProperties.Add("skin", skinPanel.GetComponent<ScrollSnapRect>().CurrentPageIndex);
            PhotonNetwork.player.SetCustomProperties(playerProperties);

            // PhotonNetwork.playerList does not work when offline (it does not contain any players when connecting to an offline session).
            // do this check in case we have joined a match while in offline mode and later got into an online match (don't want
            // to load a bot match after joining an online room in that case). Since this is rarely the case, we need to have called OnJoinedRoom to
            // read the previous setCustomProperties call, which would overwrite our properties and only set player level, so here we abort and continue
            // as normal
            if (PhotonNetwork.offlineMode && !startingTutorial)
            {
                return;
            }

            if (!startingTutorial)
            {
                Amplitude.Instance.logEvent("START_FIND");

                if (PhotonNetwork.isMasterClient)
                {
                    countdownRoutine = StartCoroutine(runCountdown());
                }

                if (!PhotonNetwork.offlineMode)
                {
                    GameplayStorage.trophiesEnabledThisGame = true;
                }

                showCancelButton();
            }
        }

        /// <summary>
        /// Runs the countdown.
        /// </summary>
        IEnumerator runCountdown()
        {
            matchStartCountdown = GameSettings.MaxSearchTime;

            while (matchStartCountdown > 0f)
            {
                // Let's never wait for less than 1 second, considering countdown will be integer value
                float delay = Mathf.Min(1f, matchStartCountdown);
                yield return new WaitForSeconds(delay);
                matchStartCountdown -= delay;

                // we want to check it here as sometimes we can get out of this loop while waiting on our delay and this will
                // prevent us from attempting to send RPC's before we have left the room.
                if (PhotonNetwork.inRoom)
                {
                    // inform everyone waiting of the time left on the clock, and if an RIC is available
                    photonView.RPC("ShowCountdown", PhotonTargets.All, Mathf.CeilToInt(matchStartCountdown));
                }

                // tell our room we no longer want people to join and close the gates for anyone new
                if (matchStartCountdown < GameSettings.JoinRoomCutoffTime && PhotonNetwork.room.IsVisible)
                {
                    PhotonNetwork.room.IsVisible = false;
                    PhotonNetwork.room.IsOpen = false;
                }

                // Can not leave the game/room shortly before starting as the client might be waiting for 
                // a pvp room to be created (fallback to bot after 10 seconds).
                if (cancelButton.IsActive() && matchStartCountdown <= GameSettings.LeaveRoomCutoffTime)
                {
                    hideCancelButton();
                    // disable ui leave room button
                }
            }

            if (PhotonNetwork.playerList.Length == 1)
            {
                startBotMatch();
            }
            else
            {
                StartCoroutine(startMatch());
            }
        }

        /// <summary>
        /// The RPC to inform a match is starting soon, or the search for a match has taken too long.
        /// </summary>
        /// <param name="timeLeft">Time left to on the countdown</param>
        /// <param name="info">RMI info</param>
        [PunRPC]
        void ShowCountdown(int timeLeft, PhotonMessageInfo info)
        {
            // only the master client is allowed to call this so if an invalid ping is received, we're safe as no one can modify the code
            if (!info.sender.IsMasterClient)
            {
                return;
            }

            // build list of found clients
            string countdownLabel = "";

            if (GameSettings.ShowConnectedPlayersInQueue)
            {
                countdownLabel += Localization.GetFormatted("found-players", PhotonNetwork.playerList.Length, MaxPlayersPerRoom);
                countdownLabel += "\n";
            }

            countdownLabel += Localization.GetFormatted("game-starts-in", timeLeft);

            connectingBannerText.text = countdownLabel;

            // can not leave the game/room shortly before starting
            if (timeLeft <= GameSettings.LeaveRoomCutoffTime)
            {
                hideCancelButton();
                // disable ui leave room button
            }
        }

        /// <summary>
        /// Method called when we successfully connect a player to the room, either by room creation
        /// or by joining and OnDisconnected callback.
        /// </summary>
        /// <param name="newPlayer">New player.</param>
        public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            if (PhotonNetwork.playerList.Length == MaxPlayersPerRoom)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    PhotonNetwork.room.IsOpen = false;

                    if (GameSettings.StartImmediatelyWhenRoomFull)
                    {
                        StartCoroutine(startMatch(1f));
                    }
                }
            }
            else
            { // if we received a callback but did not hit the main or min wait time, we can still show cancel button
                showCancelButton();
            }
        }

        /// <summary>
        /// Raised when a player leaves the room.
        /// </summary>
        /// <param name="other">The other player that has left.</param>
        public override void OnPhotonPlayerDisconnected(PhotonPlayer other)
        {
            // only master client open and closes the room during matchmaking
            if (PhotonNetwork.isMasterClient)
            {
                if (PhotonNetwork.playerList.Length < MaxPlayersPerRoom)
                {
                    PhotonNetwork.room.IsOpen = true;
                }
            }

            showCancelButton();
        }

        /// <summary>
        /// Turns the control panel back on after disconnecting from Photon.
        /// </summary>
        public override void OnDisconnectedFromPhoton()
        {
            connectingBanner.SetActive(false);
            controlPanel.SetActive(true);
            playerNamePanel.SetActive(true);
            skinPanel.SetActive(true);

            if (DailyBonus.IsAvailable)
            {
                dailyBonusBanner.SetActive(true);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Starts the bot match in singleplayer. This is the solution if only one player is present.
        /// </summary>
        private void startBotMatch()
        {
            if (countdownRoutine != null)
            {
                StopCoroutine(countdownRoutine);
            }

            // have to return if connection to master returns when we're not in Launcher scene anymore. This causes a crash
            var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            if (scene.name != "Launcher")
            {
                return;
            }

            GameplayStorage.isBotMatch = true;

            if (!PhotonNetwork.offlineMode)
            {
                GameplayStorage.trophiesEnabledThisGame = true;

                PhotonNetwork.room.IsVisible = false;
                PhotonNetwork.room.IsOpen = false;
                // Disconnect from the Photon Online Server
                PhotonNetwork.Disconnect();
                PhotonNetwork.offlineMode = true;
            }

            if (Telsafen.Kepler.Client.Storage.LevelsNames.IsValidMultiplayerLevel(DEBUG_overrideLevel))
            {
                PhotonNetwork.LoadLevel(DEBUG_overrideLevel);
                return;
            }

            switch (GameplayStorage.PlayerLevel)
            {
                case 0:
                case 1:
                case 2:
                    PhotonNetwork.LoadLevel(mapNames[0]);
                    break;
                case 3:
                case 4:
                    levelSelected = UnityEngine.Random.Range(0, 2);
                    PhotonNetwork.LoadLevel(mapNames[levelSelected]);
                    break;
                case 5:
                case 6:
                    levelSelected = UnityEngine.Random.Range(0, 3);
                    PhotonNetwork.LoadLevel(mapNames[levelSelected]);
                    break;
                case 7:
                case 8:
                    levelSelected = UnityEngine.Random.Range(0, 4);
                    PhotonNetwork.LoadLevel(mapNames[levelSelected]);
                    break;
                case 9:
                case 10:
                    levelSelected = UnityEngine.Random.Range(0, 5);
                    PhotonNetwork.LoadLevel(mapNames[levelSelected]);
                    break;
            }
        }

        /// <summary>
        /// The actual match starts. We close the room from any players entering, fetch the loading string, 
        /// then load the next level as the masterClient.
        /// </summary>
        private IEnumerator startMatch(float extraDelay = 0f)
        {
            // tiny delay so player can see last round
            if (extraDelay > 0f)
            {
                yield return new WaitForSeconds(extraDelay);
            }

            GameplayStorage.isBotMatch = false;
            GameplayStorage.trophiesEnabledThisGame = true;

            if (countdownRoutine != null)
            {
                StopCoroutine(countdownRoutine);
            }

            // setup players
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.room.IsVisible = false;
                PhotonNetwork.room.IsOpen = false;
                object levelValue;
                int count = 0;
                int minPlayerLevel = -1;

                foreach (PhotonPlayer player in PhotonNetwork.playerList)
                {
                    count++;
                    player.CustomProperties.TryGetValue("level", out levelValue); // could link this to Rank instead
                    player.CustomProperties["gameId"] = count; // used for determining which to send RPC data to after level load
                    player.CustomProperties["ready"] = false; // used for determining when all players selected tower and setting up their tower matrix
                    player.SetCustomProperties(player.CustomProperties);

                    int playerLevel = 1; // just a default to have the game populated with cards instead of none

                    // if we couldn't retrieve the player level, log it
                    if (levelValue == null)
                    {
                        Debug.Log("Unable to read level from player " + player.NickName + " (" + player.UserId + ")");
                    }
                    else
                    {
                        playerLevel = (int)levelValue;
                    }

                    // store in the lowest level player as the match setting
                    if (minPlayerLevel == -1)
                    {
                        minPlayerLevel = playerLevel;
                    }
                    else if (minPlayerLevel > playerLevel)
                    {
                        minPlayerLevel = playerLevel;
                    }
                }
                
                if (Telsafen.Kepler.Client.Storage.LevelsNames.IsValidMultiplayerLevel(DEBUG_overrideLevel))
                {
                    PhotonNetwork.LoadLevel(DEBUG_overrideLevel);
                    yield break;
                }

                // notice we don't enter any online map if either player is <= 1, since we don't want to throw a new
                // player it it's first match in the deep end, so everyone will have at least 2 online matches as bot match
                if (minPlayerLevel >= 0 && minPlayerLevel < 3)
                {
                    PhotonNetwork.LoadLevel(mapNames[0]);
                }
                else if (minPlayerLevel >= 3 && minPlayerLevel < 5)
                {
                    PhotonNetwork.LoadLevel("BattleTwo");
                }
                else if (minPlayerLevel >= 5 && minPlayerLevel < 7)
                {
                    PhotonNetwork.LoadLevel("BattleThree");
                }
                else if (minPlayerLevel >= 7 && minPlayerLevel < 9)
                {
                    PhotonNetwork.LoadLevel("BattleFour");
                }
                else if (minPlayerLevel >= 9)
                {
                    PhotonNetwork.LoadLevel("BattleFive");
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Called from UI component to leave a room, which causes no clients to attempt to connect
        /// after an OnDisconnectedCallback.
        /// </summary>
        public void LeaveRoom()
        {
            StartCoroutine(leaveRoom());
        }

        private IEnumerator leaveRoom()
        {
            if (countdownRoutine != null)
            {
                StopCoroutine(countdownRoutine);
            }

            Amplitude.Instance.logEvent("CANCEL_FIND");

            PhotonNetwork.LeaveRoom(true);
            yield return new WaitForSeconds(1f);
            PhotonNetwork.Disconnect();
        }

        public void ShowLeaderBoard()
        {
            ILeaderboardsController leaderboardService = ServiceLocator.Get<ILeaderboardsController>();

            if (leaderboardService != null)
            {
                leaderboardService.ShowLeaderboard();
            }
        }

        public void ShowAchievements()
        {
            IAchievementService achievementService = ServiceLocator.Get<IAchievementService>();

            if (Debug.isDebugBuild)
            {
                Debug.Log(debugName + $"ShowAchievements() {achievementService}");
            }

            if (achievementService != null)
            {
                achievementService.ShowAchievements();
            }
        }

        private string debugName
        {
            get
            {
                return "[" + this.GetType().Name + "] ";
            }
        }

        public void SignOutOfGooglePlay()
        {
            GameObject.FindObjectOfType<MobileSocialService>().ExitGoogleAccount();
        }

        private void showCancelButton()
        {
            cancelButton.gameObject.SetActive(true);
        }

        private void hideCancelButton()
        {
            cancelButton.gameObject.SetActive(false);
        }

        private void OnApplicationPause()
        {
            if (PhotonNetwork.isMasterClient)
            {
                if (!PhotonNetwork.offlineMode && !GameplayStorage.isBotMatch)
                {
                    LeaveRoom();
                }
            }
        }

        /// <summary>
        /// Opens up the progress panel. First it checks if the player is not on the main menu page and if so takes the player back to the mainmenu.
        /// The mainmenu has to be open before it can 'enter' the progress panel.
        /// </summary>
        public void ShowProgressBar()
        {
            if (!playerNamePanel.activeSelf)
            {
                GoToMainMenu();
            }

            setMainMenuVisible(false);

            // hide progress button - used for opening progress panel
            progressButton.gameObject.SetActive(false);

            progressPanel.SetActive(true);
            mainMenuButtonOne.gameObject.SetActive(true);

            // slide to correct player level
            progressPanel.GetComponent<ScrollSnapRect>().Init();
            StartCoroutine(WaitToLerpPanel(false));
        }

        private IEnumerator WaitToLerpPanel(bool isMap)
        {
            // Deactivate mainButtons because this one (covers) is active on top of the perks/mapview menu
            mainButtons.SetActive(false);

            // Give it a little extra bit of time
            yield return new WaitForSeconds(0.5f);

            // If the map is open, execute the code in the switch
            if (isMap)
            {
                switch (GameplayStorage.PlayerLevel)
                {
                    case 1:
                        break;
                    case 2:
                        break;
                    case 3:
                    case 4:
                        mapsPanel.GetComponent<ScrollSnapRect>().LerpToPage(1);
                        break;
                    case 5:
                    case 6:
                        mapsPanel.GetComponent<ScrollSnapRect>().LerpToPage(2);
                        break;
                    case 7:
                    case 8:
                        mapsPanel.GetComponent<ScrollSnapRect>().LerpToPage(3);
                        break;
                    case 9:
                    case 10:
                        mapsPanel.GetComponent<ScrollSnapRect>().LerpToPage(4);
                        break;
                    default:
                        break;
                }
            }
            else // If the map is not open, it means the perks is open so lerp to respective page
            {
                if (this.GetComponent<PlayerLevelController>().PlayerLevel >= 9)
                {
                    progressPanel.GetComponent<ScrollSnapRect>().LerpToPage(9);
                }
                else
                {
                    progressPanel.GetComponent<ScrollSnapRect>().LerpToPage(GameplayStorage.PlayerLevel);
                }
            }
        }

        /// <summary>
        /// Opens the map panel. Checks if the playername field is not on which means it checks the player is on the mainmenu. If it is not, then
        /// it goes back to the mainmenu after which the mapspanel can be opened.
        /// </summary>
        public void ShowMapsPanel()
        {
            if (!playerNamePanel.activeSelf)
            {
                GoToMainMenu();
            }

            setMainMenuVisible(false);
            progressButton.gameObject.SetActive(false);
            mapsPanel.SetActive(true);
            mainMenuButtonTwo.gameObject.SetActive(true);
            mapsPanel.GetComponent<ScrollSnapRect>().Init();

            if (ServiceLocator.Get<IAdsController>() != null)
            {
                StartCoroutine(WaitToLerpPanel(true));
            }
        }

        /// <summary>
        /// Goes to the main menu, all options were open from. It sets the maps panel, perks panel and balloon/tower panels all false. This way it
        /// resets everything back to what it supposed to look like when the player is using the first layer in the menu system.
        /// </summary>
        public void GoToMainMenu()
        {
            // Show current progress button
            progressButton.gameObject.SetActive(true);

            setMainMenuVisible(true);

            // Hide map if it's active and story button
            mapsPanel.SetActive(false);
            mainMenuButtonTwo.gameObject.SetActive(false);

            // Hide progress panel if it's active
            progressPanel.SetActive(false);
            mainMenuButtonOne.gameObject.SetActive(false);
        }

        private void setMainMenuVisible(bool visible)
        {
            if (visible && DailyBonus.IsAvailable)
            {
                dailyBonusBanner.SetActive(true);
            }
            else
            {
                dailyBonusBanner.SetActive(false);
            }

            // Active this because it attributes to the same layer as
            // toggling settings and mapspanel
            playerNamePanel.SetActive(visible);
            skinPanel.SetActive(visible);
            mapsButton.gameObject.SetActive(visible);
            mainButtons.SetActive(visible);
        }

        /// <summary>
        /// Method to open the settings screen when the settings button is pressed. It always opens first followed by showing the audiomanager or sound off icon.
        /// </summary>
        public void OpenSettingsScreen()
        {
            if (!playerNamePanel.activeSelf)
            {
                GoToMainMenu();
            }
            else
            {
                // Toggle this so you can't play in the background
                controlPanel.GetComponent<CanvasGroup>().alpha = 0;
                controlPanel.GetComponent<CanvasGroup>().interactable = false;
            }

            controlPanel.SetActive(false);
            settingsPanel.SetActive(true);

            // Toggle sound icon
            if (GameplayStorage.Sound == 1)
            {
                soundIcon.SetActive(true);
            }
            else
            {
                soundIcon.SetActive(false);
            }

            // If the player hasn't got a reward for sharing on facebook/twitter it will show
            // a reward notification on the button, else the notification disappears
            if (PlayerPrefs.GetInt(FACEBOOK_REWARD_KEY) == 0)
            {
                fbRewardIndicator.SetActive(true);
            }
            else
            {
                fbRewardIndicator.SetActive(false);
            }

            if (PlayerPrefs.GetInt(TWITTER_REWARD_KEY) == 0)
            {
                twRewardIndicator.SetActive(true);
            }
            else
            {
                twRewardIndicator.SetActive(false);
            }
        }

        /// <summary>
        /// Closes the settings screen, shows the playerinput panel.
        /// </summary>
        public void CloseSettingsScreen()
        {
            // Toggle this back to how it was
            controlPanel.GetComponent<CanvasGroup>().alpha = 1;
            controlPanel.GetComponent<CanvasGroup>().interactable = true;
            controlPanel.SetActive(true);

            settingsPanel.SetActive(false);
        }

        /// <summary>
        /// Open up the card management screen 
        /// </summary>
        public void ShowCardManagementScreen()
        {
            if (!mainButtons.activeSelf)
            {
                GoToMainMenu();
            }

            PanelManager.Instance.ShowCardManagementPanel();

            if (ServiceLocator.Get<ICardInventory>().PacksOwned > 0)
            {
                PanelManager.Instance.ShowOpenCardPacksPanel();
            }
        }

        public void ShowCardSelectionScreen()
        {
            if (!mainButtons.activeSelf)
            {
                GoToMainMenu();
            }

            PanelManager.Instance.ShowCardSelectionPanel();
        }

        public void ShowBuyPacksScreen()
        {
            if (!mainButtons.activeSelf)
            {
                GoToMainMenu();
            }

            PanelManager.Instance.ShowBuyCardPacksPanel();
        }
        #endregion

        public void StartTutorial()
        {
            startingTutorial = true;

            GameplayStorage.trophiesEnabledThisGame = false;

            PhotonNetwork.offlineMode = true;

            if (PhotonNetwork.inRoom)
            {
                PhotonNetwork.LeaveRoom(true);
            }

            PhotonNetwork.CreateRoom(null);

            connectingBannerText.text = Localization.Get("loading");
            connectingBanner.SetActive(true);
            PhotonNetwork.LoadLevel("TutorialScene");
        }

        /// <summary>
        /// Toggles the audio listener volume and turns the icon for volume opening or closing.
        /// </summary>
        public void SoundOff()
        {
            if (GameplayStorage.Sound == 1)
            {
                GameplayStorage.Sound = 0;
                AudioListener.volume = 0;
                soundIcon.SetActive(false);
            }
            else
            {
                GameplayStorage.Sound = 1;
                AudioListener.volume = 1;
                soundIcon.SetActive(true);
            }
        }

        public void UnlockPurchasedSkin(int id)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log($"Unlock purchased skin {(Skin)id} ({id})");
            }

            ContentStorage.UnlockSkin((Skin)id);

            GameplayStorage.HasPurchasedASkin = true;
        }

        public void RefreshControlPanel()
        {
            StartCoroutine(refreshControlPanel());
        }

        private IEnumerator refreshControlPanel()
        {
            // workaround for skin preview freezing when returning from changing skin and player is offline
            // when using unity games services to unlock achievements
            yield return new WaitForSeconds(0.02f);
            controlPanel.SetActive(false);
            controlPanel.SetActive(true);
        }

        public void PlayLauncherSoundMenu(AudioClip audio)
        {
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }
            audioSource.PlayOneShot(audio);
        }

        public void OpenLink(string link)
        {
            Application.OpenURL(link);
        }

        public void AddedRewerd(string key)
        {
            if (key == "fb")
            {
                if (PlayerPrefs.GetInt(FACEBOOK_REWARD_KEY) == 0)
                {
                    GameplayStorage.Trophies += 10;
                    fbRewardIndicator.SetActive(false);
                    PlayerPrefs.SetInt(FACEBOOK_REWARD_KEY, 1);
                }
            }

            if (key == "tw")
            {
                if (PlayerPrefs.GetInt(TWITTER_REWARD_KEY) == 0)
                {
                    GameplayStorage.Trophies += 10;
                    twRewardIndicator.SetActive(false);
                    PlayerPrefs.SetInt(TWITTER_REWARD_KEY, 1);
                }
            }
        }

        public void RemoveAds()
        {
            GameplayStorage.IsBought = 1;
            removeAdsObject.SetActive(false);
        }
    }
}
