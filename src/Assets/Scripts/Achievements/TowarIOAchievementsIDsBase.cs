/*
 * Holds the per-platform achievement ID lists and resolves levels, maps and lifetime-counter
 * groups to IDs; subclass constructors must assign the lists before any lookup.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Achievements
{
	public class TowarIOAchievementsIDsBase
	{
		protected List<string> playerLevelAchIDs;
		protected List<string> lifetimeWinsAchIDs;
		protected List<string> lifetimeCapturesAchIDs;
		protected List<string> lifetimeFullyUpgradeAchIDs;
		protected List<string> winOnMapAchIDs;

		public TowarIOAchievementsIDsBase()
		{
		}

		/// <summary>
		/// Zero-based: level 0 is the first entry, and a negative value or one at or above the
		/// count throws IndexOutOfRangeException.
		/// </summary>
		public string GetLevelAchID(int level)
		{
			if (level < 0 || level >= playerLevelAchIDs.Count)
				throw new System.IndexOutOfRangeException("Invalid player level number " + level);

			return playerLevelAchIDs[level];
		}

		/// <summary>
		/// One-based: map 1 reads index 0, and 0 or anything above the list size throws.
		/// </summary>
		public string GetWinOnMapAchID(int map)
		{
			if (map < 1 || map > winOnMapAchIDs.Count)
				throw new System.ArgumentOutOfRangeException("map", map.ToString(), "Map must be in range 1 - " + winOnMapAchIDs.Count);
			
			return winOnMapAchIDs[map - 1];
		}
			
		/// <summary>
		/// Returns the stored list itself, not a copy.
		/// </summary>
		public ICollection<string> GetLifetimeSoloWinsAchIDs()
		{
			return lifetimeWinsAchIDs;
		}

		public ICollection<string> GetLifetimeTowerCapturesAchIDs()
		{
			return lifetimeCapturesAchIDs;
		}

		public ICollection<string> GetLifetimeFullyUpgradedTowerAchIDs()
		{
			return lifetimeFullyUpgradeAchIDs;
		}
	}
}
