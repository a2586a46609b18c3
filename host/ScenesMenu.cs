// Build index 1, the menu: the managers, the cameras, the event system and every window of the menu.
using Lean;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DarkTonic.MasterAudio;
using PrivevioWrapper;

static partial class Scenes
{
    /// <summary>
    /// The order of the steps matters: every window is built before the manager that takes it as a
    /// field, and the loading window is built before the loop that hooks it. Hooks added with
    /// B.OnShow need the window object to exist, so the music and level-window hooks come at the
    /// end.
    /// </summary>
    static void BuildMenu()
    {
        // Cameras: the main camera sees the table; the menu camera shows the blade preview and is off during a round.
        GameObject mainCamera = B.Go("Main Camera", null, new Vector3(0, 0, -10));
        mainCamera.tag = "MainCamera";
        var cam = B.Add<Camera>(mainCamera);
        cam.orthographic = true;
        // An orthographic size is half the visible height, so a size of 10 shows 20 units
        // vertically, the same as the visibleHeight of 20 given to CameraFrustrum.
        cam.orthographicSize = 10;
        B.Add<CameraFrustrum>(mainCamera, "visibleWidth", 16f, "visibleHeight", 20f);
        // It sits at y 30, the same height as the BladesManager object built further down, so it
        // frames the blade preview far above the table, which lies below y 0.
        GameObject menuCameraGo = B.Go("MenuCamera", null, new Vector3(0, 30, -10));
        var menuCamera = B.Add<Camera>(menuCameraGo);
        menuCamera.orthographic = true;
        B.Add<SetOrtoSize>(menuCameraGo);

        // Buttons on the canvas only receive clicks when the scene has an EventSystem with an
        // input module.
        GameObject events = B.Go("EventSystem");
        B.Add<EventSystem>(events);
        B.Add<StandaloneInputModule>(events);

        GameObject canvasGo = B.Ui("MenuCanvas", null);
        // The canvas is tied to the main camera. The GraphicRaycaster kept here is passed on to
        // the knife shop, whose touch scrolling uses it.
        var canvas = B.Add<Canvas>(canvasGo);
        canvas.worldCamera = cam;
        var raycaster = B.Add<GraphicRaycaster>(canvasGo);
        Transform ui = canvasGo.transform;

        GameObject managers = B.Go("Managers");
        Transform m = managers.transform;
        // Every manager is parented under one Managers object. That transform is also handed to
        // SettingsWindow, so the Settings component lands there as well.
        B.Add<Saver>(B.Go("Saver", m));

        // ---- windows ----
        Window loader = B.Window(ui, "Loader", "closeOnBack", false);
        B.Label(loader.transform, "Text", "Please wait...");

        Window loading = B.Window(ui, "Loading", "closeOnBack", false);
        B.Label(loading.transform, "Text", "@UI/loading");
        // The tip label starts empty. Because RandomizeTip is hooked to the window's show, each
        // time the loading window opens it picks one of the five tip ids.
        var tip = B.Add<RandomTip>(loading.gameObject, "tipLabel", B.Label(loading.transform, "Tip", ""),
            "tipsIds", new[] { "tip1", "tip2", "tip3", "tip4", "tip5" });
        B.OnShow(loading, tip.RandomizeTip);

        Window nextStage = B.Window(ui, "NextStage", "closeOnBack", false);
        B.Label(nextStage.transform, "Text", "Next stage");

        Window closeApp = B.Window(ui, "CloseApp");
        B.Label(closeApp.transform, "Text", "@UI/exit");

        Window leaderboard = B.Window(ui, "Leaderboard");
        B.Label(leaderboard.transform, "Text", "@UI/leaderboard");
        B.Button(leaderboard.transform, "Close", "@UI/back", () => leaderboard.Close(false));

        // The coins counter shown in the menu (and after a round), with the target the coin particles fly to.
        Window money = B.Window(ui, "Money", "closeOnBack", false);
        // This is the only menu window switched on at build time, so the counter is visible before
        // anything calls Show. Its icon transform becomes the target of the MoneyManager's
        // particles, and the Coins label is passed to MoneyManager twice.
        money.gameObject.SetActive(true);
        Image coinIcon = B.Image(money.transform, "CoinIcon", Content.Coin.GetComponent<SpriteRenderer>().sprite);
        TextMeshProUGUI coins = B.Label(money.transform, "Coins", "0");

        // The button for watching a video is added to this window later, once the video controller
        // exists.
        Window buyMoney = B.Window(ui, "NotEnoughCoins");
        B.Label(buyMoney.transform, "Text", "@UI/not_enough_money");
        B.Button(buyMoney.transform, "Ok", "@UI/back", () => buyMoney.Close(false));

        Window rate = B.Window(ui, "RateUs");
        B.Add<RateWindowController>(rate.gameObject);
        var rateUi = B.Add<RateUI>(rate.gameObject);
        B.Label(rate.transform, "Text", "@UI/rate_question");
        // Each rate button runs its RateUI handler and then closes the window. The main menu's
        // RateButton reopens the window through WindowManager.ShowRateWindow, which receives it as
        // rateWindow.
        B.Button(rate.transform, "RateNow", "@UI/rate", rateUi.OnRate, () => rate.Close(false));
        B.Button(rate.transform, "NotNow", "Not now", rateUi.OnDecline, () => rate.Close(false));

        SkillsPopup skillsPopup = B.Window<SkillsPopup>(ui, "SkillsPopup");
        // SkillsPopup's skillName field is set to a new empty label. The Ok button closes the
        // popup through TimedClose rather than Close.
        B.Set(skillsPopup, "skillName", B.Label(skillsPopup.transform, "SkillName", ""));
        B.Button(skillsPopup.transform, "Ok", "OK", skillsPopup.TimedClose);

        // The quest popup: the listener stays active, the window inside it opens on an unlocked quest.
        GameObject questPopup = B.Ui("QuestPopup", ui);
        Window questWindow = B.Window(questPopup.transform, "QuestAchieved");
        B.Label(questWindow.transform, "Header", "@UI/quest_completed");
        var questTitle = B.Label(questWindow.transform, "Title", "");
        var questImage = B.Image(questWindow.transform, "Miniature");
        var questParticles = B.Add<UIParticleSystem>(B.Ui("Confetti", questWindow.transform));
        B.Button(questWindow.transform, "Ok", "OK", () => questWindow.Close(false));
        // The QuestAchievedWindow component sits on the outer object, not on the inner window, and
        // receives the window, the title label, the miniature image and the confetti particles.
        B.Add<QuestAchievedWindow>(questPopup, "title", questTitle, "miniature", questImage, "questWindow", questWindow,
            "uiParticleSystem", questParticles);

        SelectModeWindow mainMenu = MainMenuWindow(ui);
        // The shop needs the canvas raycaster for its touch scrolling. The settings window needs
        // the Managers transform so it can parent its Settings component there.
        Window knives = KnivesWindow(ui, raycaster);
        Window quests = QuestsWindow(ui);
        Window settingsWindow = SettingsWindow(ui, m);

        // Main menu buttons.
        Transform mt = mainMenu.transform;
        B.Button(mt, "Knives", "@UI/blades", knives.Show);
        B.Button(mt, "Quests", "@UI/quests", quests.Show);
        B.Button(mt, "Settings", "@UI/settings", settingsWindow.Show);
        // B.Button is called here without an action; the LeaderboardsButton added to the button's
        // object is then wired to the Button's onClick by hand.
        var leaderboardButton = B.Add<LeaderboardsButton>(B.Button(mt, "LeaderboardButton", "@UI/leaderboard").gameObject,
            "SteamLeaderboardWindow", leaderboard);
        leaderboardButton.GetComponent<Button>().onClick.AddListener(leaderboardButton.OnClick);

        // ---- managers ----
        var windowManager = B.Add<WindowManager>(B.Go("WindowManager", m), "closeWindow", closeApp, "loader", loader, "rateWindow", rate);
        B.Button(closeApp.transform, "Yes", "@UI/yes", windowManager.ExitApp);
        B.Button(closeApp.transform, "No", "@UI/no", () => closeApp.Close(false));
        B.Button(mt, "RateButton", "@UI/rate", windowManager.ShowRateWindow);
        // Four windows are keyed by window type: the main menu and three level windows. The level
        // windows all come from LevelsWindow and differ only in object name and title. The whole
        // dictionary is written into WindowManager's windows field.
        var windows = new WindowManager.WindowsDictionary();
        windows[WindowManager.WindowType.MAIN_MENU] = mainMenu;
        windows[WindowManager.WindowType.LEVEL_SELECTION_NORMAL] = LevelsWindow(ui, "LevelsNormal", "Choose your products");
        windows[WindowManager.WindowType.LEVEL_SELECTION_ENDLESS] = LevelsWindow(ui, "LevelsEndless", "Endless: misses cost health");
        windows[WindowManager.WindowType.LEVEL_SELECTION_TARGET_PRACTICE] = LevelsWindow(ui, "LevelsTargets", "Hit the targets with the pieces");
        windows[WindowManager.WindowType.LEVEL_SELECTION_BELT] = LevelsWindow(ui, "LevelsBelt", "Cut on the conveyor");
        B.Set(windowManager, "windows", windows);

        // SceneLoader is given the loading popup and the next-stage window.
        B.Add<SceneLoader>(B.Go("SceneLoader", m), "loadingPopup", loading, "nextStageWindow", nextStage);
        // The level windows close while a level loads.
        foreach (Window levels in windows.Values)
            if (levels != mainMenu)
                B.OnShow(loading, () => levels.Close(false));

        B.Add<GameManager>(B.Go("GameManager", m), "MenuCamera", menuCamera, "tutorialActive", true);
        B.Add<LevelManager>(B.Go("LevelManager", m), "gameModes", Content.Modes);

        GameObject bladesGo = B.Go("BladesManager", m, new Vector3(0, 30, 0));
        // defaultBlade is Content.Blades[0], so Content.Blades must not be empty. Both particle
        // objects are parented to the blades object and so sit at y 30.
        B.Add<BladesManager>(bladesGo,
            "difficulty", B.Curve(0, 0.04f, 0.5f, 0.1f, 1, 0.25f), "bonusHealPercentage", B.Curve(0, 2, 1, 1, 3, 0.5f),
            "difficultyMultiplier", 150, "cutHealFactor", 2, "spawnHealFactor", 10, "missRemoveHealth", 40,
            "healParticles", B.Particles(bladesGo.transform, "HealParticles"), "missParticles", B.Particles(bladesGo.transform, "MissParticles"),
            "blades", Content.Blades, "defaultBlade", Content.Blades[0]);

        // The same Coins label serves as both moneyAmountText and labelRef, and the coin icon is
        // the particles' target on the menu canvas.
        B.Add<MoneyManager>(B.Go("MoneyManager", m), "saverToken", "playerProfile", "moneyAmountText", coins,
            "particlesTarget", coinIcon.transform, "moneyCanvas", canvas, "incremental", true, "delay", 0.1f, "onlyGreater", true,
            "moneyWindow", money, "buyMoneyWindow", buyMoney, "labelRef", coins, "curveRef", B.Curve(0, 0, 0.5f, 0.2f, 1, 0));
        B.Add<QuestManager>(B.Go("QuestManager", m), "quests", Content.Quests);
        var skills = B.Add<SkillsManager>(B.Go("SkillsManager", m), "skills", Content.Skills, "popup", skillsPopup);
        // The skills button always opens the popup for the first entry of Content.Skills, so that
        // array must not be empty.
        B.Button(mt, "SkillsButton", "@UI/skills", () => skills.ShowPopup(Content.Skills[0]));

        GameObject ads = B.Go("Ads", m);
        var banner = B.Add<BannerController>(B.Go("Banner", ads.transform), "enableBanner", true);
        var interstitial = B.Add<InterstitialController>(B.Go("Interstitial", ads.transform));
        var video = B.Add<UnityAdsController>(B.Go("Video", ads.transform));
        // The AdsController receives the banner, interstitial and video controllers, with
        // interstitialEveryXthGame set to 3.
        B.Add<AdsController>(ads, "banner", banner, "interstitial", interstitial, "video", video, "interstitialEveryXthGame", 3f);
        // This button is added only here, because it calls the video controller created just
        // above.
        B.Button(buyMoney.transform, "WatchVideo", "@UI/watch_video", video.ShowVideoContinue);

        B.Add<BuyIngameController>(B.Go("BuyIngameController", m), "sndNoCoins", "no_coins", "sndBought", "bought");
        var like = B.Add<ExternalPageLike>(B.Go("ExternalPageLike", m), "pageUrl", "https://www.facebook.com/slicegame");
        B.Add<ExternalPageRate>(B.Go("ExternalPageRate", m), "storeUrl", "market://details?id=com.example.slice");
        B.Button(mt, "LikeButton", "@UI/like", like.OpenExternal);

        // The texture is 32 by 16, so 512 pixels, every one of them white at half alpha. Apply
        // uploads the pixels from SetPixels; without it the texture would not show them.
        var watermark = new Texture2D(32, 16) { name = "Watermark" };
        var marks = new Color[32 * 16];
        for (int i = 0; i < marks.Length; i++)
            marks[i] = new Color(1, 1, 1, 0.5f);
        watermark.SetPixels(marks);
        watermark.Apply();
        B.Add<ScreenshotCapture>(B.Go("ScreenshotCapture", m), "watermark", watermark);

        GameObject music = B.Go("Music", m);
        // DontDestroy is also on the boot object, which outlives the load of the next scene.
        B.Add<DontDestroy>(music);
        var playlist = B.Add<PlaylistController>(music, "startPlaylistName", "Menu");
        var myPlaylist = B.Add<MyPlaylistController>(music, "playlistController", playlist);
        B.OnShow(mainMenu, () => myPlaylist.CrossFadeToPlaylist("Menu"));
        // For every window type except the main menu, showing its window switches the mode sounds
        // to "mode_" plus the lower-cased type name, for example LEVEL_SELECTION_BELT gives
        // "mode_level_selection_belt". sound is declared inside the loop, so each hook keeps its
        // own name.
        foreach (WindowManager.WindowType type in windows.Keys)
        {
            string sound = "mode_" + type.ToString().ToLowerInvariant();
            if (type != WindowManager.WindowType.MAIN_MENU)
                B.OnShow(windows[type], () => myPlaylist.SwitchModeSounds(sound));
        }

        B.Add<MenuStarter>(B.Go("MenuStarter", m));
    }

    // ---- menu windows ----

    /// <summary>
    /// The main menu: a carousel of the game modes (one ModeSelectButton per mode, named in mode order), the play
    /// button and the buttons of the other windows.
    /// </summary>
    static SelectModeWindow MainMenuWindow(Transform ui)
    {
        // Open in the scene: its mode buttons are collected from its (active) children on the first show.
        SelectModeWindow window = B.Window<SelectModeWindow>(ui, "MainMenu", "closeOnBack", false);
        window.gameObject.SetActive(true);
        Transform wt = window.transform;
        var title = B.Label(wt, "Title", "SLICE THE TABLE");
        B.Add<Wobble>(title.gameObject);
        B.Add<TweenRotate>(title.gameObject);
        GameObject sparks = B.Ui("Sparks", wt);
        B.Add<ParticleSystem>(sparks);
        B.Add<ScaleParticlesToRect>(sparks, "rectTrans", sparks.transform, "particles", sparks.GetComponent<ParticleSystem>());

        // The prev and next buttons come back from Carousel but are not used further here.
        SnappingScroll scroll = Carousel(wt, "Modes", out Transform content, out GameObject prev, out GameObject next);
        // One child is built per entry of Content.Modes, named Mode0, Mode1 and so on in mode
        // order. Each has a lock object that holds the price label, and clicking the child calls
        // its ModeSelectButton.ShowLevels.
        for (int i = 0; i < Content.Modes.Length; i++)
        {
            GameObject go = B.Ui("Mode" + i, content);
            B.Add<Image>(go);
            GameObject lockGo = B.Ui("Lock", go.transform);
            var modeButton = B.Add<ModeSelectButton>(go, "modeName", B.Label(go.transform, "Name", ""),
                "modeImage", B.Image(go.transform, "Picture"), "lockObject", lockGo,
                "price", B.Label(lockGo.transform, "Price", ""), "highScore", B.Label(go.transform, "Best", ""));
            B.Add<Button>(go).onClick.AddListener(modeButton.ShowLevels);
        }
        // The first mode child, Mode0, doubles as the window's buttonPrefab, so Content.Modes must
        // hold at least one mode or GetChild(0) fails.
        B.Set(window, "buttonPrefab", content.GetChild(0).gameObject, "parent", content);

        GameObject playArea = B.Ui("PlayArea", wt);
        Button play = B.Button(playArea.transform, "Play", "@UI/play", window.PlayCurrent);
        var puff = B.Add<Animator>(B.Ui("Puff", playArea.transform));
        var playButton = B.Add<PlayButton>(playArea, "buttonParent", play.gameObject, "puffAnimator", puff);
        // Every mode button's onUnlocked event re-runs PlayButton.CheckUnlock, so the play button
        // updates as soon as a mode is unlocked.
        foreach (ModeSelectButton mode in content.GetComponentsInChildren<ModeSelectButton>())
            ((UnityEvent)B.Get(mode, "onUnlocked")).AddListener(playButton.CheckUnlock);

        // When the carousel selects an element, the window first records it as current, then the
        // play button re-checks the lock. The selected element's argument is ignored by the second
        // listener.
        var selected = (ScrollableEvent)B.Get(scroll, "ElementSelected");
        selected.AddListener(window.SetCurrent);
        selected.AddListener(e => playButton.CheckUnlock());
        // Each time the window is shown, the carousel's elements are initialized again starting at
        // index 0.
        B.OnShow(window, () => scroll.InitializeElements(0));
        return window;
    }

    /// <summary>
    /// A SnappingScroll carousel: a ScrollRect with its viewport and content, previous and next buttons. The scroll's
    /// content and viewport are set as its Start would set them, so it works on the first show of its window.
    /// </summary>
    static SnappingScroll Carousel(Transform parent, string name, out Transform content, out GameObject prev, out GameObject next)
    {
        GameObject rectGo = B.Ui(name + "Scroll", parent);
        var rect = B.Add<ScrollRect>(rectGo);
        var viewport = (RectTransform)B.Ui("Viewport", rectGo.transform).transform;
        var contentRect = (RectTransform)B.Ui("Content", viewport).transform;
        // The viewport is 600 by 400, and scrolling is horizontal only. The same viewport and
        // content are set both on the ScrollRect and on the SnappingScroll fields.
        viewport.sizeDelta = new Vector2(600, 400);
        rect.viewport = viewport;
        rect.content = contentRect;
        rect.horizontal = true;
        rect.vertical = false;
        GameObject snapGo = B.Ui("Snap", rectGo.transform);
        var scroll = B.Add<SnappingScroll>(snapGo, "scrollRect", rect, "easingAmplitude", 1f, "easingPeriod", 0.5f,
            "fitContent", new[] { viewport }, "scrollSound", "scroll", "content", contentRect, "viewport", viewport);
        // The previous and next buttons belong to the carousel's parent, not to the scroll object.
        // They call the scroll's own methods and are also written back into it as prevButton and
        // nextButton.
        prev = B.Button(parent, "Prev" + name, "<", scroll.ScrollPrevious).gameObject;
        next = B.Button(parent, "Next" + name, ">", scroll.ScrollNext).gameObject;
        B.Set(scroll, "prevButton", prev, "nextButton", next);
        content = contentRect;
        return scroll;
    }

    /// <summary>The blade shop: a carousel of knife buttons, the name of the blade in front, buy and select.</summary>
    static Window KnivesWindow(Transform ui, GraphicRaycaster raycaster)
    {
        Window window = B.Window(ui, "Knives");
        Transform wt = window.transform;
        B.Label(wt, "Title", "@UI/blades");
        SnappingScroll scroll = Carousel(wt, "Knives", out Transform content, out _, out _);
        // LeanTouch sits on the scroll object and is handed to RaycastGUIScroll together with the
        // canvas raycaster.
        var touch = B.Add<LeanTouch>(scroll.gameObject);
        B.Add<RaycastGUIScroll>(scroll.gameObject, "raycaster", raycaster, "scrollScript", touch);
        var name = B.Label(wt, "BladeName", "");
        // The buy button gets no text of its own; its Price label is filled in by BladesUIManager,
        // which also receives the button object.
        Button buy = B.Button(wt, "BuyBlade", null);
        var price = B.Label(buy.transform, "Price", "");
        var shop = B.Add<BladesUIManager>(window.gameObject, "scroll", scroll, "content", content,
            "buttonPrefab", Content.KnifeRow.GetComponent<KnifeUIButton>(), "buyButton", buy.gameObject, "buyPrice", price, "bladeName", name);
        // Buying and selecting both act on the blade the carousel is currently showing, which
        // BladesUIManager learns through the ElementSelected listener added below.
        buy.onClick.AddListener(shop.BuyShown);
        B.Button(wt, "SelectBlade", "@UI/select", shop.SelectShown);
        B.Button(wt, "Close", "@UI/back", () => window.Close(false));
        ((ScrollableEvent)B.Get(scroll, "ElementSelected")).AddListener(shop.OnElementSelected);
        B.OnShow(window, shop.OnWindowOpen);
        return window;
    }

    /// <summary>The quest list: one row per enabled quest, with stars and the prize button.</summary>
    static Window QuestsWindow(Transform ui)
    {
        Window window = B.Window(ui, "Quests");
        Transform wt = window.transform;
        B.Label(wt, "Title", "@UI/quests");
        var progress = B.Label(wt, "Progress", "");
        GameObject scrollGo = B.Ui("QuestsScroll", wt);
        // The list scrolls vertically only. Its content holds a VerticalLayoutGroup and a
        // ContentSizeFitter, and SwitchLayout is created with disableContentSizeFitter set.
        var scroll = B.Add<PlatformScrollRect>(scrollGo);
        scroll.vertical = true;
        scroll.horizontal = false;
        var viewport = (RectTransform)B.Ui("Viewport", scrollGo.transform).transform;
        GameObject contentGo = B.Ui("Content", viewport);
        scroll.viewport = viewport;
        scroll.content = (RectTransform)contentGo.transform;
        B.Add<VerticalLayoutGroup>(contentGo);
        B.Add<ContentSizeFitter>(contentGo);
        var layoutSwitch = B.Add<SwitchLayout>(contentGo, "disableContentSizeFitter", true);
        var snap = B.Add<HorizontalScrollSnap>(B.Ui("Pages", wt));
        // UIChack is given the page snap as its snappingScript.
        B.Add<UIChack>(snap.gameObject, "snappingScript", snap);
        var manager = B.Add<QuestsUiManager>(window.gameObject, "content", contentGo.transform,
            "questUiButtonPrefab", Content.QuestRow.GetComponent<QuestUiButton>(), "progressText", progress);
        B.Button(wt, "Close", "@UI/back", () => window.Close(false));
        // On show, the layout is switched on and the quest rows are then initialized and
        // refreshed; on close, the layout is switched off again.
        B.OnShow(window, layoutSwitch.EnableLayout, manager.InitializeAndRefresh);
        B.OnClose(window, layoutSwitch.DisableLayout);
        return window;
    }

    /// <summary>Settings: sound, music and tutorial switches, the language cycle and clearing the saves.</summary>
    static Window SettingsWindow(Transform ui, Transform managers)
    {
        Window window = B.Window(ui, "Settings");
        Transform wt = window.transform;
        B.Label(wt, "Title", "@UI/settings");
        // Each switch click runs two listeners: the sliding graphic's SwitchState, added inside
        // Switch, and then the state logic added right after. The returned MySwitch objects are
        // not used further here.
        Button sound = Switch(wt, "Sound", "@UI/sound", out Image soundOff, out MySwitch soundSwitch);
        var switchSound = B.Add<SwitchSound>(sound.gameObject, "disabledImage", soundOff);
        sound.onClick.AddListener(switchSound.SwitchState);
        Button musicButton = Switch(wt, "Music", "@UI/music", out Image musicOff, out MySwitch musicSwitch);
        var switchMusic = B.Add<SwitchMusic>(musicButton.gameObject, "disabledImage", musicOff);
        musicButton.onClick.AddListener(switchMusic.SwitchState);
        Button tutorial = Switch(wt, "Tutorial", "@UI/tutorial", out Image tutorialOff, out MySwitch tutorialSwitch);
        var switchTutorial = B.Add<SwitchTutorial>(tutorial.gameObject, "disabledImage", tutorialOff);
        tutorial.onClick.AddListener(switchTutorial.SwitchState);

        Button language = B.Button(wt, "Language", "@UI/language");
        var languageView = B.Add<LanguageView>(language.gameObject, "labelLangCurrent", B.Label(language.transform, "Code", ""));
        // Each click of the language button calls Cycle_OnClick, which moves to the next language
        // and shows its code in the Code label.
        language.onClick.AddListener(languageView.Cycle_OnClick);

        var clear = B.Add<ClearCache>(B.Ui("ClearCacheHolder", wt));
        B.Button(wt, "ClearCache", "@UI/clear_cache", clear.Clear);
        B.Button(wt, "Close", "@UI/back", () => window.Close(false));

        // Settings is built under the Managers object, not under the window, and receives the
        // sound, music and language components.
        B.Add<Settings>(B.Go("Settings", managers), "switchSound", switchSound, "switchMusic", switchMusic, "languageCycle", languageView);
        return window;
    }

    /// <summary>A switch button: label, the "off" image and the sliding switch graphics.</summary>
    static Button Switch(Transform parent, string name, string text, out Image offImage, out MySwitch visual)
    {
        Button button = B.Button(parent, name, text);
        offImage = B.Image(button.transform, "Off");
        GameObject track = B.Ui("Switch", button.transform);
        var background = B.Add<Image>(track);
        // The switch track shows green for on and gray for off, with separate ok, no and slider
        // images.
        visual = B.Add<MySwitch>(track, "background", background, "okColor", Color.green, "noColor", Color.gray,
            "okImage", B.Image(track.transform, "Ok"), "noImage", B.Image(track.transform, "No"),
            "sliderImage", B.Image(track.transform, "Slider"));
        button.onClick.AddListener(visual.SwitchState);
        return button;
    }

    /// <summary>
    /// The levels of a mode: one product button per product (buy or play it), the play button (a random level of
    /// the current mode with the products left on) and back.
    /// </summary>
    static Window LevelsWindow(Transform ui, string name, string text)
    {
        Window window = B.Window(ui, name);
        Transform wt = window.transform;
        B.Label(wt, "Title", text);
        GameObject grid = B.Ui("Products", wt);
        var layout = B.Add<GridLayoutGroup>(grid);
        // The product buttons come from the ProductRow prefab's SliceableBuyButton and are placed
        // in the grid. The manager refreshes them through OnWindowOpen each time the window is
        // shown.
        var products = B.Add<SliceableBuyManager>(window.gameObject, "grid", layout,
            "buttonPrefab", Content.ProductRow.GetComponent<SliceableBuyButton>());
        // LevelManager.Instance is looked up at click time, so the random level comes from
        // whatever mode is current at that moment.
        B.Button(wt, "PlayLevel", "@UI/play", () => LevelManager.Instance.PlayRandomLevelOnMode(LevelManager.Instance.CurrentGameMode));
        // Back closes this window and then asks the GameManager to show the main window.
        B.Button(wt, "Back", "@UI/back", () => window.Close(false), () => GameManager.Instance.ShowMainWindow());
        B.OnShow(window, products.OnWindowOpen);
        return window;
    }
}
