/*
 * Bootstraps the game when the scene starts and then serves as the hub that UI, level and ad code
 * call into. Start initializes localization and UI, appends every item data asset to itemList,
 * unlocks item 0 on a save with no items, and brings up the state machine, level manager, ads,
 * Facebook, Umeng and music. The state machine calls Normal_Update and Normal_Exit by naming
 * convention: play time builds up only in Normal, and leaving Normal snapshots seconds and moves
 * for LogWin and LogRestart. Ad methods forward to MoPub and log each stage under a "1x" or "5x"
 * tag.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Game : Singleton<Game>
{
    /// <summary>
    /// Start appends the loaded assets to this list, so it must already exist, and any entries it
    /// already holds stay ahead of them.
    /// </summary>
    public List<ItemDataBase> itemList;
    private int ADCounter;//观看广告的数量
    /// <summary>
    /// Grows only while the state machine is in Normal, and returns to 0 in Normal_Exit.
    /// </summary>
    private float timer;
    public Player player;

    private GameStates gameState;

    private MonsterLove.StateMachine.StateMachine<GameStates> fsm;

    /// <summary>
    /// Incremented before each capture, so the first screenshot is named 1.png.
    /// </summary>
    private int screenshotID;
    /// <summary>
    /// The snapshot taken by the most recent Normal_Exit, which LogWin and LogRestart report.
    /// </summary>
    private int seconds;
    private int moveCounter;

    private enum GameStates
    {
        Wait,
        Normal,
        Pause,
        GameOver
    }

    public enum Theme { }

    /// <summary>
    /// Default coin reward of 30, readable and writable through Reward.
    /// </summary>
    private int reward = 30;


    public int Reward
    {
        // 普通插屏广告奖励的金币
        get { return reward; }
        set { reward = value; }
    }
    /// <summary>
    /// UmengStartLevel, UmengFinishLevel and the pause and restart methods all drive fsm, so they
    /// depend on Start having run first.
    /// </summary>
    void Start()
    {
        //初始化一下本地资源表
        Localization.Instance.Init();
        //初始化UI
        UI.Instance.Init();
        //加载道具资源
        List<Object> items = new List<Object>(Resources.LoadAll(Consts.Path_Data_Item, typeof(ItemDataBase)));
        // LoadAll is filtered to ItemDataBase, so the cast in this loop holds for every loaded
        // object.
        for (int i = 0; i < items.Count; i++)
        {
            var item = (ItemDataBase)items[i];
            itemList.Add(item);
        }

        // A save with no unlocked items gets item 0 unlocked through the shop page, so the player
        // starts with at least one item.
        if (Saver.GetItem().Count <= 0)
        {
            UI.Instance.shopPage.Unlock(0, true);
        }

        //初始化游戏状态
        fsm = MonsterLove.StateMachine.StateMachine<GameStates>.Initialize(this);
        // The game waits here until UmengStartLevel switches to Normal.
        fsm.ChangeState(GameStates.Wait);

        //关卡管理器
        LevelManager.Instance.Init();


        //依次初始化广告
        MoPubAds.Instance.InitMoPub();

        // Both Facebook callbacks only write their status to the log.
        Facebook.Unity.FB.Init(OnInitComplete, OnHideUnity);
        // 初始化友盟统计API埋点
        InitUmengSDK();

        //打开背景音乐
        Sound.Instance.PlayBg("bgm");

    }

    private void OnInitComplete()
    {
        string logMessage = string.Format(
            "OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
            Facebook.Unity.FB.IsLoggedIn,
            Facebook.Unity.FB.IsInitialized);
        Debug.Log("-----------logMessage   :" + logMessage);
    }

    private void OnHideUnity(bool isGameShown)
    {
        string logMessage = string.Format("Success Response: OnHideUnity Called {0}\n", isGameShown);
        Debug.Log("-----------LastResponse   :" + logMessage);
    }



    void Update()
    {
        // A superSize of 2 saves the capture at twice the screen resolution, so a 1080x1920 screen
        // gives a 2160x3840 image.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            screenshotID++;
            ScreenCapture.CaptureScreenshot(screenshotID + ".png", 2);
        }

    }

    /// <summary>
    /// Time.deltaTime is scaled, and PauseGame also leaves Normal, so paused time is never added.
    /// </summary>
    void Normal_Update()
    {
        timer += Time.deltaTime;
    }


    /// <summary>
    /// This runs on every exit from Normal, including into Pause. If the player plays 40 s, pauses,
    /// resumes and then plays 20 s before finishing, seconds is 20, and the moves cover only the
    /// last stretch.
    /// </summary>
    void Normal_Exit()
    {

        // The logged time is the whole time in seconds, rounded. For example, 75.4 s gives 75.
        seconds = Mathf.RoundToInt(timer);

        moveCounter = player.MoveCounter;
        // The player's counter is zeroed after it is copied, so the next Normal period counts
        // moves from 0.
        player.MoveCounter = 0;

        timer = 0;
        Debug.Log("--------------------Sec:" + seconds);

    }
    /// <summary>
    /// 获取玩家首次打开游戏的时间
    /// </summary>
    public string GetRegtime()
    {
        // Returns the first-open time that LogOpenGame stored, or "0" if it was never written.
        return PlayerPrefs.GetString("IsFirstTimeLogin","0");
    }

    /// <summary>
    /// 获取玩家使用道具的次数
    /// </summary>
    /// <returns></returns>
    int GetPlayerMoveCount()
    {
        // Reads the live counter, which Normal_Exit resets, so the value is the moves made since
        // the last exit from Normal.
        return player.MoveCounter;
    }


    /// <summary>
    /// 获取当前关卡数据
    /// </summary>
    /// <returns></returns>
    public int GetCurrentLevel()
    {
        return Saver.GetLevel();
    }

    /// <summary>
    /// 获取玩家钻石总数
    /// </summary>
    /// <returns></returns>
    public int GetTotalCoins()
    {
        return DataManager.Coin;
    }

    /// <summary>
    /// 视频广告领取钻石广告曝光
    /// </summary>
    public void ADExposureFreeCoin()
    {
        Debug.Log("ADExposed");
        AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freecoin, EMADState.exposure);
    }

    /// <summary>
    /// 视频广告倍数奖励广告曝光
    /// </summary>
    public void ADExposureBonus()
    {
        Debug.Log("ADExposed");
        AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freefivecoin, EMADState.exposure);
    }

    /// <summary>
    /// 打开游戏埋点
    /// </summary>
    public void LogOpenGame()
    {

        // Only the first login writes the timestamp, so later opens keep the original value.
        if (Saver.IsFirstTimeLogin())
        {
            //第一次登录
            long nowtime = Saver.GetNowTime();
            PlayerPrefs.SetString("IsFirstTimeLogin", nowtime.ToString());

        }
        Debug.Log("Open Game");
    }

    /// <summary>
    /// 开始游戏埋点
    /// </summary>
    public void LogStart()
    {
        Debug.Log("Start Game");
        AliyunLog.Instance.UserdataLog(EMLoginState.startgame);
    }

    /// <summary>
    /// 通关埋点
    /// </summary>
    public void LogWin()
    {
        Debug.Log("Win");
        // Sends the snapshot from the last Normal_Exit. If called while still in Normal, it
        // reports the previous period's values.
        AliyunLog.Instance.LevelLog(EMLevelState.win, seconds, moveCounter);

    }

    /// <summary>
    /// 重玩关卡
    /// </summary>
    public void LogRestart()
    {
        Debug.Log("Restart");
        // RestartGame calls this before anything changes state, so it reports the last snapshot.
        AliyunLog.Instance.LevelLog(EMLevelState.retry, seconds, moveCounter);
    }

    /// <summary>
    /// 获取解锁道具数量
    /// </summary>
    /// <returns></returns>
    int GetUnlockedItems()
    {
        return Saver.GetItem().Count;
    }

    /// <summary>
    /// 当前关卡剩余钻石数量
    /// </summary>
    /// <returns></returns>
    int CurrentLevelCoins()
    {
        // Reads LevelManager's totalItems as the level's coin count.
        return LevelManager.Instance.totalItems;
    }

    /// <summary>
    /// 玩家获得钻石
    /// </summary>
    public void LogGetCoin(int amount)
    {
        Debug.Log("获得了金币");

    }

    /// <summary>
    /// 消耗钻石
    /// </summary>
    public void LogConsumeCoin(int amount)
    {

        Debug.Log("消耗金币:" + amount);
        AliyunLog.Instance.PropLog(EMPropsType.useprops, EMPropsGetLocaltion.none, amount, totalItem + 1);

    }

    /// <summary>
    /// This is only set by LogUnlock, so it stays 0 until the first unlock in this session.
    /// LogConsumeCoin then reports it plus one.
    /// </summary>
    int totalItem;
    /// <summary>
    /// 解锁物品数量埋点
    /// </summary>
    /// <param name="unlockItemID"></param>
    public void LogUnlock(int unlockItemID)
    {
        Debug.Log("解锁物品ID:" + unlockItemID);
        totalItem = GetUnlockedItems();
        Debug.Log("解锁物品数量：" + totalItem);
    }



    /// <summary>
    /// 收集钻石数量 关卡收集的钻石数量
    /// </summary>
    public void LogCollectCoins(int amount)
    {
        // The reported amount comes from CurrentLevelCoins, not from the argument.
        AliyunLog.Instance.PropLog(EMPropsType.getprops,
                                                EMPropsGetLocaltion.levegain,
                                                CurrentLevelCoins(), 0);
    }

    /// <summary>
    /// 视频广告倍数奖励收集钻石
    /// </summary>
    /// <param name="mul"></param>
    public void LogADBonus(int mul)
    {
        // The level's coins are multiplied by mul: with 12 coins and mul 5, it logs 60.
        AliyunLog.Instance.PropLog(EMPropsType.getprops,
                                             EMPropsGetLocaltion.freefivecoin,
                                             CurrentLevelCoins() * mul, 0);

    }

    /// <summary>
    /// 视频广告领取免费钻石
    /// </summary>
    /// <param name="amount"></param>
    public void LogADFreeCoins(int amount)
    {
        // The argument is logged unchanged as the reward amount.
        AliyunLog.Instance.PropLog(EMPropsType.getprops,
                                                EMPropsGetLocaltion.freecoin,
                                                amount, 0);
    }




    #region  友盟初始化

    public void InitUmengSDK()
    {
        UMengSdkMgr.Instance.InitSDK();
    }

    public void UmengStartLevel(int Level)
    {
        // Entry is logged with zero time and moves, and the switch to Normal starts building up
        // the timer from 0.
        UMengSdkMgr.Instance.StartLevel(Level);

        AliyunLog.Instance.LevelLog(EMLevelState.enter, 0, 0);
        fsm.ChangeState(GameStates.Normal);
    }

    public void UmengFinishLevel(int level)
    {
        UMengSdkMgr.Instance.FinishLevel(level);
        // Leaving Normal here runs Normal_Exit, which captures this level's seconds and moves
        // before any win log.
        fsm.ChangeState(GameStates.Wait);
    }



    /// <summary>
    /// 5倍奖励
    /// </summary>
    public void ShowVideoADCoinBonus()
    {
        // "5x" is the tag that VideoADReward, VideoIsLoading, SkipVideoAD and VideoOver use to
        // tell this placement apart from "1x".
        Debug.Log("播放5倍金币视频");
        MoPubAds.Instance.ShowRewardedVideo("5x");
        AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freefivecoin, EMADState.click);

    }

    /// <summary>
    /// 通用奖励方法
    /// </summary>
    public void ShowVideoADFreeCoin()
    {
        Debug.Log("播放一次性奖励视频");
        MoPubAds.Instance.ShowRewardedVideo("1x");
        AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freecoin, EMADState.click);
    }

    public void VideoADReward(string str)
    {

        // Any tag other than "5x" or "1x" is neither logged nor forwarded to the UI.
        switch (str)
        {
            case "5x":
                AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freefivecoin, EMADState.reward);
                UI.Instance.EventHandler("E_OnFinishVideoCoinBonus", null);
                break;
            case "1x":
                AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freecoin, EMADState.reward);
                UI.Instance.EventHandler("E_OnFinishVideoFreeCoin", null);
                break;

        }
    }


    /// <summary>
    /// 播放插屏广告
    /// </summary>
    public void ShowInterstitialAD()
    {
        Debug.Log("插屏广告");
        MoPubAds.Instance.ShowInterstitialAd();
        AliyunLog.Instance.AdsLog(EMADType.insertads, EMAdLocaltion.win, EMADState.show);
    }

    /// <summary>
    /// 视屏广告正在缓冲
    /// </summary>
    public void VideoIsLoading(string str)
    {
        // Only "1x" maps to the free-coin placement; any other string is logged as the five-times
        // placement.
        if (str == "1x")
        {
            AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freecoin, EMADState.adsloading);
        }
        else
        {
            AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freefivecoin, EMADState.adsloading);
        }
    }


    /// <summary>
    /// 跳过视频广告
    /// </summary>
    /// <param name="str">str.</param>
    public void SkipVideoAD(string str)
    {
        Debug.Log("跳过了广告");
        if (str == "1x")
        {
            AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freecoin, EMADState.close);
        }
        else
        {
            AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freefivecoin, EMADState.close);
        }
    }

    /// <summary>
    /// 视频广告播放完毕
    /// </summary>
    /// <param name="str">str.</param>
    public void VideoOver(string str)
    {
        Debug.Log("广告播放完毕");
        if (str == "1x")
        {
            AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freecoin, EMADState.over);
        }
        else
        {
            AliyunLog.Instance.AdsLog(EMADType.video, EMAdLocaltion.freefivecoin, EMADState.over);
        }
    }



    public void ShowBanner()
    {
        Debug.Log("开横幅广告");
    }

    public void CloseBanner()
    {
        Debug.Log("关横幅广告");
    }



    #endregion
    public void OnRate()
    {
        Saver.CallJavaScripts("GotoMarket", "");
        Debug.Log("-----------rate");
    }

    public void OnGift()
    {
        // The coins are updated before the save reads DataManager.Coin, then the UI event
        // refreshes the coin display.
        Saver.UpdateCoin(500);
        Saver.SaveCoin(DataManager.Coin);
        UI.Instance.EventHandler("E_UpdateGolbalCoin");
    }


    public void OnShare()
    {
        Saver.CallJavaScripts("Share", "小鸡切水果");
        Debug.Log("-----------share");
    }

    public void GameOver()
    {
        // The state changes before the player is destroyed, so a Normal_Exit triggered here can
        // still read the player's move counter.
        fsm.ChangeState(GameStates.GameOver);
        UI.Instance.GameOver();
        Object.Destroy(player.gameObject);
    }

    public void PauseGame()
    {
        player.Pause();
        // A time scale of 0 freezes scaled time, and leaving Normal snapshots and resets the
        // timer.
        Time.timeScale = 0;
        fsm.ChangeState(GameStates.Pause);
    }

    public void ResumeGame()
    {
        player.Resume();
        // The time scale returns to normal speed, and re-entering Normal starts the timer from 0
        // again.
        Time.timeScale = 1;
        fsm.ChangeState(GameStates.Normal);
    }

    public void RestartGame()
    {
        //重玩埋点
        LogRestart();
        player.Hide();

        // The time scale is reset in case the restart comes from a paused game.
        Time.timeScale = 1;
        GridManager.Instance.ResetGrids();

        // After 3 seconds the level is rebuilt, play resumes in Normal, and the in-game page is
        // shown again.
        DOVirtual.DelayedCall(3f, () =>
        {
            LevelManager.Instance.InitLevel();
            fsm.ChangeState(GameStates.Normal);
            UI.Instance.inGamePage.Show();
        });
    }
}
