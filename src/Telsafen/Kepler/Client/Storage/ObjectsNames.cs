/*
 * Holds string constants, grouped by the existing comments, that the client uses to name objects
 * and keys. Because they are const, each value is copied into referencing code at compile time, so
 * any change needs every user recompiled.
 */
namespace Telsafen.Kepler.Client.Storage
{
    public static class ObjectsNames
    {
        //nullString
        public const string NullString = "";
        //nameGameObjects
        public const string GamePlay = "MapSocket";
        public const string Ui = "Ui";
        public const string TowerCount = "TowerCount";
        public const string MiniMap = "MiniMap";
        public const string UnitColor = "UnitColor";
        public const string UnitModel = "UnitModel";

        //unitNames
        public const string UnitName = "UnitSocket";
        /// <summary>
        /// Each of these five variants puts its own suffix letter in front of UnitName's string,
        /// e.g. UnitNameZ gives "ZUnitSocket".
        /// </summary>
        public const string UnitNameZ = "ZUnitSocket";
        public const string UnitNameX = "XUnitSocket";
        public const string UnitNameH = "HUnitSocket";
        public const string UnitNameV = "VUnitSocket";
        public const string UnitNameP = "PUnitSocket";
        //particleSystemChile
        public const string ChildParticle = "First";

        public const string ColorBanner = "cloth";
        public const string Camera = "Camera";
        /// <summary>
        /// This value and PopUp's include the "(Clone)" suffix, so only names ending that way
        /// match.
        /// </summary>
        public const string PlayerNameOnScene = "Player(Clone)";
        public const string LevelId = "levelId";
        public const string EnableAi = "EnableAi";
        
        public const string TowerModel = "towerModel";
        
        public const string PercentIcon = "PercentCountIcon";
        
        public const string Tutorial = "Tutorial";
        public const string UserInterface = "UserInterface";
        public const string LobbyManager = "LobbyManager";
        public const string PopUp = "PopUp(Clone)";
        public const string GameOver = "GameOver";
        public const string Google = "GoogleAPI";
        
        public const string GameManager = "GameManager";
        
        

        public const string PlayerUi = "PlayerUI";
    }
}
