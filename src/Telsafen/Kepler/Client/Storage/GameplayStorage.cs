/*
 * Acts as the game's static store. Persistent settings, purchases and progress live in PlayerPrefs
 * under fixed keys. The current map, towers, players and pop-up are plain static fields that scene
 * code fills in and Pathfinder reads. Player name, trophies and the level derived from trophies
 * raise UnityEvents when they change, so UI can react without polling. Boolean settings are stored
 * as 1 or 0, and each getter supplies its own default when the key is absent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telsafen.Kepler.Client.Storage
{
    public static class GameplayStorage
    {
        /// <summary>
        /// Changing a key string leaves the previously stored value unread; several keys differ
        /// from their constant names, such as trophies stored under winCounter.
        /// </summary>
        private const string HAS_PLAYED_TUTORIAL = "firstGame";
        private const string TIMES_BEATEN_TUTORIAL = "timesBeatenTutorial";
        private const string IS_BOUGHT = "isBought";
        private const string HAS_PURCHASED_SKIN = "hasPurchasedASkin";
        private const string HAS_PURCHASED_CARD_PACK = "hasPurchasedACardPack";
        private const string TROPHIES = "winCounter";
        private const string LOSE_COUNTER = "loseCounter";
        private const string RATED = "rated";
        private const string PLAYER_LEVEL = "playerLevel";
        private const string SOUND = "sound";
        private const string RATE_WIN_COUNTER = "rateWin";
        private const string PLAYER_NAME = "PlayerName";
        private const string HIGH_QUALITY = "highQuality";
        private const string AUTO_LOGIN_SOCIAL = "autoLoginSocial";

        private const string CARDS_OWNED_PREFIX = "cardsOwned";
        
        public const string NullFriendId = null;

        public static StringEvent PlayerNameChangedEvent
        {
            get { return playerNameChangedEvent; }
        }

        public static string PlayerName
        {
            // Defaults to "Player" when no name has been saved.
            get { return PlayerPrefs.GetString(PLAYER_NAME, "Player"); }
            set
            {
                // Setting the same name again neither writes nor fires PlayerNameChangedEvent.
                if (PlayerName != value)
                {
                    PlayerPrefs.SetString(PLAYER_NAME, value);
                    playerNameChangedEvent.Invoke(value);
                }
            }
        }

        public static bool HasPlayedTutorial
        {
            get { return PlayerPrefs.GetInt(HAS_PLAYED_TUTORIAL, 0) == 1; }
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(HAS_PLAYED_TUTORIAL, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(HAS_PLAYED_TUTORIAL, 0);
                }
            }
        }

        public static bool AutoLoginSocial
        {
            // Defaults to enabled when the key is absent, unlike HasPlayedTutorial, which defaults
            // to 0.
            get { return PlayerPrefs.GetInt(AUTO_LOGIN_SOCIAL, 1) == 1; }
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(AUTO_LOGIN_SOCIAL, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(AUTO_LOGIN_SOCIAL, 0);
                }
            }
        }

        public static bool UseHighQualityGraphics
        {
            // Also defaults to enabled when it has never been set.
            get { return PlayerPrefs.GetInt(HIGH_QUALITY, 1) == 1; }
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(HIGH_QUALITY, 1);
                }
                else
                {
                    PlayerPrefs.SetInt(HIGH_QUALITY, 0);
                }
            }
        }

        public static bool isBotMatch = false;
        
        public const float PingTimeout = .25f;

        #region Level
        /// <summary>
        /// Per-level unit caps, exposed through LevelOne to LevelFive as 10, 20, 30, 40 and 50.
        /// </summary>
        private const int MaxUnitsFirstLevel = 10;

        private const int MaxUnitsSecondLevel = 20;

        private const int MaxUnitsThirdLevel = 30;

        private const int MaxUnitsFourthLevel = 40;

        private const int MaxUnitsFifthLevel = 50;

        public static int TimesBeatenTutorial
        {
            // GetInt without a default returns 0 for a missing key, as do IsBought, Rated, Sound
            // and RateWinCounter.
            get { return PlayerPrefs.GetInt(TIMES_BEATEN_TUTORIAL); }
            set { PlayerPrefs.SetInt(TIMES_BEATEN_TUTORIAL, value);  }
        }

        public static int LevelOne
        {
            get { return MaxUnitsFirstLevel; }
        }

        public static int LevelTwo
        {
            get { return MaxUnitsSecondLevel; }
        }

        public static int LevelThree
        {
            get { return MaxUnitsThirdLevel; }
        }

        public static int LevelFour
        {
            get { return MaxUnitsFourthLevel; }
        }

        public static int LevelFive
        {
            get { return MaxUnitsFifthLevel; }
        }
        #endregion

        #region Map and Game goals
        private static int mapSizeX;
        private static int mapSizeZ;
        private static byte[,] tiles;
        private static Tower[,] mapTowers;
        /// <summary>
        /// The lists start empty rather than null, so reading them before a map loads gives zero
        /// items.
        /// </summary>
        private static List<Tower> towers = new List<Tower>();
        private static List<Player> playerList = new List<Player>();
        private static PopUp popUp;

        /// <summary>
        /// Must match the first dimension of MapTiles and MapTowers, because Pathfinder sizes its
        /// search grid from MapSizeX and MapSizeZ.
        /// </summary>
        public static int MapSizeX
        {
            get { return mapSizeX; }
            set { mapSizeX = value; }
        }

        public static int MapSizeZ
        {
            get { return mapSizeZ; }
            set { mapSizeZ = value; }
        }

        /// <summary>
        /// Null until a map is assigned; Pathfinder.FindPath returns an empty path while it is
        /// null.
        /// </summary>
        public static byte[,] MapTiles
        {
            get { return tiles; }
            set { tiles = value; }
        }

        public static Tower[,] MapTowers
        {
            get { return mapTowers; }
            set { mapTowers = value; }
        }

        public static PopUp PopUp
        {
            get { return popUp; }
            set { popUp = value; }
        }

        public static List<Tower> Towers
        {
            get { return towers; }
            set { towers = value; }
        }

        public static List<Player> AllPlayer {
            get { return playerList; }
            set { playerList = value; }
        }

        #endregion

        public static int IsBought
        {
            get { return PlayerPrefs.GetInt(IS_BOUGHT); }
            set { PlayerPrefs.SetInt(IS_BOUGHT, value); }
        }

        public static bool HasPurchasedASkin
        {
            get { return PlayerPrefs.GetInt(HAS_PURCHASED_SKIN, 0) == 1; }
            set { PlayerPrefs.SetInt(HAS_PURCHASED_SKIN, value ? 1 : 0); }
        }
        
        public static bool HasPurchasedACardPack
        {
            get { return PlayerPrefs.GetInt(HAS_PURCHASED_CARD_PACK, 0) == 1; }
            set { PlayerPrefs.SetInt(HAS_PURCHASED_CARD_PACK, value ? 1 : 0); }
        }

        public static IntEvent TrophiesChangedEvent{
            get { return trophiesChangedEvent; }
        }
        
        public static IntPairEvent TrophiesIncreasedEvent{
            get { return trophiesIncreasedEvent; }
        }
        
        public static int Trophies
        {
            get { return PlayerPrefs.GetInt(TROPHIES, 0); }
            set
            {
                // An equal value returns early, so no event fires when nothing changes.
                if (value != Trophies){
                    int oldValue = Trophies;
                    // The old value and level are read before the write because PlayerLevel is
                    // computed from the stored Trophies.
                    int oldLevel = PlayerLevel;
                    PlayerPrefs.SetInt(TROPHIES, value);
                    trophiesChangedEvent.Invoke(value);
                    
                    // Example: if GameSettings maps 9 trophies to level 1 and 12 to level 2,
                    // setting 12 over 9 fires TrophiesChangedEvent(12), then LevelChangedEvent(2),
                    // then TrophiesIncreasedEvent(9, 12).
                    if (PlayerLevel != oldLevel){
                        levelChangedEvent.Invoke(PlayerLevel);
                    }
                    
                    // A decrease fires only the changed event, plus the level event if the level
                    // dropped.
                    if (value > oldValue){
                        trophiesIncreasedEvent.Invoke(oldValue, value);
                    }
                }
            }
        }

        public static int LoseCounter
        {
            get { return PlayerPrefs.GetInt(LOSE_COUNTER, 0); }
            set { PlayerPrefs.SetInt(LOSE_COUNTER, value); }
        }
        
        public static int Rated
        {
            get { return PlayerPrefs.GetInt(RATED); }
            set { PlayerPrefs.SetInt(RATED, value);  }
        }

        public static IntEvent LevelChangedEvent
        {
            get { return levelChangedEvent; }
        }

        /// <summary>
        /// Has no setter and changes only through Trophies.
        /// </summary>
        public static int PlayerLevel
        {
            get { return GameSettings.GetPlayerLevel(Trophies); }
        }

        public static int Sound
        {
            get { return PlayerPrefs.GetInt(SOUND);  }
            set { PlayerPrefs.SetInt(SOUND, value); }
        }

        public static int RateWinCounter
        {
            get { return PlayerPrefs.GetInt(RATE_WIN_COUNTER);  }
            set { PlayerPrefs.SetInt(RATE_WIN_COUNTER, value); }
        }

        public static bool trophiesEnabledThisGame = false;
        public static float lastTauntTime = -1000f;

        /// <summary>
        /// Created once when the class is initialized, so listeners added through the properties
        /// stay registered for the whole session.
        /// </summary>
        private static StringEvent playerNameChangedEvent = new StringEvent();
        private static IntEvent trophiesChangedEvent = new IntEvent();
        private static IntPairEvent trophiesIncreasedEvent = new IntPairEvent();
        private static IntEvent levelChangedEvent = new IntEvent();
    }
}
