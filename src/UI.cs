/*
 * Central UI singleton that holds the HUD widgets and the main pages, and turns string event IDs
 * from game code into page updates. Init sets up the global and shop pages. StartGame logs the
 * start, builds the level through LevelManager, then fades the start page.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class UI : Singleton<UI>
{
    //全局的东西
    public Image mask;
    public Image progressBar;
    public TMP_Text progressText;
    public TMP_Text currentLevelText;
    public TMP_Text nextLevelText;
    //主界面元素
    public WinPage winPage;
    public InGamePage inGamePage;
    public StartPage startPage;
    public GlobalPage globalPage;
    public ShopPage shopPage;

    private void Start()
    {

    }
    public void Init()
    {
        globalPage.Init();
        shopPage.Init();
    }

    public void StartGame()
    {
        //通知外部游戏开始启动
        Game.Instance.LogStart();
        //开始关卡
        LevelManager.Instance.InitLevel();
        startPage.Hide();
    }

    public void GameOver()
    {
        // Fades the mask image to fully opaque over half a second.
        mask.DOFade(1, 0.5f);
    }


    public void OpenShop()
    {
        shopPage.Show();
    }

    public void CloseShop()
    {
        shopPage.Hide();
    }

    /// <summary>
    /// Unknown IDs do nothing. The progress, level, win page and collect coin cases read fields of
    /// e, so callers must pass args for those; the other cases ignore e.
    /// </summary>
    public void EventHandler(string eventID, EvtArgs e = null)
    {
        switch (eventID)
        {
            case "E_UpdateProgress":
                // The float cast avoids integer division; 3 of 12 items gives a fill of 0.25.
                progressBar.fillAmount = (float)e.CurrentItems / e.TotalItems;
                progressText.text = e.CurrentItems.ToString() + "/" + e.TotalItems.ToString();
                break;
            case "E_UpdateLevel":
                currentLevelText.text = Localization.Instance.Llevel + " " + e.Level.ToString();
                // Turning the layout group off and back on makes it lay its children out again
                // around the new level text.
                currentLevelText.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = false;
                currentLevelText.transform.parent.GetComponent<HorizontalLayoutGroup>().enabled = true;
                // The next level label is one ahead, so level 7 shows 8.
                nextLevelText.text = (e.Level + 1).ToString();

                break;
            case "E_LevelClear":
                inGamePage.Hide();
                break;
            case "E_OnWinPage":
                winPage.Show(e.TotalItems);//饰品满数
                break;
            case "E_WinPageEndCollectCoin":
                // Uses the saved level, not e: interstitials appear on levels 6, 9, 12 and so on,
                // never on level 3 or below.
                if (DataManager.Level > 5 && DataManager.Level % 3 == 0) {
                    Game.Instance.ShowInterstitialAD();
                }
                winPage.ShowNextLevelButton();
                break;
            case "E_WinPageEndCollectCoinNoAD":
                winPage.ShowNextLevelButton();
                break;
            case "E_OnInGamePage":
                inGamePage.Show();
                break;
            case "E_CollectCoin":
                // 金币更新
                globalPage.UpdateCoin(e.CoinValue);
                //  金币动画
                globalPage.ShowFloatingCoin(e.CoinPosition, GetComponent<Canvas>(),e.CoinValue);
                break;
            case "E_OnFinishVideoCoinBonus"://结算界面获得奖励
                winPage.OnFinishVideoAD();
                break;
            case "E_OnFinishVideoFreeCoin":
                shopPage.OnFinishVideoAD();
                break;
            case "E_UpdateGolbalCoin":
                globalPage.UpdateCoin();
                break;
        }

        e = null;
    }
}
