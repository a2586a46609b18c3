// The "GameManager" scene, loaded additively by GameManager.StartGame: the round's manager, points, combos, coins
// and the round's windows (HUD, tutorial, countdown, miss, game over, pause).
using System;
using System.Reflection;
using Lean;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static partial class Scenes
{
    /// <summary>
    /// Builds the round's scene graph. First come a "Round" root with two pools, and a canvas
    /// holding the HUD and every window of the round. Then the managers are created and given those
    /// windows, and the buttons and close handlers that call into CustomGameManager are wired last.
    /// The manager must exist before anything that refers to its methods, so this order can't be
    /// swapped freely.
    /// </summary>
    static void BuildRound()
    {
        GameObject root = B.Go("Round");
        Transform r = root.transform;
        // Both pools are made up front because CustomGameManager receives them as slicesPool and
        // combosPool when it is added further down.
        LeanPool slices = B.Pool(r, "SlicesPool", Content.SlicedPiece.gameObject, 10);
        LeanPool combos = B.Pool(r, "CombosPool", Content.ComboEffect, 3);

        // The Canvas component is kept in a variable because StarsTarget receives it below.
        GameObject canvasGo = B.Ui("GameCanvas", null);
        var canvas = B.Add<Canvas>(canvasGo);
        Transform ui = canvasGo.transform;

        // ---- HUD ----
        Window hud = B.Window(ui, "Points", "closeOnBack", false);
        Transform ht = hud.transform;
        // Bar also hands back the renderer and the "Fill" image through its out parameters. The
        // fill is kept so the colour tween on the health bar can tint it with the gradient below.
        EnergyBar health = Bar(ht, "Health", out EnergyBarBase healthRenderer, out Image healthFill);
        // The gradient goes from red at 0 to green at 1, fully opaque at both ends, so evaluating
        // it at 0.5 gives an even mix of the two.
        var gradient = new Gradient();
        gradient.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 1) },
            new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
        // The two TweenCurveScale components differ only in the middle value passed to the curve:
        // 1.2 for the bad one and 1.1 for the good one.
        var pointsGui = B.Add<PointsGUI>(hud.gameObject, "pointsWindow", hud, "bar", health,
            "healParticles", B.Particles(ht, "HealParticles"), "badParticles", B.Particles(ht, "BadParticles"),
            "tweenScaleBad", B.Add<TweenCurveScale>(health.gameObject, "target", health.transform, "curve", B.Curve(0, 1, 0.5f, 1.2f, 1, 1)),
            "tweenScaleGood", B.Add<TweenCurveScale>(health.gameObject, "target", health.transform, "curve", B.Curve(0, 1, 0.5f, 1.1f, 1, 1)),
            "tweenColorGood", B.Add<TweenCurveEnergyBarColor>(health.gameObject, "barGraphic", healthFill, "colors", gradient));

        TextMeshProUGUI score = B.Label(ht, "Score", "0");
        // Only the coin bar keeps its renderer, which StarsUIModule needs. BestProgress discards
        // both out values.
        EnergyBar coinProgress = Bar(ht, "CoinProgress", out EnergyBarBase coinProgressRenderer, out _);
        EnergyBar scoreBar = Bar(ht, "BestProgress", out _, out _);
        B.Add<StarsUIModule>(score.gameObject, "amountText", score, "bestText", B.Label(ht, "Best", ""),
            "progressBar", coinProgress, "progressBarRenderer", coinProgressRenderer, "scoreBar", scoreBar,
            "glow", B.Particles(ht, "Glow"));
        B.Add<StarsTarget>(B.Ui("StarsTarget", ht), "canvas", canvas);

        GameObject comboGo = B.Ui("Combo", ht);
        EnergyBar comboBar = Bar(comboGo.transform, "ComboMeter", out _, out _);
        // ComboMeter fills in steps of 10. For example, at 8 points, adding 3 gives 11, raises
        // OnComboPointsReached once and leaves 1. The meter reaches ComboManager through Combos,
        // and ComboCombinator finds it there as ComboMetaScript's holder,
        // ComboManager.ComboMeterScript.
        var meter = B.Add<ComboMeter>(comboGo, "pointsToFill", 10, "bar", comboBar);
        // The label starts as "x1" to match ComboCombinator's starting multiplier of 1. Its
        // RefreshLabel writes the same "x" plus number form.
        var combinator = B.Add<ComboCombinator>(comboGo, "multiplierLabel", B.Label(comboGo.transform, "Multiplier", "x1"));

        GameObject left = B.Ui("ProductsLeft", ht);
        GameObject icons = B.Ui("Icons", left.transform);
        B.Add<SliceablesLeft>(left, "showSliceables", true, "layoutGroup", B.Add<HorizontalLayoutGroup>(icons),
            "sliceableImagePrefab", Content.ProductIcon.GetComponent<Image>(), "productsParent", icons,
            "productsLeft", B.Label(icons.transform, "Count", ""), "nextText", B.Label(icons.transform, "Next", ""));

        // ---- windows of the round ----
        Window tutorial = B.Window(ui, "Tutorial");
        B.Label(tutorial.transform, "Text", "@tips/tip1");
        // The three step animators come from Anim, so each starts disabled.
        var tutorialAnim = B.Add<TutorialAnim>(tutorial.gameObject, "firstAnim", Anim(tutorial.transform, "Step1"),
            "secondAnim", Anim(tutorial.transform, "Step2"), "thirdAnim", Anim(tutorial.transform, "Step3"),
            "nextAnimTrigger", "next", "okAnimTrigger", "ok", "tutorialWindow", tutorial);
        // The tutorial's close handlers are added only after CustomGameManager exists, because one
        // of them is the manager's CloseTutorialAndStartGame.
        B.OnShow(tutorial, tutorialAnim.StartTutorial);

        Window go = B.Window(ui, "Go", "autoCloseAfter", 0.6f);
        B.Label(go.transform, "Text", "GO!");
        B.OnShow(go, () => MyPlaylistController.Instance.CrossFadeToPlaylist("Game"));
        // The countdown names the Go window as its next window. With the close times given here,
        // the countdown lasts 1.5 seconds and GO! lasts 0.6.
        ChainWindow countdown = B.Window<ChainWindow>(ui, "Countdown", "nextWindowToOpen", go, "autoCloseAfter", 1.5f);
        B.Label(countdown.transform, "Text", "@UI/get_ready");
        // The Skip button is both the countdown's first-selected button and a way to close it
        // before its 1.5 seconds run out.
        B.Set(countdown, "buttonToFirstSelect", B.Button(countdown.transform, "Skip", "Skip", () => countdown.Close(false)));
        // PlayGame is tied to the countdown's close, which Skip can bring forward.
        B.OnClose(countdown, countdown.PlayGame);

        Window withPoints = B.Window(ui, "GameOverWithPoints");
        B.Label(withPoints.transform, "Text", "Round over");
        Window miss = B.Window(ui, "Miss");
        B.Label(miss.transform, "Text", "@UI/miss");
        Window next = B.Window(ui, "NextStuff", "closeOnBack", false, "autoCloseAfter", 0.8f);
        B.Label(next.transform, "Text", "Next!");
        Window highScore = B.Window(ui, "NewHighScore", "closeOnBack", false, "autoCloseAfter", 1.5f);
        B.Label(highScore.transform, "Text", "@UI/high_score");
        WindowText comboText = B.Window<WindowText>(ui, "ComboText", "closeOnBack", false, "autoCloseAfter", 1.2f);
        B.Set(comboText, "textMesh", B.Label(comboText.transform, "Text", ""));
        B.Add<ComboInfoGUI>(comboText.gameObject);
        Window tapToEnd = B.Window(ui, "TapToEnd", "closeOnBack", false);
        B.Label(tapToEnd.transform, "Text", "Tap to continue");

        Window gameOver = B.Window(ui, "GameOver", "closeOnBack", false);
        Transform gt = gameOver.transform;
        B.Label(gt, "Title", "@UI/game_over");
        // PointsType is a non-public enum nested in PointsLine, so it is reached through
        // reflection. Every name in lineNames must be one of its members, or Enum.Parse throws.
        Type pointsType = typeof(PointsLine).GetNestedType("PointsType", BindingFlags.NonPublic);
        string[] lineNames = { "SLICE", "NICE_SLICE", "COLORIZE", "MOUSE" };
        foreach (string lineName in lineNames)
        {
            GameObject line = B.Ui("Line_" + lineName, gt);
            var pointsLine = B.Add<PointsLine>(line, "typeOfPoints", Enum.Parse(pointsType, lineName),
                "description", B.Label(line.transform, "Description", ""), "count", B.Label(line.transform, "Count", ""),
                "starsAmount", B.Label(line.transform, "Stars", ""));
            // Each row's RefreshInfo is registered for the GameOver window's show, one
            // registration per row.
            B.OnShow(gameOver, pointsLine.RefreshInfo);
        }

        Window pause = B.Window(ui, "Pause");
        B.Label(pause.transform, "Title", "@UI/pause");

        // ---- managers ----
        GameObject managerGo = B.Go("CustomGameManager", null, Vector3.zero);
        // The score label gets a 0.3-second scale tween whose curve's middle value is 1.3, and a
        // 0.5-second generic tween.
        var pointsManager = B.Add<PointsManager>(B.Go("PointsManager", r), "pointsGUI", pointsGui, "comboCombinator", combinator,
            "scaleTween", B.Add<TweenCurveScale>(score.gameObject, "target", score.transform, "duration", 0.3f, "curve", B.Curve(0, 1, 0.5f, 1.3f, 1, 1)),
            "rotationTween", B.Add<TweenCurveGeneric>(score.gameObject, "duration", 0.5f),
            "oneTimeParticles", B.Particles(r, "OneTimeParticles"), "highScoreParticles", B.Particles(r, "HighScoreParticles"),
            "newHighScoreWindow", highScore);
        // The ComboManager is built before CustomGameManager because the manager receives it as
        // comboManager.
        ComboManager comboManager = Combos(r, meter, comboText);
        var manager = B.Add<CustomGameManager>(managerGo, "slicedSpritePrefab", Content.SlicedPiece, "combosPool", combos,
            "tutorial", tutorial, "readySetGo", go, "pointsManager", pointsManager, "gameOverWithPoints", withPoints,
            "missWindow", miss, "gameOverWindow", gameOver, "firstCountdownWindow", countdown, "slicesPool", slices,
            "comboManager", comboManager, "nextStuffWindow", next);
        // Both handlers are listed for the tutorial's close: the animation reset, then the
        // manager's start of the game.
        B.OnClose(tutorial, tutorialAnim.Reset, manager.CloseTutorialAndStartGame);

        B.Button(gt, "Restart", "@UI/restart", manager.Restart);
        B.Button(gt, "Continue", "@UI/continue", manager.Continue);
        B.Button(gt, "Share", "@UI/share", () => ScreenshotCapture.Instance.TakeScreenShot(true));
        B.Button(gt, "ToMenu", "@UI/menu", manager.Exit);
        // The pause button both calls PauseGame and shows the pause window.
        B.Button(ht, "PauseButton", "II", manager.PauseGame, pause.Show);
        // Resume closes the pause window and calls ResumeGame. PauseToMenu below closes it and
        // calls Exit instead.
        B.Button(pause.transform, "Resume", "@UI/resume", () => pause.Close(false), manager.ResumeGame);
        B.Button(pause.transform, "PauseToMenu", "@UI/menu", () => pause.Close(false), manager.Exit);

        // The giver sits at height 8 with a 4 by 1 trigger box, which is handed to MoneyGiver as
        // coinSpawn. Its coin pool is given 2 as its number.
        GameObject giver = B.Go("MoneyGiver", r, new Vector3(0, 8, 0));
        var coinSpawn = B.Add<BoxCollider2D>(giver);
        coinSpawn.size = new Vector2(4, 1);
        coinSpawn.isTrigger = true;
        B.Add<MoneyGiver>(giver, "coinPool", B.Pool(r, "CoinPool", Content.Coin, 2), "coinSpawn", coinSpawn,
            "moneyParticles", B.Particles(giver.transform, "MoneyParticles"), "moneyForCombos", true, "time2Money", 4);

        // LayerMask.GetMask returns an int, so it is cast to LayerMask. Only the "sliceable" and
        // "coin" layers are included.
        B.Add<MovementModule>(B.Go("MovementModule", r), "tapToEnd", tapToEnd, "movementTreshold", 0.05f,
            "layersToCheck", (LayerMask)LayerMask.GetMask("sliceable", "coin"));
        B.Add<PlayerLevel>(B.Go("PlayerLevel", r));
        GameObject texts = B.Go("TextParticles", r);
        B.Need<LeanPool>(texts, "Prefab", Content.TextParticle, "Preload", 3);
        B.Add<TextMeshParticleSystem>(texts, "offsetFromCenter", 0.5f);
        B.Add<ModulesEditor>(root);
    }

    /// <summary>A bar with its smooth-change renderer and fill image.</summary>
    static EnergyBar Bar(Transform parent, string name, out EnergyBarBase renderer, out Image fill)
    {
        // Builds a UI object that carries both EnergyBar and EnergyBarBase, with a child image
        // named "Fill".
        GameObject go = B.Ui(name, parent);
        var bar = B.Add<EnergyBar>(go);
        renderer = B.Add<EnergyBarBase>(go);
        fill = B.Image(go.transform, "Fill");
        return bar;
    }

    static Animator Anim(Transform parent, string name)
    {
        // The animator is disabled as soon as it is added.
        var animator = B.Add<Animator>(B.Ui(name, parent));
        animator.enabled = false;
        return animator;
    }

    /// <summary>
    /// The combos: one PerfectCutCombo per ComboInfo.ComboType (points multiplier, coins, heal; an airborne cut
    /// starts bullet time), the popup texts and colours.
    /// </summary>
    static ComboManager Combos(Transform parent, ComboMeter meter, WindowText popup)
    {
        GameObject go = B.Go("ComboManager", parent);
        var gui = B.Add<PerfectCutGUI>(go);
        var dict = new ComboManager.ComboDictionary();
        foreach (ComboInfo.ComboType type in Enum.GetValues(typeof(ComboInfo.ComboType)))
        {
            // AIRBORNE, MATRIX and FINAL_DESTINATION count as big: they get 2 money, a multiplier
            // of 2 and a heal of 10, while every other type gets 1, 1 and 5. The language tag is
            // the lowercased type name, for example "airborne".
            bool big = type == ComboInfo.ComboType.AIRBORNE || type == ComboInfo.ComboType.MATRIX || type == ComboInfo.ComboType.FINAL_DESTINATION;
            var info = B.Data<ComboInfo>("moneyForCombo", big ? 2 : 1, "multiplerForCombo", big ? 2 : 1,
                "languageTag", type.ToString().ToLowerInvariant(), "miniature", B.Sprite(type.ToString(), 1, 1),
                "descriptionColor", Color.yellow, "healFactor", big ? 10 : 5);
            // The dictionary has one PerfectCutCombo per enum value, each on its own "Combo_"
            // child. Only AIRBORNE gets bulletTime set to true.
            dict[type] = B.Add<PerfectCutCombo>(B.Go("Combo_" + type, go.transform), "enableCombo", true,
                "enableComboEffect", true, "comboGUI", gui, "info", info, "bulletTime", type == ComboInfo.ComboType.AIRBORNE);
        }
        // The colour array and the localization-tag array both have four entries. The colours run
        // white, yellow, orange and red, and gray is used for a combo break.
        return B.Add<ComboManager>(go, "combosColor", new[] { Color.white, Color.yellow, new Color(1, 0.5f, 0), Color.red },
            "comboBreakColor", Color.gray, "combosLocalizationTags", new[] { "double", "triple", "multi", "mega" },
            "comboDict", dict, "comboMeterScript", meter, "combosGivePoints", true, "windowComboTextPopUp", popup);
    }
}
