/*
 * Keeps one scene-persistent object that drives the ad and analytics SDKs. Start opens an
 * analytics session, starts the Supersonic agent, loads an AdMob interstitial and subscribes the
 * rewarded-video callbacks. ShowRewardVideo records which reward was asked for. The rewarded and
 * closed callbacks then turn that into a respawn or a coin grant, and only after the SDK reports
 * the reward.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class ADSManager : MonoBehaviour {
    [SerializeField]
    public const string SuperSonicIOS = "YOUR_SUPERSONIC_IOS_APP_KEY";
    public const string SuperSonicAndroid = "YOUR_SUPERSONIC_ANDROID_APP_KEY";
    public const string admobIOS = "YOUR_ADMOB_IOS_AD_UNIT_ID";
    public const string admobAndroid = "YOUR_ADMOB_ANDROID_AD_UNIT_ID";
    /// <summary>
    /// Must be assigned in the Inspector, because Start and OnApplicationQuit use it without a null
    /// check.
    /// </summary>
    public GoogleAnalyticsV3 analytics;
    public static ADSManager Instance;

    /// <summary>
    /// Static, so it outlives scene loads: the first ADSManager to wake keeps its GameObject and
    /// every later copy destroys its own.
    /// </summary>
    private static bool created = false;
    private InterstitialAd interstitial;

    bool respawnVideo;

    private string uniqueUserId = "JUMP360";

    bool SuccessRespawn, SuccessCoin;
    static ADSManager CurrentInstance
    {
        get
        {
            return Instance;
        }
    }

    void Awake()
    {
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            Destroy(this.gameObject);
        }
        // Destroy only takes effect at the end of the frame, so a duplicate still reaches this
        // line; the null check keeps Instance on the first manager.
        if (Instance == null) Instance = GetComponent<ADSManager>();
    }
    // Use this for initialization
    void Start () {
        analytics.StartSession();
        // Every handler is attached before initRewardedVideo, so the init result and availability
        // events it produces have a listener.
        Supersonic.Agent.start();
        RequestInterstitial();
        // RewardedVideo
        SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
        SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
        SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;

        // Video
        SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
        SupersonicEvents.onVideoStartEvent += VideoStartEvent;
        SupersonicEvents.onVideoEndEvent += VideoEndEvent;
        Supersonic.Agent.initRewardedVideo(SuperSonicAndroid, uniqueUserId);
    }

    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            Supersonic.Agent.onPause();
        }
        else
        {
            Supersonic.Agent.onResume();
        }
    }

    public void ShowRewardVideo(bool isRespawnVideo)
    {
        // Stored before showing because the reward and close callbacks arrive later and read it;
        // calling again before the video closes changes which reward is granted.
        respawnVideo = isRespawnVideo;
        if (Supersonic.Agent.isRewardedVideoAvailable())
        {
            Supersonic.Agent.showRewardedVideo();
        }
        else
        {
            // No video is shown and no reward flag is set on this path; the SDK is only asked to
            // initialise again.
            Supersonic.Agent.initRewardedVideo(SuperSonicAndroid, uniqueUserId);
            Supersonic.Agent.initRewardedVideo(SuperSonicAndroid, uniqueUserId);
        }
    }

    #region RewardedVideo callback handlers
    /// <summary>
    /// Only marks the reward as earned; the grant itself waits for RewardedVideoAdClosedEvent.
    /// </summary>
    void RewardedVideoAdRewardedEvent(SupersonicPlacement placement)
    {
        if (respawnVideo)
        {
            SuccessRespawn = true;
        }
        else
        {
            SuccessCoin = true;
        }
    }

    /// <summary>
    /// Grants at most once per earned reward because each flag is cleared right after use; closing
    /// a video that never fired the rewarded event grants nothing.
    /// </summary>
    void RewardedVideoAdClosedEvent()
    {
        if (respawnVideo)
        {
            if (SuccessRespawn)
            {
                GameManager.OnPlayerRespawn();
                SuccessRespawn = false;
            }
        }
        else
        {
            if (SuccessCoin)
            {
                UIManager.Instance.GetADSCoin(0);
                SuccessCoin = false;
            }
        }
    }

    void RewardedVideoInitSuccessEvent()
    {
        Debug.Log("RewardedVideoInitSuccessEvent");
    }

    void RewardedVideoInitFailEvent(SupersonicError error)
    {
        Debug.Log("InterstitialLoadFailedEvent, code: " + error.getCode() + ", description : " + error.getDescription());
    }

    void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("RewardedVideoAdOpenedEvent");
    }
    /// Video
    void VideoAvailabilityChangedEvent(bool available)
    {
    }

    void VideoStartEvent()
    {
        Debug.Log("VideoStartEvent");
    }

    void VideoEndEvent()
    {
        Debug.Log("VideoEndEvent");
    }
    #endregion

    /// <summary>
    /// Overwrites the field with a new interstitial on each call and starts its load, which
    /// finishes asynchronously.
    /// </summary>
    public void RequestInterstitial()
    {
        // Create an interstitial.
        interstitial = new InterstitialAd(admobAndroid);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            Debug.Log("show admob interstitial success");
            // Requesting right after showing gives the next ShowInterstitial call an ad that is
            // already loading.
            RequestInterstitial();
        }
        else
        {
            RequestInterstitial();
            interstitial.Show();
            Debug.Log("admob interstitial was not loaded; a new one is requested");
        }
    }

    void OnApplicationQuit()
    {
        analytics.StopSession();
    }
}
