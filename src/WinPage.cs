/*
 * Drives the win screen after a level. Show fades the page in, pops the banner and labels the two
 * collect buttons. A plain tap on collect, or a finished video ad through OnFinishVideoAD, hides
 * both collect buttons and credits coins through LevelManager. ShowNextLevelButton then saves
 * coins and pops in the shop and next-level buttons. Rate, share and gift all reuse one popup
 * under Guonei/Popup, rewriting its texts and confirm listener each time, and the gift popup sets
 * flags that Update polls every frame to run a countdown.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class WinPage : BaseUI
{
	private Transform btn_next_level;
	private Transform btn_shop;
	private Transform btn_collect;
	private Transform btn_collect_ad;
	private Transform banner;

	private TMP_Text text_level_completed;

	private ConfirmState confirmState;

	private void Start()
	{
		// Children are found by name, and every field stays null until Start has run.
		btn_next_level = transform.Find("btn_next_level");
		btn_shop = transform.Find("btn_shop");
		btn_collect = transform.Find("btn_collect");
		btn_collect_ad = transform.Find("btn_collect_ad");
		banner = transform.Find("banner");
		text_level_completed = banner.Find("text").GetComponent<TextMeshProUGUI>();

		// The page starts hidden, with the collect button ready for the next Show.
		gameObject.SetActive(false);
		btn_shop.gameObject.SetActive(false);
		btn_next_level.gameObject.SetActive(false);
		btn_collect.gameObject.SetActive(true);

		// Raising CheckShopButtonPip elsewhere refreshes the shop badge without showing the page.
		EventManager.StartListening("CheckShopButtonPip", CheckPip);
	}

	#region Public Methods
	//显示and隐藏
	public void Show(int totalItems)
	{
		Singleton<Game>.Instance.LogWin();
		Singleton<Game>.Instance.ADExposureBonus();
		FadeInCanvasGroup(0.8f);
		btn_collect.gameObject.SetActive(true);
		btn_collect_ad.gameObject.SetActive(true);
		btn_next_level.gameObject.SetActive(false);
		btn_shop.gameObject.SetActive(false);

		// The banner starts at zero scale and pops to full size over 1s with an OutBack overshoot.
		banner.localScale = Vector2.zero;
		banner.DOScale(Vector2.one, 1f).SetEase(Ease.OutBack).OnComplete(() =>
		{
		});

		Debug.Log(totalItems);
		UpdateCollectButton(totalItems);

		// 商店按钮提示
		CheckPip();
	}

	public void ShowNextLevelButton()
	{
		// The current DataManager.Coin total is saved before the buttons are revealed.
		Saver.SaveCoin(DataManager.Coin);

		btn_shop.localScale = Vector2.zero;
		btn_next_level.localScale = Vector2.zero;
		// Scales are zeroed first so the buttons grow from nothing; the shop button starts after
		// 0.2s and next-level after 0.4s, each taking 0.3s.
		btn_shop.DOScale(Vector2.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.2f);
		btn_next_level.DOScale(Vector2.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.4f);

		btn_shop.gameObject.SetActive(true);
		btn_next_level.gameObject.SetActive(true);
	}

	public void Hide()
    {
		FadeOutCanvasGroup(0.3f);
    }
	#endregion

	private void CheckPip()
	{
		Dictionary<int, string> dic = Saver.GetItem();
		Debug.Log(dic.Count);
		Debug.Log(Singleton<Game>.Instance.itemList.Count);

		// The badge hides once the saved item count reaches the full item list, as with 8 of 8.
		// Otherwise it shows when saved coins cover the price, as with 300 against 200, and hides
		// when they do not.
		if (dic.Count >= Singleton<Game>.Instance.itemList.Count)
		{
			btn_shop.Find("pip").gameObject.SetActive(false);
			return;
		}
		if (Saver.GetCoin() >= DataManager.GetPrice())
		{
			btn_shop.Find("pip").gameObject.SetActive(true);
			return;
		}
		btn_shop.Find("pip").gameObject.SetActive(false);
	}

	private void UpdateCollectButton(int totalItems)
	{
		// The labels show totalItems + 1 and five times that; for example, totalItems 3 gives x4
		// and x20.
		btn_collect.Find("Container/text").GetComponent<TextMeshProUGUI>().text = "x" + (totalItems + 1).ToString();
		btn_collect_ad.Find("Container/text").GetComponent<TextMeshProUGUI>().text = "x" + ((totalItems + 1) * 5).ToString();
	}

	public void OnCollect()
	{
		// Both collect buttons hide, so only one of the two reward paths can be taken.
		btn_collect.gameObject.SetActive(false);
		btn_collect_ad.gameObject.SetActive(false);
		Singleton<LevelManager>.Instance.CollectCoins(1);
		Singleton<Game>.Instance.LogCollectCoins(1);
	}

	public void OnCollectAD()
	{
		Debug.Log("OnVideoAd");
		// This call only starts the video; the 5-coin credit happens in OnFinishVideoAD.
		Singleton<Game>.Instance.ShowVideoADCoinBonus();
	}

	public void OnFinishVideoAD()
	{
		btn_collect.gameObject.SetActive(false);
		btn_collect_ad.gameObject.SetActive(false);
		Singleton<LevelManager>.Instance.CollectCoins(5);
		Singleton<Game>.Instance.LogADBonus(5);
	}

	public void NextLevel()
	{
		btn_next_level.gameObject.SetActive(false);
		btn_shop.gameObject.SetActive(false);
		Singleton<LevelManager>.Instance.NextLevel();
		Hide();
	}

	//显示评论窗口
	public void OnRate()
	{
		// All popups share one node, so the title, body, button label and countdown are rewritten,
		// and old listeners are removed so btn_ok calls only GoToRate.
		confirmState = ConfirmState.Rate;
		GameObject popup = transform.Find("Guonei/Popup").gameObject;
		popup.SetActive(true);
		popup.transform.Find("Mainboard/title").GetComponent<TextMeshProUGUI>().text = "五星好评有礼";
		popup.transform.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "五星好评即可免费领取500金币哦！";
		popup.transform.Find("Mainboard/btn_ok/text").GetComponent<TextMeshProUGUI>().text = "马上评论";
		popup.transform.Find("Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
		popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
		popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(delegate () { GoToRate(); });
	}
	private void GoToRate()
    {
		Singleton<Game>.Instance.OnRate();
		// Closing the popup also clears IsShowGift.
		OnClosePopup();
    }
	#region Popup Confirm
	//显示分享窗口
	public void OnShare()
	{
		confirmState = ConfirmState.Share;
		GameObject popup = transform.Find("Guonei/Popup").gameObject;
		popup.SetActive(true);
		popup.transform.Find("Mainboard/title").GetComponent<TextMeshProUGUI>().text = "每日分享礼包";
		popup.transform.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "每日首次分享可免费领取100金币！";
		popup.transform.Find("Mainboard/btn_ok/text").GetComponent<TextMeshProUGUI>().text = "分享给好友";
		popup.transform.Find("Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
		popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
		popup.transform.Find("Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(delegate () { GoToShare(); });
	}
	private void GoToShare()
    {
		Singleton<Game>.Instance.OnShare();
		OnClosePopup();
    }

	//显示礼包窗口
	public void OnGift()
	{
		confirmState = ConfirmState.Gift;
		GameObject popup = transform.Find("Guonei/Popup").gameObject;
		popup.SetActive(true);
		popup.transform.Find("Mainboard/title").GetComponent<TextMeshProUGUI>().text = "新手礼包";
		popup.transform.Find("Mainboard/text").GetComponent<TextMeshProUGUI>().text = "次日可免费领取500金币！";
		popup.transform.Find("Mainboard/btn_ok/text").GetComponent<TextMeshProUGUI>().text = "领取";

		// GiftCanGetTime must hold a string that parses as a long; btn_ok is not rewired here,
		// because Update wires GetGift once Timer.GameTime reaches that value.
		giftCanGetTime = long.Parse(PlayerPrefs.GetString("GiftCanGetTime"));
		IsShowGift = true;
		IsCanGet = false;
	}
	private void GetGift()
    {
		Singleton<Game>.Instance.OnGift();
	}

	#endregion
	bool IsShowGift;
	bool IsCanGet;
	long giftCanGetTime;
	private void Update()
	{
		// OnGift clears IsCanGet, so each gift popup wires its own button again.
		if(IsShowGift && !IsCanGet)
        {
			// Until the unlock time the button is disabled and the countdown shows the remaining
			// gap each frame; for example, unlock 1000 and GameTime 940 pass 60 to
			// Saver.TimeCycle.
			if(Singleton<Timer>.Instance.GameTime >= giftCanGetTime)
            {
				// Setting IsCanGet makes this branch run once per gift popup, and polling stops
				// until OnGift resets the flag.
				IsCanGet = true;

				transform.Find("Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().interactable = true;
				transform.Find("Guonei/Popup/Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = "";
				transform.Find("Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().onClick.RemoveAllListeners();
				transform.Find("Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().onClick.AddListener(delegate () { GetGift(); });
			}
            else
            {
				transform.Find("Guonei/Popup/Mainboard/countdown").GetComponent<TextMeshProUGUI>().text = Saver.TimeCycle(giftCanGetTime - Singleton<Timer>.Instance.GameTime);
				transform.Find("Guonei/Popup/Mainboard/btn_ok").GetComponent<Button>().interactable = false;
			}
		}
	}

	public void OnClosePopup()
    {
		transform.Find("Guonei/Popup").gameObject.SetActive(false);
        // Clearing IsShowGift stops Update from polling the gift countdown once the popup is
        // closed.
        IsShowGift = false;
	}

	public void OnPopupConfirm()
    {
        switch (confirmState)
        {
            case ConfirmState.Rate:
				break;
            case ConfirmState.Gift:
				break;
            case ConfirmState.Share:
				break;
        }
    }

	/// <summary>
	/// Records which popup is open; OnRate, OnShare and OnGift set it, and OnPopupConfirm reads it.
	/// </summary>
	private enum ConfirmState
	{
		Null = 0,
		Rate = 1,
		Gift = 2,
		Share = 3,
	}
}
