/*
 * Runs a paged shop screen of nine slots per page, where item ID = slot index + page × 9. Init
 * caches the panel transforms and must run before anything else, Show animates the panel in and
 * opens the tab being filled, and OnTab redraws every slot from the saved owned-item dictionary. A
 * purchase charges the price via UseCoin, then plays a random highlight across the page's
 * remaining IDs (Flash) and ends in Unlock, which saves the item and refreshes the slot, price and
 * buy button. The currentPage field links all of these, since slot lookups, the draw and the
 * button visibility are computed relative to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using UnityEngine.Assertions;
using TMPro;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

public class ShopPage : MonoBehaviour
{
    Transform selectedSlot;
    /// <summary>
    /// Holds the Container children in child order, so index n here matches container.GetChild(n).
    /// </summary>
    List <Transform> slotList;
    Transform container;
    Transform mainboard;
    Transform slot_flash;
    TextMeshProUGUI price_text;
    int currentPage = 0;
    /// <summary>
    /// Last ID picked by Flash, and the ID its final step unlocks.
    /// </summary>
    int currentID = 0;
    void Start()
    {
    
    }

    /// <summary>
    /// Every other method reads the fields set here, so this must run before Show, OnTab or an
    /// unlock.
    /// </summary>
    public void Init()
    {
        mainboard = transform.Find("Mainboard");
        container = transform.Find("Mainboard/Container");
        slot_flash = mainboard.Find("slot_flash");
        price_text = transform.Find("Mainboard/Price/text").GetComponent<TextMeshProUGUI>();

        
        slotList = new List<Transform>();
        foreach (Transform item in container)
        {
            slotList.Add(item);
        }
    }

    public void Show()
    {
        Singleton<Game>.Instance.ADExposureFreeCoin();

        // Alpha is reset to 0 first so the fade always starts from invisible, even if a previous
        // Hide fade was cut short.
        GetComponent<CanvasGroup>().alpha = 0;
        GetComponent<CanvasGroup>().DOFade(1, .3f);

        var unlockBtn = transform.Find("Mainboard/btn_buy");
        unlockBtn.localScale = Vector2.zero;


        
        Dictionary<int, string> unlockedItem;

        foreach(Transform item in container)
        {
            item.localScale = Vector2.zero;
            item.Find("select").gameObject.SetActive(false);
        }

        // The board starts 1200 units above its rest position and slides down with an overshoot,
        // and the buy button pops in only after that move.
        mainboard.localPosition=new Vector2(0,1200);
        var seq =  DOTween.Sequence();
        seq.Append(mainboard.DOLocalMoveY(0,0.3f).SetEase(Ease.OutBack));
        seq.Append(unlockBtn.DOScale(Vector2.one, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f));
        foreach (Transform item in container)
        {
            item.DOScale(Vector2.one ,0.2f).SetEase(Ease.OutBack).SetDelay(Random.Range(0.25f,0.35f));
        }

        Singleton<ItemCamera>.Instance.Show();
        gameObject.SetActive(true);

        // These still run with the page from the previous opening; OnTab below sets the page and
        // reapplies the button state.
        CheckPrice();
        CheckAllDone();

        unlockedItem = Saver.GetItem();

        // This marks owned slots by global ID, and OnTab right after redraws every slot for its
        // page.
        for(int i=0;i< container.childCount;i++)
        {
            if (unlockedItem.ContainsKey(i))
            {
                Debug.Log("own:" + i);
                container.GetChild(i).Find("item").gameObject.SetActive(true);
                container.GetChild(i).Find("question").gameObject.SetActive(false);
            }
        }

        // Opens the page being filled, e.g. 5 owned gives tab 0 and 9 or more owned gives tab 1.
        if (unlockedItem.Count < 9)
        {
            OnTab(0);
        }
        else
        {
            OnTab(1);
        }
    }

    public void Hide()
    {
        // Deactivation waits for the fade's completion callback so the panel stays visible while
        // it fades out.
        GetComponent<CanvasGroup>().DOFade(0, .2f).OnComplete(delegate() {
            Singleton<ItemCamera>.Instance.Hide();
            gameObject.SetActive(false);
        });
       
    }

    
    void Select()
    {

    }

    void DeSelect()
    {

    }

    public void UnlockByOrder()
    {
        // The next ID is the lowest one not owned yet, so a gap left by a random unlock is filled
        // first.
        var owned = Saver.GetItem();
        var count = 0;
        // Example: owned keys {0, 1, 3} stop the loop at 2, so ID 2 is unlocked.
        while (owned.ContainsKey(count))
        {
            count++;
        }
        Unlock(count);

    }

    /// <summary>
    /// Charges coins unless isFree, records and saves the item, reveals its slot, then refreshes
    /// price and buttons and plays the new-item pop; the ID must not already be owned, since
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    public void Unlock(int id, bool isFree = false)
    {
        Singleton<Game>.Instance.LogUnlock(id);

        if (!isFree)
        {
            UseCoin();
        }

        Singleton<Sound>.Instance.PlayEffect("unlock");


     
        // Restores the buttons that UnlockRandom hid for the duration of the draw.
        mainboard.Find("btn_buy").gameObject.SetActive(true);
        mainboard.Find("btn_close").gameObject.SetActive(true);
        


        var item = Singleton<Game>.Instance.itemList[id];
        var db = Saver.GetItem();
        db.Add(item.ID, item.Name);
        Debug.Log(DataManager.Items.Count);
        // The slot is computed from currentPage, so the ID must belong to the page on screen or
        // GetChild gets an out-of-range index.
        var slot_id = GetSlotID(id);

        container.GetChild(slot_id).Find("item").gameObject.SetActive(true);
        container.GetChild(slot_id).Find("question").gameObject.SetActive(false);

        Saver.SaveItem(db);

        CheckPrice();

        CheckAllDone();
        GetNewItem(id);

        EventManager.TriggerEvent("CheckShopButtonPip");

        DataManager.forceItem = item.Name;
    }

    public void UnlockRandom()
    {
        // Buy and close stay hidden while the draw animates, so neither can be pressed until
        // Unlock shows them again.
        mainboard.Find("btn_buy").gameObject.SetActive(false);
        mainboard.Find("btn_close").gameObject.SetActive(false);
        var itemList = Singleton<Game>.Instance.itemList;
        var remainingItems = new Dictionary<int, string>();
        var hasUnlockedItems = Saver.GetItem();

        for (int i = 0;i < itemList.Count;i++)
        {

            var item = itemList[i];
            if (!hasUnlockedItems.ContainsKey(item.ID))
            {
                remainingItems.Add(item.ID, item.name);
            }
        }

        // The draw is over the remaining IDs of the current page only.
        List<int> remainingID  = new List<int>();
        for(int i = 0;i< container.childCount; i++)
        {
            // Example: on page 1, slots 0 to 8 test IDs 9 to 17.
            if (remainingItems.ContainsKey(i + currentPage * 9))
            {
                remainingID.Add(i + currentPage * 9);
            }
        }

        // Only the flashing pick is random; when a single item remains on the page it is unlocked
        // straight away.
        if (remainingID.Count > 1)
        {
            Flash(remainingID,10);
        }
        else
        {
            Unlock(remainingID[UnityEngine.Random.Range(0, remainingID.Count-1)]);
        }

        
        
    }

    /// <summary>
    /// Moves the highlight to a random remaining ID, then calls itself again after 0.2 s until
    /// flashTimes runs out. With 10 passed in, the highlight lands 10 times and plays 9 select
    /// sounds, and Unlock runs 0.5 s after the last landing (about 2.3 s in all).
    /// </summary>
    void Flash(List<int> remainingID,int flashTimes)
    {
        slot_flash.gameObject.SetActive(true);

        var idCopy = new List<int>();

        foreach(int item in remainingID)
        {
            idCopy.Add(item);
        }

        // Removing the last pick keeps the highlight from landing on the same slot twice in a row.
        // The caller passes at least two IDs, so one always remains; if currentID is not in the
        // list, Remove changes nothing.
        idCopy.Remove(currentID);

        var id  = idCopy[UnityEngine.Random.Range(0,idCopy.Count)];

        

        currentID = id;


        // The highlight goes to the drawn item's slot on the current page.
        slot_flash.transform.localPosition = slotList[GetSlotID(id)].transform.localPosition;





        if (--flashTimes <= 0)
        {
            DOVirtual.DelayedCall(0.5f, delegate () {
                slot_flash.gameObject.SetActive(false);
                Unlock(currentID);
            });
        }
        else
        {
            Singleton<Sound>.Instance.PlayEffect("select");
            DOVirtual.DelayedCall(.2f,delegate() { Flash(remainingID, flashTimes);});
        }
            
        

    }

    /// <summary>
    /// Turns a global ID into a slot index on the current page, e.g. ID 14 on page 1 gives 14 − 9 =
    /// 5.
    /// </summary>
    int GetSlotID(int id)
    {
       return  id - currentPage * 9;
        
    }

    void GetNewItem(int id)
    {
        var slot_id = GetSlotID(id);
        // From() makes the icon grow from zero to its current scale, and the select marker stays
        // on until OnTab or Show clears it.
        slotList[slot_id].Find("item").DOScale(Vector2.zero, 0.4f).From().SetEase(Ease.OutBack);
        slotList[slot_id].Find("select").gameObject.SetActive(true);
    }

    /// <summary>
    /// When coins fall short, the buy button is disabled and shows the missing amount, e.g. price
    /// 300 with 120 coins shows 180 after the need text.
    /// </summary>
    void CheckPrice()
    {
        var price = DataManager.GetPrice();
        price_text.text = price.ToString();
        var coin = Saver.GetCoin();
        Debug.Log("Coin: " + coin);
        if ( coin< price)
        {
            transform.Find("Mainboard/btn_buy").GetComponent<Button>().interactable = false;
            transform.Find("Mainboard/btn_buy/text").GetComponent<TextMeshProUGUI>().text = Singleton<Localization>.Instance.LUnlockNeed + (price - coin);
        }
        else
        {
            transform.Find("Mainboard/btn_buy").GetComponent<Button>().interactable = true;
            transform.Find("Mainboard/btn_buy/text").GetComponent<TextMeshProUGUI>().text = Singleton<Localization>.Instance.LGet;
        }

        

    }

    void CheckAllDone()
    {
        // The threshold is 9 for page 0 and 18 for page 1. In OnTab, CheckIsCurrentTab runs next
        // and sets the same two objects again, so its result is what stays on screen.
        if (Saver.GetItem().Count >= 9 * (currentPage+1))
        {
            transform.Find("Mainboard/Price").gameObject.SetActive(false);
            transform.Find("Mainboard/btn_buy").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Mainboard/Price").gameObject.SetActive(true);
            transform.Find("Mainboard/btn_buy").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Buying is only offered on the page being filled: page 0 while fewer than nine are owned,
    /// page 1 afterwards until every item is owned.
    /// </summary>
    void CheckIsCurrentTab()
    {
        if (Saver.GetItem().Count < 9)
        {
            if (currentPage == 0)
            {
                transform.Find("Mainboard/Price").gameObject.SetActive(true);
                transform.Find("Mainboard/btn_buy").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("Mainboard/Price").gameObject.SetActive(false);
                transform.Find("Mainboard/btn_buy").gameObject.SetActive(false);
            }
        }else
        {
            if (currentPage == 1 && Saver.GetItem().Count < Singleton<Game>.Instance.itemList.Count)
            {
                transform.Find("Mainboard/Price").gameObject.SetActive(true);
                transform.Find("Mainboard/btn_buy").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("Mainboard/Price").gameObject.SetActive(false);
                transform.Find("Mainboard/btn_buy").gameObject.SetActive(false);
            }
        }
    }

    void UseCoin()
    {
        // The price is read before the item is added, because Unlock calls this before writing the
        // new item.
        var price = DataManager.GetPrice();
        var newAmount = Saver.GetCoin()-price ;
        Saver.SaveCoin(newAmount);
        // The new balance goes both to the save and to DataManager.Coin, so the two stay in step
        // before the coin display is refreshed.
        DataManager.Coin = newAmount;
        Singleton<UI>.Instance.globalPage.UpdateCoin(0);

        Singleton<Game>.Instance.LogConsumeCoin(price);
    }

    public void OnTab(int tabID)
    {
        // The page must be set first because the two checks and the slot loop below all read it.
        currentPage = tabID;
        CheckAllDone();
        CheckIsCurrentTab();
        Singleton<ItemCamera>.Instance.UpdateItems(tabID);

        // Slots are lit by the IDs owned on this tab, e.g. ID 12 lights slot 3 on tab 1.
        var owned = Saver.GetItem();


        for (int i = 0; i < container.childCount; i++)
        {
            if (owned.ContainsKey(i + tabID * 9))
            {
                container.GetChild(i).Find("item").gameObject.SetActive(true);
                container.GetChild(i).Find("question").gameObject.SetActive(false);
            }
            else
            {
                container.GetChild(i).Find("item").gameObject.SetActive(false);
                container.GetChild(i).Find("question").gameObject.SetActive(true);
            }
        }


        var tabs = transform.Find("Tabs");
        var selectedTab = tabs.Find("tab_" + tabID);

        foreach (Transform item in tabs)
        {
            // Every tab is reset to the tint and to 144×160, then the chosen tab is turned white
            // and grown to 180 tall.
            item.GetComponent<Image>().color = new Color32(200, 220, 255, 255);
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(144,160);
        }

        selectedTab.GetComponent<Image>().color = Color.white;
        selectedTab.GetComponent<RectTransform>().DOSizeDelta(new Vector2(144, 180),0.2f);




        // Clears any select marker left by a new-item pop and re-pops all slots with random delays
        // of up to 0.2 s.
        foreach (Transform item in container)
        {
            item.Find("select").gameObject.SetActive(false);
            item.localScale = Vector2.zero;
            var seq = DOTween.Sequence();
            seq.Append(item.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack).SetDelay(Random.Range(0f, 0.2f)));
        }
    }

    public void OnVideoAD()
    {


        Singleton<Game>.Instance.ShowVideoADFreeCoin();
        
    }

    /// <summary>
    /// The price is refreshed once now and again as each coin lands.
    /// </summary>
    public void OnFinishVideoAD()
    {
        CheckPrice();
        FreeCoinFeedback();
    }

    void FreeCoinFeedback()
    {
        float delay = 0;
        
        Vector2 target = Singleton<UI>.Instance.globalPage.coinImage.position;

        var coins = mainboard.Find("btn_ad/Reward/image/Container");

        // Splits 100 coins across the icons, e.g. 4 icons credit 25 each.
        int coinValue = 100 / coins.childCount;

        for (int i = 0; i < coins.childCount; i++)
        {
            var coin = coins.GetChild(i);
            coin.gameObject.SetActive(true);
            delay += 0.1f;
            // Launches are staggered by 0.1 s per icon. Each icon credits its share on arrival,
            // then hides and returns to its local origin so it can fly again next time.
            coin.DOMove(target, 1f).SetEase(Ease.InSine).SetDelay(delay).OnComplete(delegate () {
                coin.gameObject.SetActive(false);
                coin.localPosition = Vector2.zero;
                Saver.UpdateCoin(coinValue);
                Saver.SaveCoin(DataManager.Coin);
                Singleton<UI>.Instance.EventHandler("E_UpdateGolbalCoin", null);            
                Singleton<Sound>.Instance.PlayEffect("coin");
                CheckPrice();
            });
            // The icon grows to double size over the first half of its 1 s flight and shrinks back
            // over the second half.
            coin.DOScale(new Vector2(2, 2), 0.5f);
            coin.DOScale(Vector2.one, 0.5f).SetDelay(0.5f);
        
        }

        // The full 100 is logged at once, before any coin has landed.
        Singleton<Game>.Instance.LogADFreeCoins(100);
    }
}
