/*
 * Maps game milestones to the achievement ID strings of one platform. Levels and maps each look up
 * a single ID, lifetime counts return collections of IDs, and one-off feats are fixed string
 * properties. Implementations supply the strings, and callers only read them.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Achievements
{
	/// <summary>
	/// The achievement IDs of one platform.
	/// </summary>
	public interface ITowarIOAchievementsIDs
	{
		string GetLevelAchID(int level);
		string GetWinOnMapAchID(int map);
		ICollection<string> GetLifetimeSoloWinsAchIDs();
		ICollection<string> GetLifetimeTowerCapturesAchIDs();
		ICollection<string> GetLifetimeFullyUpgradedTowerAchIDs();

		string StuffedTowerAchID { get; }
		string LastPlaceAchID { get; }
		string TakeSameTower5TimesAchID { get; }
		string SpeedRunAchID { get; }
		string ReplayTutorialAchID { get; }
		string Win5AllianceMatchesAchID { get; }
		string FuryLastTowerAchID { get; }
	}
}
