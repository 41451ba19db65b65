/*
 * Supplies the iOS achievement IDs. The constructor fills the five protected lists that
 * TowarIOAchievementsIDsBase indexes into, each property returns one fixed ID, and
 * GetPercentageIncrement gives the progress step for counted achievements. The lookups index by
 * position, so list order matters.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Achievements
{
	public class IOSAchievements : TowarIOAchievementsIDsBase, ITowarIOAchievementsIDs
	{
		public IOSAchievements() : base()
		{
			// Ordered by level, so GetLevelAchID(0) returns "level_one".
			playerLevelAchIDs = new List<string> {
				"level_one",
				"level_two",
				"level_three",
				"level_four",
				"level_five",
				"level_six",
				"level_seven",
				"level_eight",
				"level_nine",
				"level_ten"
			};
			lifetimeWinsAchIDs = new List<string> { 
				"wins10",
				"wins50",
				"wins100",
				"win500"
			};
			lifetimeCapturesAchIDs = new List<string> { 
				"capture50",
				"capture250",
				"capture500"
			};
			lifetimeFullyUpgradeAchIDs = new List<string> { 
				"upgrade25",
				"upgrade50",
				"upgrade100",
			};
			// Ordered by map number, so GetWinOnMapAchID(1) returns "map1".
			winOnMapAchIDs = new List<string> {
				"map1",/*M.D. Melon Field*/
				"map2",/*Sundae Bridge */
				"map3",/*Cookie Crater */
				"map4",/*Gingerbread Ghetto*/
				"map5" /*Candy Canyon*/
			};
		}

		/// <summary>
		/// Returns the fraction of completion that one step adds, matched by exact string
		/// comparison. Each listed value is one over the target count in the ID, e.g. "capture250"
		/// gives 0.004 = 1/250 and "alliance5wins" gives 0.2 = 1/5. Any ID not listed falls back to
		/// 0.01.
		/// </summary>
		public float GetPercentageIncrement(string id)
		{
			if (id == "wins10")
				return 0.1f;
			if (id == "wins50")
				return 0.02f;
			if (id == "wins100")
				return 0.01f;
			if (id == "win500")
				return 0.002f;
			
			if (id == "capture50")
				return 0.02f;
			if (id == "capture250")
				return 0.004f;
			if (id == "capture500")
				return 0.002f;

			if (id == "upgrade25")
				return 0.04f;
			if (id == "upgrade50")
				return 0.02f;
			if (id == "upgrade100")
				return 0.01f;
			
			if (id == "alliance5wins")
				return 0.2f;
			
			return 0.01f;
		}

		public string StuffedTowerAchID { 
			get { 
				return "500troops1tower";/*Bet it All on Defense*/
			}
		}
		public string LastPlaceAchID {
			get {
				return "lastplace";/*Worst on the Field*/
			}
		}
		public string TakeSameTower5TimesAchID {
			get { 
				return "tugofwar";/*Tug of War*/
			}
		}
		public string SpeedRunAchID {
			get { 
				return "5minutewin";/*Prime Time Player*/
			}
		}
		public string ReplayTutorialAchID {
			get {
				return "replaytutorial";/*First Time?*/
			}
		}
		public string Win5AllianceMatchesAchID {
			get {
				return "alliance5wins";/*Team Player */
			}
		}
		public string FuryLastTowerAchID {
			get {
				return "fury";/*Nobody Steals my Stuff*/
			}
		}
	}
}
