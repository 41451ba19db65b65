/*
 * Wraps Unity Ads for the game. It registers itself as the IAdsController service and initializes
 * ads after a one-second delay. It shows rewarded or plain video ads, logs each one to Amplitude
 * and raises UnityEvents. A rewarded video sets a flag that cancels the next interstitial request,
 * and one watched to the end gives the scene's GameOver a reward. When storage records a purchase,
 * the object is switched off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using Telsafen.Kepler.Client.Storage;

public class AdsController : MonoBehaviour, IAdsController, IService
{
    /// <summary>
    /// Raised right after the show request is made, not when the ad actually appears or ends.
    /// </summary>
    [SerializeField] private UnityEvent RewardedVideoStartEvent = new UnityEvent();
    [SerializeField] private UnityEvent RewardedVideoFinishedEvent = new UnityEvent();
    [SerializeField] private UnityEvent RegularVideoStartEvent = new UnityEvent();

    /// <summary>
    /// Fired from OnDestroy with this instance, so whoever holds the service can learn that it is
    /// gone.
    /// </summary>
    [SerializeField] private IServiceEvent destroyedEvent = new IServiceEvent();
    public IServiceEvent DestroyedEvent { get { return destroyedEvent; } }

    private void OnDestroy() 
    {
        destroyedEvent.Invoke(this);    
    }

    private string gameID = "YOUR_UNITY_ADS_GAME_ID";

    /// <summary>
    /// Set by ShowVideo and cleared by the next ShowInterstitial, which then shows nothing; several
    /// rewarded videos in a row still cancel only one interstitial.
    /// </summary>
    private bool skipNextInterstitial = false;

    private const string AndroidKey = "YOUR_ANDROID_KEY";
    private const string AppleKey = "YOUR_APPLE_KEY";

    public static AdsController Instance { get; private set; }

    void Start()
    {
        ServiceLocator.Add<IAdsController>(this, true);
        StartCoroutine(WaitAndInitializeAds(1f));
        // The purchase check comes after registration and after the coroutine starts. Deactivating
        // the object stops that coroutine, so ads are never initialized and Instance stays unset.
        if(GameplayStorage.IsBought == 1)
        {
            gameObject.SetActive(false);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator WaitAndInitializeAds(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Advertisement.Initialize(gameID);
    }

    public void ShowVideo()
    {
        Amplitude.Instance.logEvent("SHOW_REWARDED_VIDEO");
        ShowOptions showOptions = new ShowOptions();
        showOptions.resultCallback = onRewardedVideoFinished;

        Advertisement.Show("rewardedVideo", showOptions);
        RewardedVideoStartEvent.Invoke();

        skipNextInterstitial = true;
    }

    public void ShowInterstitial()
    {
        if (skipNextInterstitial)
        {
            skipNextInterstitial = false;
            return;
        }
        
        Amplitude.Instance.logEvent("SHOW_VIDEO");
        Advertisement.Show("video");
        RegularVideoStartEvent.Invoke();
    }

    void onRewardedVideoFinished(ShowResult result)
    {
        // The reward goes to whatever GameOver is in the scene, for a video watched to the end. If
        // none exists, only the finished event fires.
        GameOver gameOver = FindObjectOfType<GameOver>();
        if(gameOver != null && result == ShowResult.Finished)
        {
        	gameOver.AddDoubleCups();
        }
        RewardedVideoFinishedEvent.Invoke();
    }

    public bool IsReady(string name)
    {
        return Advertisement.IsReady(name);
    }

    string CurrentKey()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            return AndroidKey;
        }
        else
        {
            return AppleKey;
        }
    }
}
