/*
 * Wraps the MoPub Android SDK for one interstitial and one rewarded-video unit behind a lazily
 * created singleton. InitMoPub comes first: it sets the unit IDs, starts the SDK, subscribes the
 * handlers and loads the plugins. The SDK-ready handler then requests both ads. ShowRewardedVideo
 * stores the placement in strADLocation, and the reward and close handlers report it back to Game,
 * so one rewarded video is tracked at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoPubAds
{
    private static MoPubAds instance;

    public static MoPubAds Instance
    {
        get { return instance ?? (instance = new MoPubAds()); }
    }

    /// <summary>
    /// Cleared on each show request and set only by the reward event; the close handler reads it to
    /// choose between reward and skip.
    /// </summary>
    private bool isRewarded;

    /// <summary>
    /// Held as arrays so the whole set can be passed to the plugin-loading calls; everything else
    /// uses index 0.
    /// </summary>
    private readonly string[] strInterstitialID = { "YOUR_MOPUB_INTERSTITIAL_AD_UNIT_ID" };
    private readonly string[] strRewardVideo = { "YOUR_MOPUB_REWARDED_AD_UNIT_ID" };

    private string strADLocation = string.Empty;
    #region 初始化
    private MoPubAds()
    {
    }

    public void InitMoPub() {
        //安卓
        strInterstitialID[0] = "YOUR_ANDROID_MOPUB_INTERSTITIAL_AD_UNIT_ID";
        strRewardVideo[0] = "YOUR_ANDROID_MOPUB_REWARDED_AD_UNIT_ID";

        var sdkConfig = new MoPubBase.SdkConfiguration
        {
            AdUnitId = strInterstitialID[0],
            LogLevel = MoPubBase.LogLevel.MPLogLevelDebug,
            MediatedNetworks = new MoPubBase.MediatedNetwork[]
            {
                new MoPubBase.SupportedNetwork.AdMob()
                {
                    MediationSettings = new Dictionary<string, object>()
                        {{"npa", 1}}
                }
            }
        };
        MoPubAndroid.InitializeSdk(sdkConfig);
        // Each call to InitMoPub adds another subscription to every event.
        MoPubManager.OnInterstitialDismissedEvent += MoPubManager_OnInterstitialDismissedEvent;
        MoPubManager.OnSdkInitializedEvent += MoPubManager_OnSdkInitializedEvent;

        MoPubManager.OnRewardedVideoLoadedEvent += MoPubManager_OnRewardedVideoLoadedEvent;
        MoPubManager.OnRewardedVideoFailedEvent += MoPubManager_OnRewardedVideoFailedEvent;
        MoPubManager.OnRewardedVideoShownEvent += MoPubManager_OnRewardedVideoShownEvent;
        MoPubManager.OnRewardedVideoClickedEvent += MoPubManager_OnRewardedVideoClickedEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent += MoPubManager_OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent += MoPubManager_OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent += MoPubManager_OnRewardedVideoClosedEvent;

        ADInitLoad();
    }

    private void MoPubManager_OnSdkInitializedEvent(string obj)
    {
        Debug.Log("--------------------MoPub初始化  ：" + obj);
        // Both ads are first requested here, once the SDK reports it is ready.
        MoPubAndroid.RequestInterstitialAd(strInterstitialID[0]);
        MoPubAndroid.RequestRewardedVideo(strRewardVideo[0]);
    }

    private void ADInitLoad()
    {
        MoPubAndroid.LoadInterstitialPluginsForAdUnits(strInterstitialID);
        MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(strRewardVideo);
    }
    #endregion

    public void ShowInterstitialAd()
    {
		// The show call comes before the readiness check; when no ad is ready, a new one is
		// requested for later.
		MoPubAndroid.ShowInterstitialAd(strInterstitialID[0]);
		if (MoPubAndroid.IsInterstitialReady(strInterstitialID[0]))
		{
			Debug.Log("MoPubSdkMgr::ShowInterstitialAd(): 有插屏广告");
		}
		else
		{
			Debug.LogError("MoPubSdkMgr::ShowInterstitialAd(): 没有插屏广告");
			MoPubAndroid.RequestInterstitialAd(strInterstitialID[0]);
		}
    }

    public void ShowRewardedVideo(string localtion) {
        strADLocation = localtion;
        isRewarded = false;

        // With no video loaded, a new one is requested and Game is told the placement is loading;
        // no reward flow follows.
        if (MoPubAndroid.HasRewardedVideo(strRewardVideo[0]))
        {
            Debug.Log("MoPubSdkMgr::ShowRewardedVideo(): 有激励视频");
            MoPubAndroid.ShowRewardedVideo(strRewardVideo[0]);
        }
        else
        {
            Debug.LogError("MoPubSdkMgr::ShowRewardedVideo(): 没有激励视频");
            MoPubAndroid.RequestRewardedVideo(strRewardVideo[0]);
            Game.Instance.VideoIsLoading(strADLocation);
        }
    }

    private void MoPubManager_OnInterstitialDismissedEvent(string obj)
    {
        Debug.Log("-------------关闭插屏");
		// Dismissals are logged against the win placement, and a replacement ad is requested right
		// away.
		AliyunLog.Instance.AdsLog(EMADType.insertads, EMAdLocaltion.win, EMADState.close);
		MoPubAndroid.RequestInterstitialAd(strInterstitialID[0]);
    } 

    private void MoPubManager_OnRewardedVideoLoadedEvent(string obj)
    {
        Debug.Log("-------------video加载成功");
    }

    private void MoPubManager_OnRewardedVideoFailedEvent(string arg1, string arg2)
    {
        Debug.Log("-------------video加载失败");
    }

    private void MoPubManager_OnRewardedVideoShownEvent(string obj)
    {
        Debug.Log("-------------video播放完");
    }

    private void MoPubManager_OnRewardedVideoClickedEvent(string obj)
    {
        Debug.Log("-------------video点击");
    }

    private void MoPubManager_OnRewardedVideoFailedToPlayEvent(string arg1, string arg2)
    {
        Debug.Log("-------------video播放失败");
    }

    private void MoPubManager_OnRewardedVideoReceivedRewardEvent(string arg1, string arg2, float arg3)
    {
        Debug.Log("-------------video奖励 adUnitId:   :" + arg1 + " label: " + arg2 + " amount: " + arg3);
        isRewarded = true;
        // Game learns of the reward here, but the reward itself is granted after the close, in
        // VideoCallBack.
        Game.Instance.VideoOver(strADLocation);
    }

    private void MoPubManager_OnRewardedVideoClosedEvent(string obj) {
        Debug.Log("-------------video关闭");
		MoPubAndroid.RequestRewardedVideo(strRewardVideo[0]);
        // This plain class cannot start coroutines, so Game runs the 0.1 s delayed reward; closing
        // without a reward calls SkipVideoAD instead.
        if (isRewarded) {
            Game.Instance.StartCoroutine(VideoCallBack(strADLocation));
        } else {
            Game.Instance.SkipVideoAD(strADLocation);
        }
    }

    IEnumerator VideoCallBack(string strADLocation) {
        yield return new WaitForSeconds(0.1f);
        Game.Instance.VideoADReward(strADLocation);
    }
}
