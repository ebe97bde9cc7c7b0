/*
 * Each test drives one player-facing feature end to end: Launch clears the game's static state and
 * starts the host on a fresh save folder, Run feeds the host commands (click, swipe, wait, key,
 * background, foreground), and the test then checks three things. These are the screen text from
 * Host.Screen, the console output captured in Printed, and the values held by Saver and the game's
 * singletons. Play and Plan from GameTest clear a level with the game's own slide rule, so the win
 * and shop tests do not depend on fixed swipe lists. Tests in the assembly run one at a time
 * because they share the console and static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job the game offers, started as the host starts it.
public class JobTests : GameTest
{
    [Fact]
    public void LaunchToTheStartPage()
    {
        Launch();
        // A fresh launch has 18 catalogue items, but only item 0 is saved as owned, on a board of
        // 16 rows by 10 columns.
        Assert.Equal(18, Game.Instance.itemList.Count);
        Assert.Equal(new[] { 0 }, Saver.GetItem().Keys);
        Assert.Equal(16, GridManager.Instance.gridList.Count);
        Assert.All(GridManager.Instance.gridList, row => Assert.Equal(10, row.Count));
        // The engine's registered components sit in a private static field, so reflection is the
        // only way to reach them here. Counting Grid components whose border child is active
        // checks that the board was drawn, not just that the grid lists were filled.
        var scene = (IEnumerable<Component>)typeof(EngineLoop).GetField("components", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.Equal(148, scene.OfType<Grid>().Count(g => g.transform.Find("border").gameObject.activeSelf));
        Assert.Equal("LEVEL", Localization.Instance.Llevel);
        // Host.Screen puts bracketed texts on its first line and button names on its second, so
        // StartsWith also fixes their order.
        Assert.StartsWith("texts: [PLAY] [PRIVACY POLICY] [0]\nbuttons: btn_start btn_policy\n", Host.Screen());
        Assert.True(MoPubAndroid.HasRewardedVideo("YOUR_ANDROID_MOPUB_REWARDED_AD_UNIT_ID"));
        Assert.True(Facebook.Unity.FB.IsInitialized);
        Assert.Contains("[umeng] StartWithAppKeyAndChannelId", Printed);
        Assert.Contains("[sound] play bgm (loop) volume 1", Printed);
        // The five-second margin allows for the clock moving between the launch and this check.
        Assert.InRange(Timer.Instance.GameTime, Saver.GetNowTime() - 5, Saver.GetNowTime() + 5);
        Assert.Contains("UpdataALY(logtype:userdatalog|userdatatapy:opengame|", Printed);
        NoErrors();
    }

    [Fact]
    public void StartLevel()
    {
        Launch();
        string screen = Run("click btn_start");
        // The texts are the current level, the next level number and collected over total items,
        // so level 1 has 6 items.
        Assert.Contains("texts: [LEVEL 1] [2] [0/6]", screen);
        Assert.Equal('P', Cell(8, 4));
        // The board's items take the mesh of the owned item 0.
        Assert.Equal("apple", GridManager.Instance.GetGrid(7, 4).item.GetComponent<MeshFilter>().mesh.name);
        Assert.Contains("userdatatapy:startgame|", Printed);
        Assert.Contains("logtype:levellog|thislevelid:1|levelstate:enter|", Printed);
        Assert.Contains("[umeng] StartLevel 1", Printed);
        NoErrors();
    }

    [Fact]
    public void SlideAndCollect()
    {
        Launch();
        Run("click btn_start", "swipe right");
        Transform mesh = Player.Instance.transform.Find("mesh");
        // Right is blocked from the start cell (8,4), so the swipe only turns the mesh to face it;
        // the player stays put and the move counter stays 0.
        Assert.Equal(new Vector3(0, -90, 0), mesh.localEulerAngles);
        Assert.Equal((8, 4, 0), (Player.Instance.row, Player.Instance.col, Player.Instance.MoveCounter));
        // Up runs (8,4)→(7,4)→(6,4) and collects both items it passes, which gives 2/6; the cells
        // left behind show '.', and an uncollected item still shows 'o' at (7,6).
        string screen = Run("swipe up");
        Assert.Contains("[2/6]", screen);
        Assert.Equal((6, 4), (Player.Instance.row, Player.Instance.col));
        Assert.Equal(new[] { 'P', '.', '.' }, new[] { Cell(6, 4), Cell(7, 4), Cell(8, 4) });
        Assert.Equal('o', Cell(7, 6));
        NoErrors();
    }

    [Fact]
    public void ClearLevel()
    {
        Launch();
        // Up to (6,4), right to (6,6) and down to (8,6) pass all six items, so the level log
        // records movecount:3. Seven coins then show on the board, and the rewards read x7 and
        // x35, five times the plain claim.
        string screen = Run("click btn_start", "swipe up", "swipe right", "swipe down");
        Assert.Contains("[sound] effect win", Printed);
        Assert.Equal(7, Count(Board(), "$"));
        Assert.Contains("texts: [LEVEL COMPLETED] [CLAIM] [x7] [CLAIM] [x35]", screen);
        Assert.Matches(@"logtype:levellog\|thislevelid:1\|levelstate:win\|usetime:\d+\|movecount:3\|", Printed);
        Assert.Contains("[umeng] FinishLevel 1", Printed);
        // Once the level is won, a further swipe is ignored and the player stays at (8,6).
        Run("swipe up");
        Assert.Equal((8, 6), (Player.Instance.row, Player.Instance.col));
        NoErrors();
    }

    [Fact]
    public void CollectCoinsAndTheAdEveryThirdLevel()
    {
        // Winning level 5 raises the level count to 6, the first level on which the interstitial
        // is shown (see the interstitial rule test).
        Save(level: 5);
        Launch();
        Run("click btn_start");
        Play();
        Assert.Contains("[x12]", Host.Screen());
        // The interstitial waits for the collect click; finishing the level alone does not show
        // it.
        Assert.DoesNotContain("interstitial", Printed);
        string screen = Run("click btn_collect");
        Assert.Contains("buttons: btn_shop btn_next_level\n", screen);
        Assert.Equal("12", UI.Instance.globalPage.coin.text);
        Assert.Equal(12, Saver.GetCoin());
        Assert.Contains("[ads] interstitial shown", Printed);
        Assert.Contains("adtype:insertads|adlocaltion:win|adstate:show|", Printed);
        NoErrors();
    }

    [Fact]
    public void CollectFiveTimesAfterVideo()
    {
        Launch();
        Run("click btn_start");
        Play();
        // The video claim pays five times the 7 coins, 35 in all, once the ad reports click, over
        // and reward.
        string screen = Run("click btn_collect_ad", "wait 1");
        Assert.Contains("buttons: btn_shop btn_next_level\n", screen);
        Assert.Equal("35", UI.Instance.globalPage.coin.text);
        Assert.Equal(35, Saver.GetCoin());
        foreach (string state in new[] { "click", "over", "reward" })
        {
            Assert.Contains("adlocaltion:freefivecoin|adstate:" + state + "|", Printed);
        }
        // No loading state is logged, so the video was ready when clicked.
        Assert.DoesNotContain("adstate:adsloading|", Printed);
        NoErrors();
    }

    [Fact]
    public void NextLevel()
    {
        Launch();
        Run("click btn_start");
        Play();
        string screen = Run("click btn_collect", "click btn_next_level");
        // Level 2 has 7 items and the next number 3. The coin markers of level 1 are gone from the
        // new board, and the player starts at (6,3).
        Assert.Contains("texts: [LEVEL 2] [3] [0/7]", screen);
        Assert.Equal(0, Count(Board(), "$"));
        Assert.Equal('P', Cell(6, 3));
        Assert.Equal(2, Saver.GetLevel());
        Assert.Contains("thislevelid:2|levelstate:enter|", Printed);
        NoErrors();
    }

    [Fact]
    public void PauseAndResume()
    {
        Launch();
        // While paused, timeScale is 0 and swipes are ignored, so the count stays 0/6; the
        // background music drops to 0.4 rather than going silent.
        string screen = Run("click btn_start", "click btn_pause", "swipe up");
        Assert.Contains("btn_sound btn_resume btn_restart", screen);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0.4f, Sound.Instance.BgVolume);
        Assert.Contains("[0/6]", screen);
        // Resuming restores both timeScale and the music volume to 1, and swipes take effect
        // again.
        screen = Run("click btn_resume", "swipe up");
        Assert.DoesNotContain("btn_resume", screen);
        Assert.Equal((1f, 1f), (Time.timeScale, Sound.Instance.BgVolume));
        Assert.Contains("[2/6]", screen);

        // A pause during a slide holds it; after resume the slide ends before a swipe is taken (the
        // pause has handed the moves so far to the level log).
        Run("swipe down");
        // Host.Swipe and Host.Click go to the game directly, so the pause lands while the up slide
        // from (8,4) is still under way.
        Host.Swipe("up");
        Host.Click("btn_pause");
        // With timeScale at 0, this second of frames does not advance the slide.
        EngineLoop.Run(1, Host.FrameTime);
        Host.Click("btn_resume");
        Host.Swipe("up");
        EngineLoop.Run(1, Host.FrameTime);
        // The player ends at (6,4), the end of the first up slide, with the move counter at 0.
        Assert.Equal((6, 4, 0), (Player.Instance.row, Player.Instance.col, Player.Instance.MoveCounter));
        NoErrors();
    }

    [Fact]
    public void Restart()
    {
        Launch();
        // The restart comes from the pause page, so the test also checks below that timeScale
        // returns to 1.
        string screen = Run("click btn_start", "swipe up", "click btn_pause", "click btn_restart");
        Assert.Contains("thislevelid:1|levelstate:retry|", Printed);
        // During the restart all 160 cells (16 × 10) show '#', and the level is not entered a
        // second time until the transition has run.
        Assert.Equal(160, Count(Board(), "#"));
        Assert.Equal(1, Count(Printed, "levelstate:enter"));
        // One second of frames completes the reload: a second enter log appears, the counter is
        // back at 0/6 and the player is back on (8,4).
        screen = Run("wait 1");
        Assert.Equal(2, Count(Printed, "thislevelid:1|levelstate:enter"));
        Assert.Contains("texts: [LEVEL 1] [2] [0/6]", screen);
        Assert.Equal((8, 4, 'P'), (Player.Instance.row, Player.Instance.col, Cell(8, 4)));
        Assert.Equal(1f, Time.timeScale);
        NoErrors();
    }

    [Fact]
    public void SoundOnOff()
    {
        Launch();
        // Turning sound off sets both volumes to 0, saves the state as false and switches the
        // button to the grey sprite with the off icon.
        Run("click btn_start", "click btn_pause", "click btn_sound");
        Transform button = GameScene.Buttons["btn_sound"][0].transform;
        Assert.Equal((0f, 0f, false), (Sound.Instance.EffectVolume, Sound.Instance.BgVolume, Saver.GetSoundState()));
        Assert.Equal("button_grey", button.GetComponent<Image>().sprite.name);
        Assert.Equal("sound_off", button.Find("image").GetComponent<Image>().sprite.name);
        Run("click btn_sound");
        // The click effect of the second press plays at volume 0, so the effect plays before the
        // volume is restored.
        Assert.Contains("[sound] effect click volume 0", Printed);
        Assert.Equal((1f, 1f, true), (Sound.Instance.EffectVolume, Sound.Instance.BgVolume, Saver.GetSoundState()));
        Assert.Equal("button_blue", button.GetComponent<Image>().sprite.name);
        Assert.Equal("sound_on", button.Find("image").GetComponent<Image>().sprite.name);
        NoErrors();
    }

    [Fact]
    public void OpenAndCloseTheShop()
    {
        Launch();
        Run("click btn_start");
        Play();
        string screen = Run("click btn_collect", "click btn_shop");
        // Level 1 pays 7 coins against a price of 100, so 93 more are needed and the buy button is
        // disabled; the optional space in the pattern allows either spacing of the NEED text.
        Assert.Matches(@"\[UNLOCK\] \[100\] \[NEED ?93\]", screen);
        Assert.Contains("btn_buy(off) btn_close btn_ad tab_0 tab_1", screen);
        // Only slot 0, the one owned item, is lit.
        Assert.Equal(new[] { true, false, false }, new[] { Lit(0), Lit(1), Lit(8) });
        screen = Run("click btn_close");
        Assert.DoesNotContain("btn_buy", screen);
        Assert.False(UI.Instance.shopPage.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void BuyItemsUpToTheTenth()
    {
        // With exactly the price of 100 the buy goes through: the button hides and a selection
        // sequence plays the select effect nine times before one item is settled on.
        Save(coins: 100);
        Launch();
        UI.Instance.OpenShop();
        Run("click btn_buy");
        Assert.False(Shop("Mainboard/btn_buy").gameObject.activeSelf);
        Assert.Equal(9, Count(Printed, "[sound] effect select"));
        Run("wait 1");
        // The bought item is one of ids 1 to 8 on the first page, and after it the coins are 0 in
        // both the save and memory.
        int bought = Saver.GetItem().Keys.Single(id => id != 0);
        Assert.InRange(bought, 1, 8);
        Assert.True(Lit(bought));
        Assert.Equal((0, 0), (Saver.GetCoin(), DataManager.Coin));
        Run("click btn_close", "click btn_start");
        string theme = Game.Instance.itemList[bought].Name;
        // The next level draws its items with the bought item's mesh, so a purchase also changes
        // the level theme.
        Assert.Equal(theme, GridManager.Instance.GetGrid(7, 4).item.GetComponent<MeshFilter>().mesh.name);

        // With items 0 to 7 owned, the prices are 1500 for the ninth item and 1700 for the tenth.
        // The first buy therefore fills slot 8, the last gap on the first page, and tab 1 then
        // offers the tenth item at 1700.
        Save(coins: 1500 + 1700, items: 8);
        Launch();
        UI.Instance.OpenShop();
        Run("click btn_buy", "click tab_1", "click btn_buy", "wait 1");
        Assert.Equal(10, Saver.GetItem().Count);
        Assert.Contains(8, Saver.GetItem().Keys);
        // The tenth item comes from id 9 or above, and the two buys spend all 3200 coins.
        Assert.Single(Saver.GetItem().Keys, id => id >= 9);
        Assert.Equal(0, Saver.GetCoin());
        NoErrors();
    }

    [Fact]
    public void ShopTabs()
    {
        Launch();
        UI.Instance.OpenShop();
        // With only item 0 owned, page 0 is the one being filled, so tab 1 shows no buy button and
        // no price, and none of its slots is lit.
        string screen = Run("click tab_1");
        Assert.DoesNotContain("btn_buy", screen);
        Assert.False(Shop("Mainboard/Price").gameObject.activeSelf);
        Assert.DoesNotContain(Enumerable.Range(0, 9), Lit);
        Transform cameras = ItemCamera.Instance.transform.Find("Cameras");
        // The item camera previews the first item of the shown page, index 9 for tab 1 and index 0
        // for tab 0.
        Assert.Equal(Game.Instance.itemList[9].Name, cameras.GetChild(0).Find("Container/item").GetComponent<MeshFilter>().mesh.name);
        screen = Run("click tab_0");
        Assert.Contains("btn_buy(off)", screen);
        Assert.Equal(new[] { true, false }, new[] { Lit(0), Lit(1) });
        Assert.Equal(Game.Instance.itemList[0].Name, cameras.GetChild(0).Find("Container/item").GetComponent<MeshFilter>().mesh.name);
        // Items saved directly are picked up when a tab is shown again, which lights slots 0 and
        // 5.
        Saver.SaveItem(new Dictionary<int, string> { [0] = "apple", [5] = "item5" });
        Run("click tab_1", "click tab_0");
        Assert.Equal(new[] { 0, 5 }, Enumerable.Range(0, 9).Where(Lit));
        NoErrors();
    }

    [Fact]
    public void FreeCoinsAfterVideo()
    {
        Launch();
        UI.Instance.OpenShop();
        int flying = 0;
        // The lambda keeps the highest number of the three flying coin images active in any one
        // frame.
        List<int> coins = CoinSteps("btn_ad", 3, () => flying = Math.Max(flying,
            Enumerable.Range(0, 3).Count(i => Shop("Mainboard/btn_ad/Reward/image/Container/coin" + i).gameObject.activeSelf)));
        // The video reward of 99 arrives in three payouts of 33, with all three flying coins
        // visible at once at some point.
        Assert.Equal(new[] { 0, 33, 66, 99 }, coins);
        Assert.Equal(3, flying);
        Assert.Equal((99, "99"), (Saver.GetCoin(), UI.Instance.globalPage.coin.text));
        Assert.Contains("adlocaltion:freecoin|adstate:reward|", Printed);
        NoErrors();
    }

    [Fact]
    public void RateAndShare()
    {
        // Language.CH switches the whole game to the Chinese texts and adds the rate, share and
        // gift buttons on the win page.
        Launch(Language.CH);
        Run("click btn_start");
        Play();
        string screen = Run("click btn_rate");
        Assert.Contains("[五星好评有礼] [五星好评即可免费领取500金币哦！] [马上评论]", screen);
        // Confirming the rate popup opens the store page and closes the popup.
        screen = Run("click btn_ok");
        Assert.Contains("[device] GotoMarket()", Printed);
        Assert.DoesNotContain("btn_ok", screen);
        Assert.Contains("[每日分享礼包]", Run("click btn_share"));
        // Confirming the share popup calls the device share with the game's Chinese title.
        Run("click btn_ok");
        Assert.Contains("[device] Share(小鸡切水果)", Printed);
        NoErrors();
    }

    [Fact]
    public void NewbieGift()
    {
        Launch(Language.CH);
        Run("click btn_start");
        Play();
        string screen = Run("click btn_gift");
        // The gift time is stored in PlayerPrefs as a seconds value on the same clock as
        // Timer.GameTime.
        long giftTime = long.Parse(PlayerPrefs.GetString("GiftCanGetTime"));
        long left = giftTime - Timer.Instance.GameTime;
        Assert.Matches(@"\[\d\d:\d\d:\d\d\]", screen);
        // The countdown may have ticked once before the screen was read, so either left or left +
        // 1 seconds is accepted, formatted as HH:MM:SS.
        Assert.True(screen.Contains(Saver.TimeCycle(left)) || screen.Contains(Saver.TimeCycle(left + 1)));
        Assert.Contains("btn_ok(off)", screen);
        // Moving the game clock to the gift time ends the countdown; one second of frames then
        // enables the ok button.
        Timer.Instance.GameTime = giftTime;
        screen = Run("wait 1");
        Assert.Contains("btn_ok ", screen);
        Run("click btn_ok");
        Assert.Equal((500, 500, "500"), (DataManager.Coin, Saver.GetCoin(), UI.Instance.globalPage.coin.text));
        // Closing the share popup without confirming it makes no share call. After the gift has
        // been claimed, the gift popup still opens with its title.
        screen = Run("click btn_share", "click btn_close_popup", "click btn_gift", "click btn_ok");
        Assert.DoesNotContain("[device] Share(", Printed);
        Assert.Contains("[新手礼包]", screen);
        NoErrors();
    }

    [Fact]
    public void ChineseTexts()
    {
        Launch(Language.CH);
        Localization texts = Localization.Instance;
        // The Chinese start page has no privacy policy button.
        Assert.DoesNotContain("btn_policy", Host.Screen());
        Assert.Same(texts.logoCH, texts.logo.sprite);
        // guonei is a scene object that the Chinese setup activates.
        Assert.True(texts.guonei.activeSelf);
        Assert.Equal(("完成关卡", "设置", "花园", "解锁"), (texts.levelComplete.text, texts.setting.text, texts.garden.text, texts.unlock.text));
        // The Chinese labels switch to the CH font as well as to Chinese text.
        Assert.All(new TMP_Text[] { texts.levelComplete, texts.claim, texts.level }, t => Assert.Same(texts.CH, t.font));
        Assert.Contains("[关卡 1]", Run("click btn_start"));
        // The same three swipes that clear level 1 in English clear it here, and the win page
        // shows the extra rate, share and gift buttons.
        Assert.Contains("[获取] [x7] [获取] [x35]", Run("swipe up", "swipe right", "swipe down"));
        Assert.Contains("btn_rate btn_share btn_gift", Host.Screen());
        NoErrors();
    }

    [Fact]
    public void AnalyticsReachTheDevice()
    {
        Launch();
        Run("click btn_start");
        Play();
        Run("click btn_collect", "click btn_shop");
        // Every log line written through UpdataALY in a launch, level win, collect and shop visit
        // is checked at once.
        var logs = Printed.Split('\n').Where(l => l.Contains("UpdataALY")).ToList();
        // Each line is a logtype followed by key:value| pairs, always ending with regtime and
        // maxlevelid; maxlevelid stays 1 throughout this flow.
        Assert.All(logs, l => Assert.Matches(@"^\[device\] UpdataALY\(logtype:(\w+)\|(\w+:[^|]*\|)*regtime:\d+\|maxlevelid:1\|\)$", l));
        var types = logs.Select(l => Regex.Match(l, @"logtype:(\w+)").Groups[1].Value).Distinct().OrderBy(t => t);
        // This flow produces all four log kinds: ad, level, props and user data.
        Assert.Equal(new[] { "adlog", "levellog", "propslog", "userdatalog" }, types);
        Assert.NotEqual("0", Game.Instance.GetRegtime());
        // The registration time is set, not left at "0", and the last line carries the same value.
        Assert.Contains("|regtime:" + Game.Instance.GetRegtime() + "|", logs[^1]);
        NoErrors();
    }

    [Fact]
    public void SavedProgress()
    {
        Launch();
        Run("click btn_start");
        Play();
        Run("click btn_collect", "click btn_next_level", "click btn_pause", "click btn_sound");
        // 250 coins are set by hand so that the unlock below leaves a known balance of 150.
        Saver.SaveCoin(DataManager.Coin = 250);
        UI.Instance.shopPage.UnlockByOrder();
        // Copying the save files into a new folder and launching from it stands for a fresh app
        // start that reads the same save.
        string again = Path.Combine(Folder, "again");
        Directory.CreateDirectory(again);
        foreach (string file in Directory.GetFiles(Folder))
        {
            File.Copy(file, Path.Combine(again, Path.GetFileName(file)));
        }
        Launch(folder: again);
        string screen = Run("click btn_start");
        // The level won before the restart, the coin balance, items 0 and 1 from the unlock, and
        // the sound-off state all come back from the copied files.
        Assert.Contains("[LEVEL 2]", screen);
        Assert.Equal("150", UI.Instance.globalPage.coin.text);
        Assert.Equal(new[] { 0, 1 }, Saver.GetItem().Keys.OrderBy(k => k));
        Assert.Equal((0f, 0f), (Sound.Instance.EffectVolume, Sound.Instance.BgVolume));
        Assert.Equal("sound_off", GameScene.Buttons["btn_sound"][0].transform.Find("image").GetComponent<Image>().sprite.name);
        NoErrors();
    }

    [Fact]
    public void Screenshot()
    {
        Launch();
        string current = Environment.CurrentDirectory;
        // Screenshots are written to the current directory, so it points to the test folder only
        // for these key presses and is restored in finally.
        Environment.CurrentDirectory = Folder;
        try
        {
            Run("key space", "key space");
        }
        finally
        {
            Environment.CurrentDirectory = current;
        }
        // Each space press writes the next numbered file, 1.png and then 2.png.
        Assert.True(File.Exists(Path.Combine(Folder, "1.png")));
        Assert.True(File.Exists(Path.Combine(Folder, "2.png")));
        Assert.Contains("[screen] screenshot written to 2.png", Printed);
    }

    [Fact]
    public void BackgroundAndBack()
    {
        Launch();
        // Going to the background logs the exitgame event.
        Run("background");
        Assert.Contains("userdatatapy:exitgame|", Printed);
        // Zeroing the clock shows that returning to the foreground reloads the time, and the
        // return logs a second opengame.
        Timer.Instance.GameTime = 0;
        Run("foreground");
        Assert.Equal(2, Count(Printed, "userdatatapy:opengame|"));
        Assert.InRange(Timer.Instance.GameTime, Saver.GetNowTime() - 5, Saver.GetNowTime() + 5);
        NoErrors();
    }

    [Fact]
    public void PrivacyPolicy()
    {
        Launch();
        // Only the device call to open the policy page is checked.
        Run("click btn_policy");
        Assert.Contains("[device] OpenURL https://privacy.example/policy", Printed);
    }

    [Fact]
    public void GameOver()
    {
        Launch();
        Run("click btn_start");
        Game.Instance.GameOver();
        // One second after GameOver the fade mask is fully opaque.
        EngineLoop.Run(1);
        Assert.Equal(1f, UI.Instance.mask.color.a);
        // A destroyed Unity object converts to false, so this checks that the player has been
        // destroyed.
        Assert.False(Player.Instance);
        NoErrors();
    }

    [Fact]
    public void RetryLevel()
    {
        Launch();
        Run("click btn_start", "swipe up");
        // ResetLevel runs the same restart as the pause page's button but skips the pause.
        LevelManager.Instance.ResetLevel();
        EngineLoop.Run(0.9f);
        // At 0.9 seconds the old level is still shown at 2/6 and has not been re-entered.
        Assert.Contains("[2/6]", Host.Screen());
        Assert.Equal(1, Count(Printed, "levelstate:enter"));
        // By 2.9 seconds in all, the level has been entered again from its start cell with an
        // empty count.
        EngineLoop.Run(2);
        Assert.Contains("[LEVEL 1] [2] [0/6]", Host.Screen());
        Assert.Equal(2, Count(Printed, "thislevelid:1|levelstate:enter"));
        Assert.Equal((8, 4), (Player.Instance.row, Player.Instance.col));
        NoErrors();
    }

    [Fact]
    public void UnlockInOrder()
    {
        // The first unlock costs 100 and the second 300, so 400 coins buy exactly items 1 and 2;
        // the second unlock logs usenumber:300.
        Save(coins: 400);
        Launch();
        UI.Instance.shopPage.UnlockByOrder();
        UI.Instance.shopPage.UnlockByOrder();
        Assert.Equal(new[] { 0, 1, 2 }, Saver.GetItem().Keys.OrderBy(k => k));
        Assert.Equal((0, 0, "0"), (Saver.GetCoin(), DataManager.Coin, UI.Instance.globalPage.coin.text));
        Assert.Contains("propstype:useprops|propscategory:coin|usenumber:300|", Printed);
        // The last unlocked item's name becomes the forced item for the next level.
        Assert.Equal(Game.Instance.itemList[2].Name, DataManager.forceItem);
        // With item 1 missing and 300 coins, the next unlock fills the lowest missing id at the
        // price for two owned items, 300, which leaves 0 coins.
        Saver.SaveItem(new Dictionary<int, string> { [0] = "apple", [2] = "item2" });
        Saver.SaveCoin(DataManager.Coin = 300);
        UI.Instance.shopPage.UnlockByOrder();
        Assert.Equal(new[] { 0, 1, 2 }, Saver.GetItem().Keys.OrderBy(k => k));
        Assert.Equal(0, Saver.GetCoin());
        NoErrors();
    }

    [Fact]
    public void ComponentsTheSceneDoesNotPlace()
    {
        Launch();
        var actor = new GameObject("actor");
        var render = new GameObject("render").AddComponent<SpriteRenderer>();
        var hud = new GameObject("HuD").AddComponent<HUD>();
        render.transform.SetParent(actor.transform);
        hud.transform.SetParent(actor.transform);
        // Actor takes its render and hud from its child objects when the component is added.
        Assert.Equal((render, hud), (actor.AddComponent<Actor>().render, actor.GetComponent<Actor>().hud));
        hud.health = new GameObject("health").AddComponent<Text>();
        hud.fill = new GameObject("fill").AddComponent<Image>();
        // 3 of 4 health shows "3" and a fill of 3 / 4 = 0.75.
        hud.UpdateHealth(3, 4);
        Assert.Equal(("3", 0.75f), (hud.health.text, hud.fill.fillAmount));
        hud.FloatingNumber(7);
        Assert.Equal("7", hud.transform.GetChild(0).GetComponent<Text>().text);
        // The floating number is a child of the HUD that is removed within 0.6 seconds.
        EngineLoop.Run(0.6f);
        Assert.Equal(0, hud.transform.childCount);

        var trigger = new GameObject("checker");
        trigger.AddComponent<Collider2D>().isTrigger = true;
        var checker = trigger.AddComponent<ColliderChecker>();
        int views = 0, attacks = 0;
        checker.OnViewEvent.AddListener(() => views++);
        checker.OnAttackEvent.AddListener(() => attacks++);
        var other = new GameObject("other");
        other.AddComponent<Collider2D>();
        EngineLoop.Run(0.1f);
        other.tag = "Player";
        EngineLoop.Run(0.1f);
        checker.checkerType = CheckerType.AttackChecker;
        EngineLoop.Run(0.2f);
        // The two counts fix how often each event fired over the three phases: an untagged
        // collider, a collider tagged Player, and the checker switched to the attack type.
        Assert.Equal((3, 6), (views, attacks));

        var spin = new GameObject("spin").AddComponent<SelfRotation>();
        (spin.rotate, spin.speed) = (new Vector3(0, 1, 0), 90);
        var panel = new GameObject("panel");
        panel.SetActive(false);
        panel.transform.localScale = Vector3.zero;
        // ShowTurnPannel grows the panel to full scale by 0.4 seconds, then shrinks it back to 0
        // by 1.0 seconds while leaving it active.
        new GameObject("page").AddComponent<UIBase>().ShowTurnPannel(panel.transform, 0.5f);
        EngineLoop.Run(0.4f);
        Assert.Equal(1f, panel.transform.localScale.x);
        EngineLoop.Run(0.6f);
        Assert.Equal((true, 0f), (panel.activeSelf, panel.transform.localScale.x));
        // The spinner has run for 0.4 + 0.6 = 1.0 seconds at 90 degrees per second, so it has
        // turned 90 degrees about y.
        Assert.Equal(90f, spin.transform.localEulerAngles.y, 3);

        // The item camera shows the mesh of item 3, named "3".
        ItemCamera.Instance.UpdateItem(3);
        Assert.Equal("3", ItemCamera.Instance.item.GetComponent<MeshFilter>().mesh.name);
        new GameObject("utilities").AddComponent<Utilities>().DrawLineBetweenTwoPoints(Vector2.zero, Vector2.one);
        Assert.Contains("[debug] line (0.00, 0.00, 0.00) to (1.00, 1.00, 0.00) for 0.2 s", Printed);
        var analytics = new GameObject("analytics").AddComponent<Analytics>();
        analytics.UpdateLevel(5);
        Assert.Equal((5, "Level_5"), (analytics.level, analytics.level_name));

        Transform start = GameScene.Buttons["btn_start"][0].transform, policy = GameScene.Buttons["btn_policy"][0].transform;
        var scales = new List<float>();
        // Over 60 frames the start button pulses between scales of 1 and 1.1, while the policy
        // button stays at 1.
        for (int frame = 0; frame < 60; frame++)
        {
            EngineLoop.Frame(Host.FrameTime);
            scales.Add(start.localScale.x);
        }
        Assert.InRange(scales.Max(), 1.09f, 1.1f);
        Assert.InRange(scales.Min(), 1f, 1.01f);
        Assert.Equal(1f, policy.localScale.x);
        NoErrors();
    }
}
