/// <summary>
/// Posts an integer score to the board named by leaderboardID.
/// </summary>
public interface ILeaderboardsController : IService {
	void PostToLeaderBoard(int score, string leaderboardID);
	void ShowLeaderboard();
}
