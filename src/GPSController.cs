using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Achievements;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GPSController : MonoBehaviour, IAchievementsController, ILeaderboardsController {
    public GPSController() {
    }

    private ITowarIOAchievementsIDs achievementIDs;
	private IAchievement[] cachedAchievements;
	private bool downloadingAchievements;
	public IServiceEvent DestroyedEvent { get; } = new IServiceEvent();

	private void Start() {
		DontDestroyOnLoad (gameObject);

		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate();

		achievementIDs = new AndroidAchievements();
		ServiceLocator.Add<IAchievementsController>(this);
		ServiceLocator.Add<ILeaderboardsController>(this);
		StartCoroutine(LogIn());
	}

	private IEnumerator LogIn() {
		yield return new WaitForSeconds(10);
		if (achievementIDs == null) yield break;

		Social.localUser.Authenticate(success => {
			if (success) {
				try {
					StartCoroutine(DownloadAchievements());
				}
				catch {
				}
			}
		});
	}

	private IEnumerator DownloadAchievements() {
		if (achievementIDs == null || Social.localUser.authenticated == false) {
			downloadingAchievements = false;
			yield break;
		}

		if (downloadingAchievements) yield break;

		downloadingAchievements = true;

		Social.LoadAchievements(achievements => {
			if (achievements == null) {
				Debug.Log(debugName + " Unable to load achievements from Social API");
			} else {
				Debug.Log(debugName + achievements.Length + " achievements downloaded...");
			}

			cachedAchievements = achievements;
			downloadingAchievements = false;
		});

		yield return new WaitForSeconds(5);

		if (cachedAchievements == null)
		{
			downloadingAchievements = false;
			yield break;
		}
	}

    public void PostToLeaderBoard (int score, string leaderboardID) {
		if (Social.localUser.authenticated) {
			try {
				#if UNITY_ANDROID
				Social.ReportScore(score, leaderboardID, success => {
					if (!success) Debug.LogError ("Unable to post to leaderboard " + leaderboardID);
				});
				#endif
			}
			catch {
			}
		}
    }

    private void showLeaderboard () {
        try {
            #if UNITY_ANDROID
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
            #endif
        }
        catch (Exception e) {
            Debug.LogError("Couldn't show leaderboard through Play Games extension: " + e);
            Debug.Log("Trying to show system leaderboard UI");
            Social.ShowLeaderboardUI();
        }
    }

	public void ShowLeaderboard()
	{
		if (Social.localUser.authenticated) {
			showLeaderboard ();
		} else {
			Social.localUser.Authenticate(success => {
				showLeaderboard();
			});
		}
    }


	public void ShowAchievements() {
		if (achievementIDs == null) return;
		
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			Social.localUser.Authenticate(success => {
				Social.ShowAchievementsUI();
			});
		}
	}

	public void UnlockLevelAchievements(int level) {
		if (achievementIDs == null) return;

		if (Social.localUser.authenticated)
		{
			StartCoroutine(giveLevelAchievements(level));
		}
		else
		{
			Social.localUser.Authenticate(success => {
				StartCoroutine(giveLevelAchievements(level));
			});
		}
	}
	
	private IEnumerator giveLevelAchievements(int level) {
		if (cachedAchievements == null) {
			StartCoroutine(DownloadAchievements());
			yield return new WaitUntil(() => !downloadingAchievements);
		}

		if (cachedAchievements != null) {
			string id = null;
			for (int i = 0; i < level; i++) {
				id = achievementIDs.GetLevelAchID(i);	
				StartCoroutine(unlockAchievement(id));
				yield return new WaitForSeconds(0.5f);
			}
		}
	}

	public void UnlockWinOnMapAchievement(int map) {
		if (achievementIDs == null) return;

		string id = achievementIDs.GetWinOnMapAchID(map);
		StartCoroutine(unlockAchievement(id));
	}

	public void UnlockStuffedTowerAchievement() {
		if (achievementIDs == null) return;

		string id = achievementIDs.StuffedTowerAchID;
		StartCoroutine(unlockAchievement(id));
	}

	public void UnlockTugOfWarAchievement() {
		if (achievementIDs == null) return;

		string id = achievementIDs.TakeSameTower5TimesAchID;
		StartCoroutine(unlockAchievement(id));
	}

	public void UnlockSpeedRunAchievement() {
		if (achievementIDs == null) return;

		string id = achievementIDs.SpeedRunAchID;
		StartCoroutine(unlockAchievement(id));
	}

	public void UnlockLastPlaceAchievement() {
		if (achievementIDs == null) return;

		string id = achievementIDs.LastPlaceAchID;
		StartCoroutine(unlockAchievement(id));
	}

	public void UnlockReplayTutorialAchievement() {
		if (achievementIDs == null) return;

		string id = achievementIDs.ReplayTutorialAchID;
		StartCoroutine(unlockAchievement(id));
	}
	
	public void UnlockFuryLastTowerAchievement() {
		if (achievementIDs == null) return;

		string id = achievementIDs.FuryLastTowerAchID;
		StartCoroutine(unlockAchievement(id));
	}

	private IEnumerator unlockAchievement(string id) {
		if (cachedAchievements == null) {
			StartCoroutine(DownloadAchievements());
			yield return new WaitUntil(() => !downloadingAchievements);
		}

		if (cachedAchievements != null) {
			foreach (IAchievement achievement in cachedAchievements) {
				if (achievement.id == id) {
					if (achievement.completed == false) {
						achievement.percentCompleted = 100;
						achievement.ReportProgress(success => {
							if (success) Debug.Log(debugName + " Achievement " + id + " unlocked");
							else Debug.LogError("Unable to unlock achievement " + id);
						});
					}
					yield break;
				}
			}
		}

		Social.ReportProgress(id, 100.0, (success) => {
			if (success)
				Debug.Log(debugName + " Achievement " + id + " unlocked");
			else Debug.LogError("Unable to unlock achievement " + id);
		});
	}

	public void IncrementSoloWins(int steps = 1) {
		if (achievementIDs == null) return;

		if (Social.localUser.authenticated)
		{
			incrementSoloWins(steps);
		}
		else
		{
			Social.localUser.Authenticate(success => {
				incrementSoloWins(steps);
			});
		}
	}

	private void incrementSoloWins(int steps = 1) {
		ICollection<string> lifetimeAchievementIDs = achievementIDs.GetLifetimeSoloWinsAchIDs();
		StartCoroutine(incrementAchievements(lifetimeAchievementIDs, steps));
	}

	public void Increment5AllianceWinsAchievement(int steps = 1) {
		if (achievementIDs == null) return;

		if (Social.localUser.authenticated)
		{
			incrementAllianceWins(steps);
		}
		else
		{
			Social.localUser.Authenticate(success => {
				incrementAllianceWins(steps);
			});
		}
	}

	private void incrementAllianceWins(int steps = 1) {
		string id = achievementIDs.Win5AllianceMatchesAchID;
		List<string> ids = new List<string>{id};
		StartCoroutine(incrementAchievements(ids, steps));
	}

	public void IncrementTowersCaptured(int steps = 1) {
		if (achievementIDs == null) return;

		if (Social.localUser.authenticated)
		{
			incrementTowersCaptured(steps);
		}
		else
		{
			Social.localUser.Authenticate(success => {
				incrementTowersCaptured(steps);
			});
		}
	}

	private void incrementTowersCaptured(int steps = 1) {
		ICollection<string> lifetimeAchievementIDs = achievementIDs.GetLifetimeTowerCapturesAchIDs();
		StartCoroutine(incrementAchievements(lifetimeAchievementIDs, steps));
	}

	public void IncrementTowersFullyUpgraded (int steps = 1) {
		if (achievementIDs == null) return;

		if (Social.localUser.authenticated)
		{
			incrementTowersFullyUpgraded(steps);
		}
		else
		{
			Social.localUser.Authenticate(success => {
				incrementTowersFullyUpgraded(steps);
			});
		}
	}

	private void incrementTowersFullyUpgraded (int steps = 1) {
		ICollection<string> lifetimeAchievementIDs = achievementIDs.GetLifetimeFullyUpgradedTowerAchIDs();
		StartCoroutine(incrementAchievements(lifetimeAchievementIDs, steps));
	}

	private IEnumerator incrementAchievements(ICollection<string> ids, int steps = 1) {
		if (ids == null) yield break;

		if (cachedAchievements == null) {
			StartCoroutine(DownloadAchievements());
			yield return new WaitUntil(() => !downloadingAchievements);
		}

		if (cachedAchievements != null) {
			foreach (IAchievement achievement in cachedAchievements) {

				#if UNITY_ANDROID
				if (Debug.isDebugBuild) Debug.Log(debugName + "--- " + achievement.id + " " + achievement.percentCompleted + "%");
				#endif

				if (achievement.completed == false && ids.Contains(achievement.id)) {
					incrementAchievement(achievement, steps, achievement.percentCompleted);
				}
				ids.Remove(achievement.id);
			}
			yield return new WaitForSeconds(0.5f);
		}

		if (ids != null) {
			foreach (string id in ids) {
				incrementAchievement(id, steps, 0);
			}
		}
	}

	private void incrementAchievement(IAchievement achievement, int steps, double percentCompleted) {
		#if UNITY_ANDROID
		GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievement.id, steps, success => {
			if (!success) Debug.LogError("Unable to increment achievement " + achievement.id);
		});
		#endif
	}

	private void incrementAchievement(string id, int steps, double percentCompleted) {
		#if UNITY_ANDROID
		GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(id, steps, success => {
			if (!success) Debug.LogError("Unable to increment achievement " + id);
		});
		#endif
	}

	public void ExitGoogleAccount() {
		if (Social.localUser.authenticated) {
			#if UNITY_ANDROID
			GooglePlayGames.PlayGamesPlatform platform = (GooglePlayGames.PlayGamesPlatform)Social.Active;
			platform.SignOut ();
			#endif
		} else {
			StartCoroutine(LogIn());
		}
	}

	private string debugName {
		get {
			return "[" + GetType().Name + "] ";
		}
	}

    private void OnDestroy() {
        ServiceLocator.Remove(this);
    }
}
