using System.Collections.Generic;

namespace Assets.Scripts.Achievements
{
	/// <summary>
	/// Google Play achievement IDs for each achievement slot. The base class looks these lists up
	/// by position, so each list must stay in ascending threshold order.
	/// </summary>
	public class AndroidAchievements : TowarIOAchievementsIDsBase, ITowarIOAchievementsIDs
	{
		public AndroidAchievements() : base()
		{
			// GetLevelAchID takes a zero-based level, so the first entry (level 1) is index 0 and
			// level 10 is index 9.
			playerLevelAchIDs = new List<string> {
				"CggIytPu7FMQAhAM", /*Level 1: Solo Cadet*/
				"CggIytPu7FMQAhAN", /*Level 2: War Fighter  */
				"CggIytPu7FMQAhAC", /*Level 3: Deputy Commander   */
				"CggIytPu7FMQAhAD", /*Level 4: Chief Commander   */
				"CggIytPu7FMQAhAE", /*Level 5: General   */
				"CggIytPu7FMQAhAF", /*Level 6: Field Marshal  */
				"CggIytPu7FMQAhAG", /*Level 7: Commander in Chief  */
				"CggIytPu7FMQAhAH", /*Level 8: Strategist */
				"CggIytPu7FMQAhAI", /*Level 9: Tacticanist */
				"CggIytPu7FMQAhAJ" /*Level 10: War Master */
			};
			lifetimeWinsAchIDs = new List<string> { 
				"CggIytPu7FMQAhAP",/*10 Victories*/
				"CggIytPu7FMQAhAQ",/*50 Victories*/
				"CggIytPu7FMQAhAR",/*100 Victories*/
				"CggIytPu7FMQAhAS" /*500 Victories*/
			};
			lifetimeCapturesAchIDs = new List<string> { 
				"CggIytPu7FMQAhAT",/*50 Towers*/
				"CggIytPu7FMQAhAU",/*250 Towers*/
				"CggIytPu7FMQAhAV", /*500 Towers*/
			};
			lifetimeFullyUpgradeAchIDs = new List<string> { 
				"CggIytPu7FMQAhAW",/*Upgrade 25 Towers*/
				"CggIytPu7FMQAhAX",/*Upgrade 50 Towers*/
				"CggIytPu7FMQAhAY",/*Upgrade 100 Towers*/
			};
			// The order must follow the map numbers, because GetWinOnMapAchID(1) returns the first
			// entry.
			winOnMapAchIDs = new List<string> {
				"CggIytPu7FMQAhAd",/*M.D. Melon Field*/
				"CggIytPu7FMQAhAe",/*Sundae Bridge */
				"CggIytPu7FMQAhAf",/*Cookie Crater */
				"CggIytPu7FMQAhAg",/*Gingerbread Ghetto*/
				"CggIytPu7FMQAhAh" /*Candy Canyon*/
			};
		}

		public string StuffedTowerAchID { get { return "CggIytPu7FMQAhAZ";/*Bet it All on Defense*/ } }
		public string LastPlaceAchID { get { return "CggIytPu7FMQAhAc";/*Worst on the Field*/ } }
		public string TakeSameTower5TimesAchID { get { return "CggIytPu7FMQAhAa";/*Tug of War*/ } }
		public string SpeedRunAchID { get { return "CggIytPu7FMQAhAb";/*Prime Time Player*/ } }
		public string ReplayTutorialAchID { get { return "CggIytPu7FMQAhAi";/*First Time?*/ } }
		public string Win5AllianceMatchesAchID { get { return "CggIytPu7FMQAhAj";/*Team Player */ } }
		public string FuryLastTowerAchID { get { return "CggIytPu7FMQAhAk";/*Nobody Steals my Stuff*/ } }
	}
}
