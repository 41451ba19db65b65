/// <summary>
/// Posts an integer score to the board named by leadId.
/// </summary>
public interface ILeaderboardsController : IService {
	void PostToLeaderBoard(int score, string leadId);
	void ShowLeaderboard();
}
