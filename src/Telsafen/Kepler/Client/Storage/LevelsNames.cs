/*
 * Holds the scene names, and IsValidMultiplayerLevel accepts only the five battle scenes.
 */
namespace Telsafen.Kepler.Client.Storage
{
    public static class LevelsNames
    {
        /// <summary>
        /// These are compared with SceneManager's active scene name, so they must match the scene
        /// names exactly.
        /// </summary>
        public const string BattleSceneName = "BattleOne";
        public const string BattleSceneTwoName = "BattleTwo";
        public const string BattleSceneThreeName = "BattleThree";
        public const string BattleSceneFourName = "BattleFour";
        public const string BattleSceneFiveName = "BattleFive";
        public const string TutorialSceneName = "TutorialScene";
        public const string Launcher = "Launcher";
        
        /// <summary>
        /// Uses exact, case-sensitive comparison; the tutorial, the launcher, null and any other
        /// name return false.
        /// </summary>
        public static bool IsValidMultiplayerLevel(string name)
        {
            if (name == LevelsNames.BattleSceneName)
            {
                return true;
            }
            if (name == LevelsNames.BattleSceneTwoName)
            {
                return true;
            }
            if (name == LevelsNames.BattleSceneThreeName)
            {
                return true;
            }
            if (name == LevelsNames.BattleSceneFourName)
            {
                return true;
            }
            if (name == LevelsNames.BattleSceneFiveName)
            {
                return true;
            }
            return false;
        }
    }
}
