/*
 * Build first empties the static Buttons and Texts records and registers the prefab templates in
 * Resources. It then creates the camera and manager objects, the canvas pages and their children,
 * the item preview cameras, the page components, Localization, and the level and player objects,
 * and it wires the click listeners last. The helpers Child, Ui, Page, Text and Button each create
 * a named object under a parent. Text and Button also record what they make, and Host reads those
 * records to print the screen and to press buttons by name. The listeners must come last because
 * they bind to page components that are only added near the end.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as the Unity scene holds it: the objects and children that the
/// scripts look up, their inspector fields, the buttons wired to their handlers and the prefabs.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Every button by name, and every text the screen may show, in the order they were made.
    /// </summary>
    public static Dictionary<string, List<Button>> Buttons = new Dictionary<string, List<Button>>();
    /// <summary>
    /// Holds every TextMeshProUGUI made through Text, button captions included, in creation order.
    /// Host.Screen prints the ones that are active and non-empty, in this order.
    /// </summary>
    public static List<TMP_Text> Texts = new List<TMP_Text>();

    public static void Build(Language language)
    {
        // Without clearing, a second Build would keep the previous scene's entries, and Host.Click
        // could still find old buttons by name.
        Buttons.Clear();
        Texts.Clear();
        RegisterPrefabs();

        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        // Unity's Camera.main finds the camera by this tag.
        camera.tag = "MainCamera";
        camera.fieldOfView = 56;
        new GameObject("VFXManager").AddComponent<VFXManager>();
        new GameObject("Timer").AddComponent<Timer>();
        new GameObject("Sound").AddComponent<Sound>();
        new GameObject("SwipeManager").AddComponent<SwipeManager>();

        // UI canvas
        var canvas = Ui("Canvas", null);
        canvas.AddComponent<Canvas>();
        // Host.Swipe starts its drags at (540, 960), which is the middle of this 1080 by 1920
        // size.
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        var ui = canvas.AddComponent<UI>();

        var start = Page("StartPage", canvas);
        Ui("bg", start).AddComponent<Image>();
        var logo = Ui("logo", start).AddComponent<Image>();
        var btnStart = Button("btn_start", start, "PLAY");
        var btnPolicy = Button("btn_policy", start, "PRIVACY POLICY");

        var inGame = Page("InGamePage", canvas);
        var levelRow = Ui("Level", inGame);
        levelRow.AddComponent<HorizontalLayoutGroup>();
        // Text returns a TextMeshProUGUI, so casting currentLevelText back for Localization
        // further down always succeeds.
        ui.currentLevelText = Text("currentLevel", levelRow, "");
        ui.nextLevelText = Text("nextLevel", inGame, "");
        ui.progressBar = Ui("progressBar", inGame).AddComponent<Image>();
        ui.progressText = Text("progress", inGame, "");
        var btnPause = Button("btn_pause", inGame, "II");
        var pause = Page("PanelPause", inGame);
        // The panel is hidden at start, so its buttons are not active in the hierarchy and
        // Host.Click skips them until it is shown.
        pause.SetActive(false);
        var pauseBoard = Ui("Mainboard", pause);
        var setting = Text("title", pauseBoard, "SETTING");
        var btnSound = Button("btn_sound", pauseBoard, "SOUND");
        Ui("image", btnSound.gameObject).AddComponent<Image>();
        var btnResume = Button("btn_resume", pauseBoard, "RESUME");
        var btnRestart = Button("btn_restart", pauseBoard, "RESTART");

        var win = Page("WinPage", canvas);
        var banner = Ui("banner", win);
        var levelComplete = Text("text", banner, "LEVEL COMPLETED");
        // An empty caption makes Button add no text child. The caption is therefore added by hand
        // as "label" and kept for Localization, with a separate Container/text beside it.
        var btnCollect = Button("btn_collect", win, "");
        var claim = Text("label", btnCollect.gameObject, "CLAIM");
        Text("text", Ui("Container", btnCollect.gameObject), "");
        var btnCollectAd = Button("btn_collect_ad", win, "");
        var claimBonus = Text("label", btnCollectAd.gameObject, "CLAIM");
        Text("text", Ui("Container", btnCollectAd.gameObject), "");
        var btnShop = Button("btn_shop", win, "SHOP");
        Ui("pip", btnShop.gameObject).SetActive(false);
        var btnNext = Button("btn_next_level", win, "NEXT LEVEL");
        var guonei = Ui("Guonei", win);
        var btnRate = Button("btn_rate", guonei, "好评");
        var btnShare = Button("btn_share", guonei, "分享");
        var btnGift = Button("btn_gift", guonei, "礼包");
        var popup = Ui("Popup", guonei);
        popup.SetActive(false);
        var popupBoard = Ui("Mainboard", popup);
        Text("title", popupBoard, "");
        Text("text", popupBoard, "");
        Text("countdown", popupBoard, "");
        // A null caption, like an empty one, adds no text child, so the text child is added here
        // instead.
        Text("text", Button("btn_ok", popupBoard, null).gameObject, "");
        var btnClosePopup = Button("btn_close_popup", popupBoard, "X");

        var global = Ui("GlobalPage", canvas);
        ui.globalPage = global.AddComponent<GlobalPage>();
        ui.globalPage.coin = Text("coin", global, "");
        Ui("image", Ui("Coin", global));
        ui.mask = Ui("mask", canvas).AddComponent<Image>();
        // Alpha 0 keeps the mask fully transparent at start.
        ui.mask.color = new Color(0, 0, 0, 0);

        var shop = Page("ShopPage", canvas);
        shop.SetActive(false);
        var shopBoard = Ui("Mainboard", shop);
        var garden = Text("title", shopBoard, "GARDEN");
        var container = Ui("Container", shopBoard);
        // There are nine slots, the same count as the item preview cameras made further down. Each
        // slot starts with only its question child shown.
        for (int i = 0; i < 9; i++)
        {
            var slot = Ui("slot" + i, container);
            Ui("item", slot).SetActive(false);
            Ui("question", slot);
            Ui("select", slot).SetActive(false);
        }
        Ui("slot_flash", shopBoard).SetActive(false);
        var price = Ui("Price", shopBoard);
        var unlock = Text("label", price, "UNLOCK");
        Text("text", price, "");
        var btnBuy = Button("btn_buy", shopBoard, "UPGRADE");
        var btnClose = Button("btn_close", shopBoard, "X");
        var btnAd = Button("btn_ad", shopBoard, "FREE");
        // The Reward/image/Container chain holds three coin children, all hidden at start.
        var rewardCoins = Ui("Container", Ui("image", Ui("Reward", btnAd.gameObject)));
        for (int i = 0; i < 3; i++)
        {
            Ui("coin" + i, rewardCoins).SetActive(false);
        }
        var tabs = Ui("Tabs", shop);
        var tab0 = Button("tab_0", tabs, "1");
        var tab1 = Button("tab_1", tabs, "2");

        var itemCamera = new GameObject("ItemCamera").AddComponent<ItemCamera>();
        var cameras = new GameObject("Cameras");
        cameras.transform.SetParent(itemCamera.transform);
        for (int i = 0; i < 9; i++)
        {
            var c = new GameObject("Camera" + i);
            c.transform.SetParent(cameras.transform);
            Child("item", Child("Container", c)).AddComponent<MeshFilter>();
        }
        // The nine preview cameras start inactive under ItemCamera. The item assigned next is a
        // separate MeshFilter directly under ItemCamera, not one of theirs.
        cameras.SetActive(false);
        itemCamera.item = Child("item", itemCamera.gameObject).AddComponent<MeshFilter>().transform;

        ui.startPage = start.AddComponent<StartPage>();
        ui.inGamePage = inGame.AddComponent<InGamePage>();
        ui.winPage = win.AddComponent<WinPage>();
        ui.shopPage = shop.AddComponent<ShopPage>();

        var localization = new GameObject("Localization").AddComponent<Localization>();
        localization.language = language;
        localization.CH = Resources.Load<TMP_FontAsset>("Fonts/CH");
        localization.logoCH = Resources.Load<Sprite>("UI/logo_ch");
        localization.levelComplete = levelComplete;
        localization.setting = setting;
        localization.garden = garden;
        localization.claim = claim;
        localization.claimBonus = claimBonus;
        localization.unlock = unlock;
        localization.level = (TextMeshProUGUI)ui.currentLevelText;
        localization.logo = logo;
        localization.policy = btnPolicy.gameObject;
        localization.guonei = guonei;

        var levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
        Child("GridManager", levelManager.gameObject).AddComponent<GridManager>();
        var player = new GameObject("Player");
        player.tag = "Player";
        // Host.Screen draws the player as P only while this mesh child is active.
        Child("mesh", player).AddComponent<Animator>();
        levelManager.player = player.AddComponent<Player>();

        var game = new GameObject("Game").AddComponent<Game>();
        // Game and LevelManager hold the same Player component.
        game.player = levelManager.player;

        // The inspector's OnClick lists.
        btnStart.onClick.AddListener(ui.StartGame);
        // Each method group reads its page field at this point, so these lines must follow the
        // AddComponent calls for the pages. On a null page, creating the delegate would throw.
        btnPolicy.onClick.AddListener(ui.startPage.OpenPolicyPage);
        btnPause.onClick.AddListener(ui.inGamePage.PauseGame);
        btnResume.onClick.AddListener(ui.inGamePage.ResumeGame);
        btnRestart.onClick.AddListener(ui.inGamePage.Restart);
        // The lambda passes the sound button's own transform to OnSound.
        btnSound.onClick.AddListener(() => ui.inGamePage.OnSound(btnSound.transform));
        btnCollect.onClick.AddListener(ui.winPage.OnCollect);
        btnCollectAd.onClick.AddListener(ui.winPage.OnCollectAD);
        btnShop.onClick.AddListener(ui.OpenShop);
        btnNext.onClick.AddListener(ui.winPage.NextLevel);
        btnRate.onClick.AddListener(ui.winPage.OnRate);
        btnShare.onClick.AddListener(ui.winPage.OnShare);
        btnGift.onClick.AddListener(ui.winPage.OnGift);
        btnClosePopup.onClick.AddListener(ui.winPage.OnClosePopup);
        btnBuy.onClick.AddListener(ui.shopPage.UnlockRandom);
        btnClose.onClick.AddListener(ui.CloseShop);
        btnAd.onClick.AddListener(ui.shopPage.OnVideoAD);
        // Both tabs share one handler and are told apart by the index each lambda passes.
        tab0.onClick.AddListener(() => ui.shopPage.OnTab(0));
        tab1.onClick.AddListener(() => ui.shopPage.OnTab(1));
    }

    static void RegisterPrefabs()
    {
        // This is the grid template, with mesh, Item/item and block children. The loop below adds
        // coin, deco and border.
        var grid = new GameObject("Grid");
        grid.AddComponent<Grid>();
        Child("mesh", grid).AddComponent<MeshRenderer>();
        Child("item", Child("Item", grid)).AddComponent<MeshFilter>();
        Child("block", grid).AddComponent<MeshRenderer>();
        foreach (string name in new[] { "mesh", "block", "coin", "deco", "border" })
        {
            // The mesh and block children already exist and are reused, while coin, deco and
            // border are created here. All five then start inactive.
            var child = grid.transform.Find(name) ? grid.transform.Find(name).gameObject : Child(name, grid);
            child.SetActive(false);
        }
        // Grid and FloatingNum are keyed under Consts.Path_Prefab, while hud_damage uses the
        // literal path UI/hud_damage.
        Resources.RegisterPrefab(Consts.Path_Prefab + "Grid", grid);

        var floating = new GameObject("FloatingNum", typeof(RectTransform));
        floating.AddComponent<TextMeshProUGUI>();
        Resources.RegisterPrefab(Consts.Path_Prefab + "FloatingNum", floating);

        var damage = new GameObject("hud_damage", typeof(RectTransform));
        // hud_damage carries a legacy UI Text rather than a TextMeshPro one.
        damage.AddComponent<Text>();
        Resources.RegisterPrefab("UI/hud_damage", damage);
    }

    /// <summary>
    /// Creates a plain Transform child. Passing false for worldPositionStays keeps the child's
    /// local position, rotation and scale at their defaults under the parent.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Works like Child but with a RectTransform for UI layout. A null parent leaves the object at
    /// the scene root, which is where the Canvas sits.
    /// </summary>
    static GameObject Ui(string name, GameObject parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    /// <summary>
    /// The CanvasGroup lets a page's whole subtree be faded or blocked as one.
    /// </summary>
    static GameObject Page(string name, GameObject parent)
    {
        var go = Ui(name, parent);
        go.AddComponent<CanvasGroup>();
        return go;
    }

    /// <summary>
    /// Every text is recorded in Texts so that Host.Screen can print it.
    /// </summary>
    static TextMeshProUGUI Text(string name, GameObject parent, string text)
    {
        var t = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        Texts.Add(t);
        return t;
    }

    /// <summary>
    /// Each button gets an Image, a ButtonAnimation and a Button, plus a "text" child only when the
    /// caption is neither null nor empty.
    /// </summary>
    static Button Button(string name, GameObject parent, string label)
    {
        var go = Ui(name, parent);
        go.AddComponent<Image>();
        go.AddComponent<ButtonAnimation>();
        var button = go.AddComponent<Button>();
        if (label != null && label != "")
        {
            Text("text", go, label);
        }
        // Names map to lists, so a name used twice keeps both buttons in creation order, and
        // Host.Click presses the first one active in the hierarchy. Every name used in Build is
        // distinct, so each list holds one button.
        if (!Buttons.ContainsKey(name))
        {
            Buttons[name] = new List<Button>();
        }
        Buttons[name].Add(button);
        return button;
    }
}
