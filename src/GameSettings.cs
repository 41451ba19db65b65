/// <summary>
/// Tuning values of the game.
/// </summary>
public static class GameSettings
{
	public const int CardsPerBattle = 3;

	// Units lost per second by a burning tower, and for how many seconds it burns.
	public const int FireDPS = 1;
	public const int NapalmDPS = 3;
	public const float FireDuration = 10f;
	// Chance that a unit leaving a burning tower is on fire.
	public const float UnitFlammability = 0.25f;

	// Seconds between two taunts (fury) of the local player.
	public const float FuryCooldown = 10f;

	// Seconds a tower is held before it is upgraded, or before an enemy tower's pop-up shows.
	public const float HoldTowerUpgradeTime = 0.5f;
	public const float HoldTowerShowPopUpTime = 0.5f;

	// Matchmaking: the search countdown, and when the room closes to newcomers and to leaving.
	public const float MaxSearchTime = 10f;
	public const float JoinRoomCutoffTime = 3f;
	public const float LeaveRoomCutoffTime = 2f;
	public const CloudRegionCode BackupPhotonRegion = CloudRegionCode.eu;
	public const bool ShowConnectedPlayersInQueue = true;
	public const bool StartImmediatelyWhenRoomFull = true;

	// A surrender within this many seconds of the start gives no trophies.
	public const float SurrenderPenaltyTime = 60f;

	// Fewest trophies for each player level, 0 to 10.
	private static readonly int[] minTrophiesForLevel = { 0, 10, 30, 60, 100, 150, 210, 280, 360, 450, 550 };

	public static int GetPlayerLevel(int trophies)
	{
		int level = 0;
		while (level + 1 < minTrophiesForLevel.Length && trophies >= minTrophiesForLevel[level + 1])
			level++;
		return level;
	}

	public static int GetMinTrophiesForLevel(int level)
	{
		return minTrophiesForLevel[level];
	}
}
