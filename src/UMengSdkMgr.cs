/*
 * Lazily created singleton over the Umeng analytics API. InitSDK starts it with a fixed app key
 * and channel and turns on logging. The level methods report a start, finish or failure with the
 * level number as a string.
 */
using UnityEngine;

using Umeng;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class UMengSdkMgr {
    private static UMengSdkMgr instance;

    private UMengSdkMgr() {
    }

    public static UMengSdkMgr Instance {
        get { return instance ?? (instance = new UMengSdkMgr()); }
    }

    const string strAndroidAppKey = "YOUR_UMENG_APP_KEY";

    public bool InitSDK() {
        GA.StartWithAppKeyAndChannelId(strAndroidAppKey, "Android New");
        Debug.Log("初始化友盟  Android YOUR_UMENG_APP_KEY");

        Debug.Log("UMengSdkMgr::InitSDK(): 初始化友盟");
        Umeng.Analytics.SetLogEnabled(true);
        // Returns true whatever the start call did.
        return true;
    }

    //开始关卡
    public void StartLevel(int level) {
        Debug.Log("----------------------------youmeng    :" + level);
        GA.StartLevel(level.ToString());
    }

    //通过关卡
    public void FinishLevel(int level) {
        
        GA.FinishLevel(level.ToString());
    }

    public void FailLevel(int level) {
        
        GA.FailLevel(level.ToString());
    }
}
