/// <summary>
/// Declares the achievement operations that GPSController implements and registers with
/// ServiceLocator: unlocking one-off achievements, adding steps to counted ones, and opening the
/// achievements screen.
/// </summary>
public interface IAchievementsController : IService {
	void UnlockLevelAchievements(int level);

	void Increment5AllianceWinsAchievement(int steps = 1);
	void IncrementSoloWins(int steps = 1);
	void IncrementTowersCaptured(int steps = 1);
	void IncrementTowersFullyUpgraded(int steps = 1);
	void ShowAchievements();
	void UnlockFuryLastTowerAchievement();
	void UnlockLastPlaceAchievement();
	void UnlockReplayTutorialAchievement();
	void UnlockSpeedRunAchievement();
	void UnlockStuffedTowerAchievement();
	void UnlockTugOfWarAchievement();
	void UnlockWinOnMapAchievement(int map);
}
