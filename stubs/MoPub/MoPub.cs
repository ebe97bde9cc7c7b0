// Stand-in for the MoPub ads SDK: no network; requested ads become ready and shown ads report back on later frames.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubBase
{
    public enum LogLevel { MPLogLevelDebug }

    public class SdkConfiguration
    {
        public string AdUnitId;
        public LogLevel LogLevel;
        public MediatedNetwork[] MediatedNetworks;
    }

    public class MediatedNetwork
    {
        public Dictionary<string, object> MediationSettings;
    }

    public class SupportedNetwork
    {
        public class AdMob : MediatedNetwork
        {
        }
    }
}

public static class MoPubManager
{
    public static event Action<string> OnSdkInitializedEvent;
    public static event Action<string> OnInterstitialDismissedEvent;
    public static event Action<string> OnRewardedVideoLoadedEvent;
    /// <summary>
    /// Never raised in this stub, as every request succeeds.
    /// </summary>
    public static event Action<string, string> OnRewardedVideoFailedEvent;
    public static event Action<string> OnRewardedVideoShownEvent;
    public static event Action<string> OnRewardedVideoClickedEvent;
    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;

    internal static void SdkInitialized(string id) => OnSdkInitializedEvent?.Invoke(id);
    internal static void InterstitialDismissed(string id) => OnInterstitialDismissedEvent?.Invoke(id);
    internal static void RewardedVideoLoaded(string id) => OnRewardedVideoLoadedEvent?.Invoke(id);
    internal static void RewardedVideoShown(string id) => OnRewardedVideoShownEvent?.Invoke(id);
    internal static void RewardedVideoReceivedReward(string id, string label, float amount) => OnRewardedVideoReceivedRewardEvent?.Invoke(id, label, amount);
    internal static void RewardedVideoClosed(string id) => OnRewardedVideoClosedEvent?.Invoke(id);
}

public static class MoPubAndroid
{
    private static readonly HashSet<string> readyInterstitials = new HashSet<string>();
    private static readonly HashSet<string> readyVideos = new HashSet<string>();

    public static void InitializeSdk(MoPubBase.SdkConfiguration config)
    {
        // Only AdUnitId is used: the log level and mediated networks are ignored. The event comes
        // on a later frame with no network call, where the real SDK initializes its networks.
        MoPubLater.Add(() => MoPubManager.SdkInitialized(config.AdUnitId));
    }

    /// <summary>
    /// Both plugin loaders do nothing here; the real calls load the SDK's ad plugins for each ad
    /// unit.
    /// </summary>
    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void RequestInterstitialAd(string adUnitId)
    {
        MoPubLater.Add(() => readyInterstitials.Add(adUnitId));
    }

    public static void RequestRewardedVideo(string adUnitId)
    {
        MoPubLater.Add(() =>
        {
            readyVideos.Add(adUnitId);
            MoPubManager.RewardedVideoLoaded(adUnitId);
        });
    }

    public static bool IsInterstitialReady(string adUnitId)
    {
        return readyInterstitials.Contains(adUnitId);
    }

    public static bool HasRewardedVideo(string adUnitId)
    {
        return readyVideos.Contains(adUnitId);
    }

    // The ad stays ready while it shows and is used up when dismissed.
    public static void ShowInterstitialAd(string adUnitId)
    {
        if (!IsInterstitialReady(adUnitId))
        {
            Console.WriteLine("[ads] no interstitial ready");
            return;
        }
        Console.WriteLine("[ads] interstitial shown");
        MoPubLater.Add(() =>
        {
            readyInterstitials.Remove(adUnitId);
            MoPubManager.InterstitialDismissed(adUnitId);
        });
    }

    // The video is used up as it starts; shown, reward and close each come on a later frame.
    public static void ShowRewardedVideo(string adUnitId)
    {
        if (!readyVideos.Remove(adUnitId))
        {
            Console.WriteLine("[ads] no rewarded video ready");
            return;
        }
        Console.WriteLine("[ads] rewarded video plays");
        MoPubLater.Add(() => MoPubManager.RewardedVideoShown(adUnitId));
        // The label and amount are fixed here; the real SDK passes what the ad network grants.
        MoPubLater.Add(() => MoPubManager.RewardedVideoReceivedReward(adUnitId, "reward", 1));
        MoPubLater.Add(() => MoPubManager.RewardedVideoClosed(adUnitId));
    }

    internal static void Clear()
    {
        readyInterstitials.Clear();
        readyVideos.Clear();
    }
}

// Runs the SDK's queued steps, one per frame, from a hidden object made when first needed.
internal class MoPubLater : MonoBehaviour
{
    private static readonly Queue<Action> steps = new Queue<Action>();
    private static MoPubLater runner;

    internal static void Add(Action step)
    {
        // The object is gone when the scene was reset: its old steps and ads go with it.
        if (!runner)
        {
            steps.Clear();
            MoPubAndroid.Clear();
            runner = new GameObject("[MoPub]").AddComponent<MoPubLater>();
        }
        steps.Enqueue(step);
    }

    private void Update()
    {
        if (steps.Count > 0)
        {
            steps.Dequeue()();
        }
    }
}
