using Telsafen.Kepler.Client.Storage;
using UnityEngine;

/// <summary>
/// The player's level, from the trophies won. Unlocks the level achievements reached.
/// </summary>
public class PlayerLevelController : MonoBehaviour
{
	public int PlayerLevel
	{
		get { return GameplayStorage.PlayerLevel; }
	}

	private void Start()
	{
		unlockLevelAchievements(PlayerLevel);
		GameplayStorage.LevelChangedEvent.AddListener(unlockLevelAchievements);
	}

	private void OnDestroy()
	{
		GameplayStorage.LevelChangedEvent.RemoveListener(unlockLevelAchievements);
	}

	private void unlockLevelAchievements(int level)
	{
		IAchievementService service = ServiceLocator.Get<IAchievementService>();
		if (service != null && level > 0)
			service.UnlockLevelAchievements(level);
	}
}
