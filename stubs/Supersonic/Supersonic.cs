// Stand-in for the Supersonic rewarded video SDK (Supersonic, SupersonicEvents): a video is ready
// once the rewarded video is initialised, and plays at once when shown, firing the SDK's events.
using System;
using UnityEngine;

public class Supersonic
{
    static readonly Supersonic agent = new Supersonic();

    public static Supersonic Agent { get { return agent; } }

    bool started;
    internal bool videoAvailable;

    public void start()
    {
        started = true;
    }

    // Nothing plays in the background, so pausing and resuming change nothing.
    public void onPause()
    {
    }

    public void onResume()
    {
    }

    /// <summary>
    /// appKey and userId are ignored, though the SDK uses them to identify the app and user. Here
    /// only whether start() ran decides success or failure.
    /// </summary>
    public void initRewardedVideo(string appKey, string userId)
    {
        if (!started)
        {
            SupersonicEvents.RaiseRewardedVideoInitFail(new SupersonicError(508, "Init failed: the agent was not started"));
            return;
        }
        SupersonicEvents.RaiseRewardedVideoInitSuccess();
        if (!videoAvailable)
        {
            videoAvailable = true;
            SupersonicEvents.RaiseVideoAvailabilityChanged(true);
        }
    }

    public bool isRewardedVideoAvailable()
    {
        return videoAvailable;
    }

    // The video is watched to its end at once; another one is ready afterwards.
    public void showRewardedVideo()
    {
        if (!isRewardedVideoAvailable())
        {
            Debug.Log("Supersonic: no rewarded video available");
            return;
        }
        SupersonicPlacement placement = new SupersonicPlacement("DefaultRewardedVideo", "Virtual Item", 1);
        SupersonicEvents.RaiseRewardedVideoAdOpened();
        Debug.Log("Supersonic: rewarded video played, reward " + placement);
        SupersonicEvents.RaiseRewardedVideoAdRewarded(placement);
        SupersonicEvents.RaiseRewardedVideoAdClosed();
    }
}

public class SupersonicPlacement
{
    readonly string placementName;
    readonly string rewardName;
    readonly int rewardAmount;

    public SupersonicPlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public override string ToString()
    {
        return placementName + " : " + rewardAmount + " " + rewardName;
    }
}

public class SupersonicError
{
    readonly int code;
    readonly string description;

    public SupersonicError(int code, string description)
    {
        this.code = code;
        this.description = description;
    }

    public int getCode()
    {
        return code;
    }

    public string getDescription()
    {
        return description;
    }
}

public static class SupersonicEvents
{
    public static event Action onRewardedVideoInitSuccessEvent;
    public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<bool> onVideoAvailabilityChangedEvent;
    /// <summary>
    /// This stub never raises this event or onVideoEndEvent, which the SDK raises when playback
    /// starts and ends, so handlers added to either never run.
    /// </summary>
    public static event Action onVideoStartEvent;
    public static event Action onVideoEndEvent;

    // Clears every handler and the agent's video, for a test that builds the game again.
    public static void Reset()
    {
        onRewardedVideoInitSuccessEvent = null;
        onRewardedVideoInitFailEvent = null;
        onRewardedVideoAdOpenedEvent = null;
        onRewardedVideoAdClosedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onVideoAvailabilityChangedEvent = null;
        onVideoStartEvent = null;
        onVideoEndEvent = null;
        Supersonic.Agent.videoAvailable = false;
    }

    internal static void RaiseRewardedVideoInitSuccess() { onRewardedVideoInitSuccessEvent?.Invoke(); }
    internal static void RaiseRewardedVideoInitFail(SupersonicError e) { onRewardedVideoInitFailEvent?.Invoke(e); }
    internal static void RaiseRewardedVideoAdOpened() { onRewardedVideoAdOpenedEvent?.Invoke(); }
    internal static void RaiseRewardedVideoAdClosed() { onRewardedVideoAdClosedEvent?.Invoke(); }
    internal static void RaiseRewardedVideoAdRewarded(SupersonicPlacement p) { onRewardedVideoAdRewardedEvent?.Invoke(p); }
    internal static void RaiseVideoAvailabilityChanged(bool available) { onVideoAvailabilityChangedEvent?.Invoke(available); }
}
