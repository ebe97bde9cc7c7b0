/*
 * Checks the single rules behind the job tests by calling the game's managers directly. These
 * cover slide paths from GridManager.GetMovableGrids, item counting, level file names, shop prices
 * and pages, win-page payouts, the interstitial schedule, the daily reset timer, log field layouts
 * and Saver defaults. Most tests start through Launch and the host commands, then call a manager
 * method or fire an event directly, so each rule is checked apart from the screen flow. The last
 * test replays all fifty shipped levels in order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules, branches and error paths the jobs rest on.
public class RuleTests : GameTest
{
    [Fact]
    public void Slides_RunUntilTheNextBlock()
    {
        Launch();
        Run("click btn_start");
        // A slide lists the cells it passes in order, so its end cell comes last and a blocked
        // direction gives an empty string.
        string Slide(Direction d, int row, int col) =>
            string.Join(" ", GridManager.Instance.GetMovableGrids(d, row, col).Select(g => g.Row + "," + g.Col));
        Assert.Equal("7,4 6,4", Slide(Direction.Up, 8, 4));
        Assert.Equal(("", "", ""), (Slide(Direction.Down, 8, 4), Slide(Direction.Left, 8, 4), Slide(Direction.Right, 8, 4)));
        Assert.Equal("6,5 6,6", Slide(Direction.Right, 6, 4));
        Assert.Equal("7,6 8,6", Slide(Direction.Down, 6, 6));
        Assert.Equal("6,5 6,4", Slide(Direction.Left, 6, 6));
        // GetGrid returns null for any cell outside rows 0 to Row-1 and columns 0 to Col-1.
        Assert.Null(GridManager.Instance.GetGrid(-1, 0));
        Assert.Null(GridManager.Instance.GetGrid(Consts.Row, 0));
        Assert.Null(GridManager.Instance.GetGrid(0, Consts.Col));
        // The board edge stops a slide like a block does: down from (14,0) ends at row 15, and
        // right from (0,8) ends at column 9.
        Assert.Equal(("15,0", "0,9"), (Slide(Direction.Down, 14, 0), Slide(Direction.Right, 0, 8)));
    }

    [Fact]
    public void Items_CountOncePerCellAndTheLastOneClearsTheLevel()
    {
        Launch();
        Run("click btn_start");
        GridManager grids = GridManager.Instance;
        List<Grid> items = grids.activeGridList.Where(g => !g.IsBlock && !g.IsStartPoint).ToList();
        // The six non-block cells other than the start cell hold the items, while seven grids hold
        // coins.
        Assert.Equal((6, 6, 7), (items.Count, LevelManager.Instance.totalItems, grids.GetCoinGrids().Count));
        // Removing from the start cell or removing the same cell twice adds nothing, so the three
        // calls count once: 1/6, with a fill of 1/6.
        grids.GetGrid(8, 4).OnRemoveItem();
        items[0].OnRemoveItem();
        items[0].OnRemoveItem();
        Assert.Equal(("1/6", 1f / 6), (UI.Instance.progressText.text, UI.Instance.progressBar.fillAmount));
        items.Skip(1).SkipLast(1).ToList().ForEach(g => g.OnRemoveItem());
        // The level number stays at 1 until the last item is collected; only that item raises it
        // to 2 and logs FinishLevel, once.
        Assert.Equal((1, "5/6"), (DataManager.Level, UI.Instance.progressText.text));
        Assert.DoesNotContain("FinishLevel", Printed);
        items[^1].OnRemoveItem();
        Assert.Equal((2, "6/6"), (DataManager.Level, UI.Instance.progressText.text));
        Assert.Contains("buttons: btn_collect btn_collect_ad\n", Run("wait 1"));
        Assert.Equal(1, Count(Printed, "FinishLevel"));
        NoErrors();
    }

    [Fact]
    public void Levels_LoadByTheirFileNameAndAfterFiftyAtRandom()
    {
        Save(level: 50);
        Launch();
        // InitData is private, so reflection calls it to see which level asset would load for the
        // current level number.
        MethodInfo data = typeof(LevelManager).GetMethod("InitData", BindingFlags.Instance | BindingFlags.NonPublic);
        string Load() => ((LevelDataBase)data.Invoke(LevelManager.Instance, null)).Name;
        void AllShippedAndRandom()
        {
            // Forty loads must all be shipped names from Level001 to Level050 and include more
            // than five different names, which shows the choice is random.
            var names = Enumerable.Range(0, 40).Select(_ => Load()).ToList();
            Assert.All(names, name => Assert.Matches("^Level0(0[1-9]|[1-4][0-9]|50)$", name));
            Assert.True(names.Distinct().Count() > 5);
        }
        foreach (int level in new[] { 7, 23, 50 })
        {
            DataManager.Level = level;
            // Levels up to 50 load the file named by the zero-padded number, so 7 loads Level007.
            Assert.Equal("Level" + level.ToString("000"), Load());
        }
        Run("click btn_start");
        Play();
        // Clearing level 50 raises the count to 51, past the shipped files, so later loads are
        // random while the screen still numbers them 51 and 52.
        Assert.Equal(51, DataManager.Level);
        AllShippedAndRandom();
        Assert.Contains("[LEVEL 51] [52]", Run("click btn_collect", "click btn_next_level"));
        // After a relaunch the saved level is still above 50, so loading stays random.
        Launch();
        AllShippedAndRandom();
        NoErrors();
    }

    [Fact]
    public void Shop_PriceRisesPerItemAndBuyingIsOfferedOnThePageBeingFilled()
    {
        // The shown prices fit 100 + 200 × (owned − 1): 9 owned gives 1700, so 1699 coins are 1
        // short and the buy button is disabled.
        Save(coins: 1699, items: 9);
        Launch();
        UI.Instance.OpenShop();
        string screen = Run("wait 0.5");
        Assert.Matches(@"\[1700\] \[NEED ?1\]", screen);
        Assert.Contains("btn_buy(off)", screen);
        // With nine items the first page is full and the shop opens on the page being filled,
        // where no slot is owned yet.
        Assert.DoesNotContain(Enumerable.Range(0, 9), Lit);
        Saver.SaveCoin(1700);
        UI.Instance.OpenShop();
        // At exactly the price the button is enabled and reads UPGRADE.
        Assert.Contains("[1700] [UPGRADE]", Run("wait 0.5"));
        Assert.Contains("btn_buy btn_close", Host.Screen());
        // The full first page offers no buy, and all nine of its slots are lit.
        Assert.DoesNotContain("btn_buy", Run("click tab_0"));
        Assert.All(Enumerable.Range(0, 9), slot => Assert.True(Lit(slot)));

        // The save is changed without a relaunch; opening the shop again re-reads it. With 12
        // owned the price is 100 + 200 × 11 = 2300, and slots 0 to 2 of the second page are lit.
        Save(coins: 1699, items: 12);
        UI.Instance.OpenShop();
        Assert.Contains("[2300]", Run("wait 0.5"));
        Assert.Equal(new[] { true, true, true, false }, new[] { Lit(0), Lit(1), Lit(2), Lit(3) });
        NoErrors();
    }

    [Fact]
    public void Shop_OffersNoBuyOnceEveryItemIsOwned()
    {
        // With all 18 items owned, no buy button or price appears on either page.
        Save(coins: 9999, items: 18);
        Launch();
        UI.Instance.OpenShop();
        Assert.DoesNotContain("btn_buy", Run("wait 0.5"));
        Assert.False(Shop("Mainboard/Price").gameObject.activeSelf);
        Assert.DoesNotContain("btn_buy", Run("click tab_0"));
    }

    [Fact]
    public void WinPage_CoinsAreWorthOneOrFiveAndThePipShowsWhenThePriceIsMet()
    {
        Save(coins: 93);
        Launch();
        Run("click btn_start");
        Play();
        // The shop button's pip shows only when the coins reach the next price, 100 here with one
        // item owned.
        GameObject pip = UI.Instance.winPage.transform.Find("btn_shop/pip").gameObject;
        Assert.False(pip.activeSelf);
        // The plain claim pays 1 coin per step, so 93 plus 7 gives the eight values 93 to 100.
        Assert.Equal(Enumerable.Range(93, 8), CoinSteps("btn_collect", 2));
        Run("click btn_next_level");
        Play();
        // With 100 coins after the first win the pip shows; level 2 pays x8, or five times that,
        // x40.
        Assert.Contains("[x8] [CLAIM] [x40]", Host.Screen());
        Assert.True(pip.activeSelf);
        // The video claim pays 5 per step: 100 plus 8 × 5 = 140, over nine values.
        Assert.Equal(Enumerable.Range(0, 9).Select(i => 100 + 5 * i), CoinSteps("btn_collect_ad", 3));
        Assert.Equal((140, "140"), (Saver.GetCoin(), UI.Instance.globalPage.coin.text));
        Save(coins: 9999, items: 18);
        // The pip is only rechecked when this event fires; with everything owned it turns off.
        EventManager.TriggerEvent("CheckShopButtonPip");
        Assert.False(pip.activeSelf);
        NoErrors();
    }

    [Fact]
    public void Interstitial_ShowsFromLevelSixOnEveryThirdLevel()
    {
        Launch();
        var shown = new List<int>();
        foreach (int level in new[] { 3, 5, 6, 7, 8, 9, 12 })
        {
            DataManager.Level = level;
            int before = Count(Printed, "adstate:show|");
            // Both end-of-collect events are fired for each level number so that either path can
            // show the ad.
            UI.Instance.EventHandler("E_WinPageEndCollectCoin");
            UI.Instance.EventHandler("E_WinPageEndCollectCoinNoAD");
            EngineLoop.Run(0.2f);
            if (Count(Printed, "adstate:show|") > before) shown.Add(level);
        }
        // Level 3 and level 5 are below six and levels 7 and 8 are not multiples of three, so only
        // 6, 9 and 12 show the ad; each shown ad also logs a close within 0.2 seconds.
        Assert.Equal(new[] { 6, 9, 12 }, shown);
        Assert.Equal(3, Count(Printed, "[ads] interstitial shown"));
        Assert.Equal(3, Count(Printed, "adtype:insertads|adlocaltion:win|adstate:close|"));
    }

    [Fact]
    public void GiftCountdown_ReadsHoursMinutesSeconds()
    {
        // 3725 seconds is 1 hour, 2 minutes and 5 seconds, and 86399 is the largest value below
        // one day.
        Assert.Equal("01:02:05", Saver.TimeCycle(3725));
        Assert.Equal("23:59:59", Saver.TimeCycle(86399));
    }

    [Fact]
    public void Timer_MovesTheDailyResetPastTheClockAndSetsTheGiftOnce()
    {
        Launch();
        long reset = long.Parse(Saver.GetUpdateTime());
        // The reset time lies on whole-day steps from the default update value Saver reports
        // before any save, and from 1 to 86400 seconds ahead of the game clock.
        Assert.Equal(0, (reset - 1514736000) % 86400);
        Assert.InRange(reset - Timer.Instance.GameTime, 1, 86400);
        // The first gift time is set to that first reset time.
        Assert.Equal(reset.ToString(), PlayerPrefs.GetString("GiftCanGetTime"));
        string regtime = Game.Instance.GetRegtime();
        // Moving the clock 90000 seconds past the reset and running frames for more than a second
        // moves the reset two days on, the first step past the clock. The gift time and
        // registration time stay as they were set the first time.
        Timer.Instance.GameTime = reset + 90000;
        EngineLoop.Run(1.1f);
        Assert.Equal(reset + 2 * 86400, long.Parse(Saver.GetUpdateTime()));
        Assert.Equal((reset.ToString(), regtime), (PlayerPrefs.GetString("GiftCanGetTime"), Game.Instance.GetRegtime()));
    }

    [Fact]
    public void AliyunLogs_WriteTheFieldsOfTheirKind()
    {
        Save(level: 7, coins: 40);
        Launch();
        AliyunLog log = AliyunLog.Instance;
        // The level id comes from the saved level 7, not from the arguments. An enter log carries
        // no usetime or movecount, while the retry log writes the 5 and 6 passed in.
        log.LevelLog(EMLevelState.enter, 5, 6);
        log.LevelLog(EMLevelState.retry, 5, 6);
        // Props logs add the coin count from the save (40) and the level id. A useprops entry
        // writes uselocaltion:garden and the unlock count passed as the fourth argument.
        log.PropLog(EMPropsType.getData, EMPropsGetLocaltion.freecoin, 100);
        log.PropLog(EMPropsType.useprops, EMPropsGetLocaltion.none, 300, 2);
        log.AdsLog(EMADType.video, EMAdLocaltion.win, EMADState.click);
        log.UserdataLog(EMLoginState.exitgame);
        string end = "regtime:" + Game.Instance.GetRegtime() + "|maxlevelid:7|)";
        var expected = new[]
        {
            "levellog|thislevelid:7|levelstate:enter|",
            "levellog|thislevelid:7|levelstate:retry|usetime:5|movecount:6|",
            "propslog|propstype:getData|propscategory:coin|getlocaltion:freecoin|getnumber:100|coincount:40|thislevelid:7|",
            "propslog|propstype:useprops|propscategory:coin|usenumber:300|uselocaltion:garden|unlockcount:2|coincount:40|thislevelid:7|",
            "adlog|adtype:video|adlocaltion:win|adstate:click|thislevelid:7|",
            "userdatalog|userdatatapy:exitgame|",
        };
        // Only the last six UpdataALY lines are compared, so the logs written during launch do not
        // matter; every line ends with regtime and maxlevelid:7.
        Assert.Equal(expected.Select(e => "[device] UpdataALY(logtype:" + e + end),
            Printed.Split('\n').Where(l => l.Contains("UpdataALY")).TakeLast(6));
    }

    [Fact]
    public void Saver_StartsFromDefaultsAndReadsBackWhatItSaved()
    {
        // Without Launch, Saver reads an empty folder and returns its defaults: level 1, no coins
        // or items, sound on and a fixed default update time.
        Application.persistentDataPath = Folder;
        Assert.Equal((1, 0, 0, true, "1514736000"),
            (Saver.GetLevel(), Saver.GetCoin(), Saver.GetItem().Count, Saver.GetSoundState(), Saver.GetUpdateTime()));
        // IsFirstTimeLogin returns true only on its first call.
        Assert.Equal((true, false), (Saver.IsFirstTimeLogin(), Saver.IsFirstTimeLogin()));
        Saver.SaveLevel(12);
        Saver.SaveCoin(DataManager.Coin = 345);
        Saver.SaveItem(new Dictionary<int, string> { [0] = "apple", [4] = "pear" });
        Saver.SaveSoundState(false);
        Saver.SetUpdateTime("1600000000");
        // UpdateCoin adds 5 to the in-memory coins (345 to 350) but leaves the saved value at 345.
        Saver.UpdateCoin(5);
        Assert.Equal((12, 350, 345, false, "1600000000"),
            (Saver.GetLevel(), DataManager.Coin, Saver.GetCoin(), Saver.GetSoundState(), Saver.GetUpdateTime()));
        Assert.Equal("pear", Saver.GetItem()[4]);
    }

    [Fact]
    public void EveryShippedLevel_LoadsFromItsFileAndClearsFromItsStart()
    {
        Launch();
        Run("click btn_start");
        for (int n = 1; n <= 50; n++)
        {
            // Each level asset is loaded by its zero-padded file name to compare with the live
            // board.
            var level = Resources.Load<LevelDataBase>(Consts.Path_Data_Level + "Level" + n.ToString("000"));
            Assert.Contains("[LEVEL " + n + "]", Host.Screen());
            Assert.Equal((level.StartRow, level.StartCol), (Player.Instance.row, Player.Instance.col));
            for (int cell = 0; cell < Consts.Row * Consts.Col; cell++)
            {
                int row = cell / Consts.Col, col = cell % Consts.Col;
                // The asset's Map is indexed [col, row], and a value of 1 marks a block cell.
                Assert.Equal(level.Map[col, row] == 1, GridManager.Instance.GetGrid(row, col).IsBlock);
            }
            Play();
            // After each clear the level count is n + 1, while the level text still shows n until
            // the next level starts.
            Assert.Equal((n + 1, "LEVEL " + n), (DataManager.Level, UI.Instance.currentLevelText.text));
            Run("click btn_collect", "click btn_next_level", "wait 1");
        }
        NoErrors();
    }
}
