/// <summary>
/// Achievements of a service that the player signs in to on demand.
/// </summary>
public interface IAchievementService : IAchievementsController
{
	bool IsAuthenticated { get; }
	void LogIn();
}
