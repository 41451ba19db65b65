/*
 * Connects Unity's Social API, backed by the Google Play Games platform activated in Start, to the
 * game's achievement and leaderboard interfaces. Start also registers this object in
 * ServiceLocator. LogIn authenticates the local user, raises loggedInEvent and begins caching the
 * achievement list, and a failed login turns off auto-login. Each unlock or increment request runs
 * as a coroutine. The coroutine first downloads achievements when the cache is empty, waiting on
 * the downloadingAchievements flag. It then reports progress against the cached entries, or by id
 * for ids missing from the cache. Every public achievement entry point returns early until Start
 * has set achievementIDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Achievements;
using GooglePlayGames;
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

public class MobileSocialService : MonoBehaviour, IAchievementService, IService, ILeaderboardsController
{
    /// <summary>
    /// Maps game events to platform achievement ids. It is null until Start, and all public
    /// achievement methods do nothing while it is null.
    /// </summary>
    private ITowarIOAchievementsIDs achievementIDs;

    public UnityEvent LoggedInEvent
    {
        get
        {
            return this.loggedInEvent;
        }
    }

    /// <summary>
    /// Last list returned by Social.LoadAchievements. It stays null until a download returns a
    /// list, and a download that returns null sets it back to null.
    /// </summary>
    private IAchievement[] cachedAchievements;
    /// <summary>
    /// Set while a download is in flight. Callers wait with WaitUntil until it turns false, so
    /// every path that ends a download must clear it.
    /// </summary>
    private bool downloadingAchievements = false;

    [SerializeField]
    private UnityEvent loggedInEvent = new UnityEvent();

    [SerializeField]
    private IServiceEvent destroyedEvent = new IServiceEvent();
    public IServiceEvent DestroyedEvent
    {
        get
        {
            return this.destroyedEvent;
        }
    }

	void OnDestroy()
	{
        this.destroyedEvent.Invoke(this);
	}


    void Start()
    {
        // Keeps this service alive across scene loads, so the login state and the cache persist.
        DontDestroyOnLoad(gameObject);

        if (Debug.isDebugBuild)
        {
            PlayGamesPlatform.DebugLogEnabled = true;
        }

        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        this.achievementIDs = new AndroidAchievements();
        // Registers this object as the implementation of both interfaces; SocialAutoLogin, for
        // example, finds it through ServiceLocator.Get.
        ServiceLocator.Add<IAchievementService>(this, true);
        ServiceLocator.Add<ILeaderboardsController>(this, true);
    }

    public void LogIn()
    {
        if (this.achievementIDs == null)
            return;

        // The callback runs when authentication finishes. On success it raises loggedInEvent and
        // starts the download, with any exception from StartCoroutine swallowed. On failure it
        // clears AutoLoginSocial, so SocialAutoLogin will not try again on the next launch.
        Social.localUser.Authenticate((success, errors) =>
             {
                 if (success)
                 {
                     this.loggedInEvent.Invoke();

                     try
                     {
                         this.StartCoroutine(this.DownloadAchievements());
                     }
                     catch
                     {
                     }
                 }
                 else
                 {
                     Debug.Log("Social Authentication failed: " + errors);

                     GameplayStorage.AutoLoginSocial = false;
                 }
             });
    }

    IEnumerator DownloadAchievements()
    {
        // Clears the flag before giving up, so callers waiting on it are released rather than
        // blocked.
        if (this.achievementIDs == null || !Social.localUser.authenticated)
        {
            this.downloadingAchievements = false;
            yield break;
        }

        // Only one download runs at a time. A second request just exits, and its caller's
        // WaitUntil waits for the first one to finish.
        if (this.downloadingAchievements)
            yield break;

        // Download achievements
        this.downloadingAchievements = true;

        // The callback stores whatever arrives, including null, and clears the flag.
        Social.LoadAchievements((IAchievement[] achievements) =>
        {
            if (achievements == null)
                Debug.Log(this.debugName + " Unable to load achievements from Social API");
            else
                Debug.Log(this.debugName + achievements.Length + " achievements downloaded...");

            this.cachedAchievements = achievements;
            this.downloadingAchievements = false;
        });

        // Time limit for the download. If after 5 seconds the cache is still null, the flag is
        // forced false so waiters move on with no cache. A late callback can still fill the cache
        // afterwards.
        yield return new WaitForSeconds(5);

        if (this.cachedAchievements == null)
        {
            this.downloadingAchievements = false;
            yield break;
        }
    }

    public void PostToLeaderBoard(int score, string leaderboardID)
    {
        // Scores are reported only while the user is signed in; otherwise the call does nothing.
        if (Social.localUser.authenticated)
        {
            try
            {
                Social.ReportScore(score, leaderboardID, (success) =>
                {
                    if (success != true)
                    {
                        Debug.LogError("Unable to post to leaderboard " + leaderboardID);
                    }
                });
            }
            catch { }
        }
    }

    /// <summary>
    /// Tries the Play Games leaderboard UI for a fixed id, and on any exception falls back to the
    /// generic Social leaderboard UI.
    /// </summary>
    private void showLeaderboard()
    {
        try
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
        }
        catch (Exception e)
        {
            Debug.LogError("Couldn't show leaderboard through Play Games extension: " + e);
            Debug.Log("Trying to show system leaderboard UI");

            Social.ShowLeaderboardUI();
        }
    }

    public void ShowLeaderboard()
    {
        if (Social.localUser.authenticated)
        {
            this.showLeaderboard();
        }
        else
        {
            // The callback opens the leaderboard whatever the authentication result.
            Social.localUser.Authenticate(success =>
            {
                this.showLeaderboard();
            });
        }
    }

    public void ShowAchievements()
    {
        if (this.achievementIDs == null)
            return;

        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            // As with the leaderboard, the achievements UI is opened after the authentication
            // attempt whatever its result.
            Social.localUser.Authenticate(success =>
            {
                Social.ShowAchievementsUI();
            });
        }
    }

    public void UnlockLevelAchievements(int level)
    {
        if (this.achievementIDs == null)
            return;


        if (Social.localUser.authenticated)
        {
            this.StartCoroutine(this.giveLevelAchievements(level));
        }
    }

    /// <summary>
    /// Unlocks level achievements 0 to level-1, half a second apart. For example, level 3 starts
    /// unlocks for GetLevelAchID(0), (1) and (2) over about 1.5 seconds. Nothing is unlocked if no
    /// cache could be obtained.
    /// </summary>
    IEnumerator giveLevelAchievements(int level)
    {
        if (this.cachedAchievements == null)
        {
            this.StartCoroutine(this.DownloadAchievements());
            yield return new WaitUntil(() => { return downloadingAchievements == false; });
        }

        if (this.cachedAchievements != null)
        {
            for (int i = 0; i < level; i++)
            {
                this.StartCoroutine(this.unlockAchievement(this.achievementIDs.GetLevelAchID(i)));
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    public void UnlockWinOnMapAchievement(int map)
    {
        if (this.achievementIDs == null)
            return;

        string achID = this.achievementIDs.GetWinOnMapAchID(map);
        this.StartCoroutine(this.unlockAchievement(achID));
    }

    public void UnlockStuffedTowerAchievement()
    {
        if (this.achievementIDs == null)
            return;

        string achID = this.achievementIDs.StuffedTowerAchID;
        this.StartCoroutine(this.unlockAchievement(achID));
    }

    public void UnlockTugOfWarAchievement()
    {
        if (this.achievementIDs == null)
            return;

        string achID = this.achievementIDs.TakeSameTower5TimesAchID;
        this.StartCoroutine(this.unlockAchievement(achID));
    }

    public void UnlockSpeedRunAchievement()
    {
        if (this.achievementIDs == null)
            return;

        string achID = this.achievementIDs.SpeedRunAchID;
        this.StartCoroutine(this.unlockAchievement(achID));
    }

    public void UnlockLastPlaceAchievement()
    {
        if (this.achievementIDs == null)
            return;

        string achID = this.achievementIDs.LastPlaceAchID;
        this.StartCoroutine(this.unlockAchievement(achID));
    }

    public void UnlockReplayTutorialAchievement()
    {
        if (this.achievementIDs == null)
            return;

        string achID = this.achievementIDs.ReplayTutorialAchID;
        this.StartCoroutine(this.unlockAchievement(achID));
    }

    public void UnlockFuryLastTowerAchievement()
    {
        if (this.achievementIDs == null)
            return;

        string achID = this.achievementIDs.FuryLastTowerAchID;
        this.StartCoroutine(this.unlockAchievement(achID));
    }

    /// <summary>
    /// Looks the id up in the cache. A cached, incomplete entry is set to 100 percent and reported
    /// through its own object. A cached, completed entry is left alone.
    /// </summary>
    IEnumerator unlockAchievement(string id)
    {
        if (!Social.localUser.authenticated)
            yield break;

        if (this.cachedAchievements == null)
        {
            this.StartCoroutine(this.DownloadAchievements());
            yield return new WaitUntil(() => { return downloadingAchievements == false; });
        }

        if (this.cachedAchievements != null)
        {
            foreach (IAchievement a in this.cachedAchievements)
            {
                if (a.id == id)
                {
                    if (!a.completed)
                    {
                        a.percentCompleted = 100.0;
                        a.ReportProgress((success) =>
                        {
                            if (success == true)
                            {
                                Debug.Log(this.debugName + " Achievement " + id + " unlocked");
                            }
                            else
                            {
                                Debug.LogError("Unable to unlock achievement " + id);
                            }
                        });
                    }

                    // Leaving here on a cache match means the direct report below runs only when
                    // the id is missing from the cache or there is no cache.
                    yield break;
                }
            }
        }

        // Fallback: reports 100 percent by id through the Social API.
        Social.ReportProgress(id, 100.0, (success) =>
        {
            if (success == true)
            {
                Debug.Log(this.debugName + " Achievement " + id + " unlocked");
            }
            else
            {
                Debug.LogError("Unable to unlock achievement " + id);
            }
        });
    }

    public void IncrementSoloWins(int steps = 1)
    {
        if (this.achievementIDs == null)
            return;

        if (Social.localUser.authenticated)
        {
            this.incrementSoloWins(steps);
        }
    }

    void incrementSoloWins(int steps = 1)
    {
        ICollection<string> achIDs = this.achievementIDs.GetLifetimeSoloWinsAchIDs();

        this.StartCoroutine(this.incrementAchievements(achIDs, steps));
    }

    public void Increment5AllianceWinsAchievement(int steps = 1) {
        if (this.achievementIDs == null)
            return;

        if (Social.localUser.authenticated)
        {
            this.incrementAllianceWins(steps);
        }
    }

    void incrementAllianceWins(int steps = 1)
    {
        string achID = this.achievementIDs.Win5AllianceMatchesAchID;
		// Wrapped in a list because incrementAchievements takes a collection and removes entries
		// from it.
		List<string> achIDs = new List<string>() {achID};

        this.StartCoroutine(this.incrementAchievements(achIDs, steps));
    }

    public void IncrementTowersCaptured(int steps = 1)
    {
        if (this.achievementIDs == null)
            return;

        if (Social.localUser.authenticated)
        {
            this.incrementTowersCaptured(steps);
        }
    }

    void incrementTowersCaptured(int steps = 1)
    {
        ICollection<string> achIDs = this.achievementIDs.GetLifetimeTowerCapturesAchIDs();

        this.StartCoroutine(this.incrementAchievements(achIDs, steps));
    }

    public void IncrementTowersFullyUpgraded(int steps = 1)
    {
        if (this.achievementIDs == null)
            return;

        if (Social.localUser.authenticated)
        {
            this.incrementTowersFullyUpgraded(steps);
        }
    }

    void incrementTowersFullyUpgraded(int steps = 1)
    {
        ICollection<string> achIDs = this.achievementIDs.GetLifetimeFullyUpgradedTowerAchIDs();

        this.StartCoroutine(this.incrementAchievements(achIDs, steps));
    }

    /// <summary>
    /// Increments each cached, incomplete achievement whose id is in ids, and removes every cached
    /// id from ids. The ids still left are those missing from the cache, and they are then
    /// incremented directly. Example: ids {A, B, C} with A cached incomplete and B cached complete:
    /// A is incremented, B is skipped, both are removed, and C is incremented by id. The caller's
    /// collection is changed in place.
    /// </summary>
    IEnumerator incrementAchievements(ICollection<string> ids, int steps = 1)
    {
        if (ids == null || !Social.localUser.authenticated)
            yield break;

        if (this.cachedAchievements == null)
        {
            this.StartCoroutine(this.DownloadAchievements());
            yield return new WaitUntil(() => { return downloadingAchievements == false; });
        }

        if (this.cachedAchievements != null)
        {
            foreach (IAchievement a in this.cachedAchievements)
            {
                if (Debug.isDebugBuild)
                    Debug.Log(this.debugName + "--- " + a.id + " " + a.percentCompleted + "%");

                if (!a.completed && ids.Contains(a.id))
                    this.incrementAchievement(a, steps, a.percentCompleted);

                // Removal happens whether or not the entry was incremented, so completed
                // achievements are not incremented again in the by-id loop.
                ids.Remove(a.id);
            }

            yield return new WaitForSeconds(0.5f);
        }

        foreach (string id in ids)
            this.incrementAchievement(id, steps, 0);
    }

    /// <summary>
    /// Adds steps to the achievement through Play Games and logs only failures.
    /// </summary>
    void incrementAchievement(IAchievement achievement, int steps, double percentCompleted)
    {
        PlayGamesPlatform.Instance.IncrementAchievement(achievement.id, steps, (success) =>
        {
            if (success != true)
            {
                Debug.LogError("Unable to increment achievement " + achievement.id);
            }
        });
    }

    void incrementAchievement(string id, int steps, double percentCompleted)
    {
        PlayGamesPlatform.Instance.IncrementAchievement(id, steps, (success) =>
        {
            if (success != true)
            {
                Debug.LogError("Unable to increment achievement " + id);
            }
        });
    }

    /// <summary>
    /// Signs out through the Play Games platform and clears AutoLoginSocial, so the next launch
    /// does not sign in again automatically.
    /// </summary>
    public void ExitGoogleAccount()
    {
        if (Social.localUser.authenticated)
        {
            (Social.Active as PlayGamesPlatform).SignOut();
            GameplayStorage.AutoLoginSocial = false;
        }
    }

    public bool IsAuthenticated
    {
        get
        {
            // Read live from Social.localUser on every access; nothing is cached.
            return Social.localUser.authenticated;
        }
    }

    private string debugName
    {
        get
        {
            return "[" + this.GetType().Name + "] ";
        }
    }
}
