// The project's assets, built in code for each run: prefabs (sliceables, blades, coin, effects, UI rows) and the
// ScriptableObject assets (blades, game modes, products, quests, skills, stars, money and colorize modules).
using System.Collections.Generic;
using Lean;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static partial class Content
{
    public static BladeObject[] Blades;
    public static GameMode[] Modes;
    public static QuestBase[] Quests;
    public static Skill[] Skills;
    public static StarsModule Stars;
    public static MoneyUISpawner MoneySpawner;
    public static ColorizeModule ColorizeSettings;

    public static GameObject SliceEffect, Splash, Coin, ComboEffect, TextParticle, Alert, VanishEffect;
    public static ParticleSystem MoneyParticles, StarParticles, ColorizeParticles;
    public static GameObject QuestRow, KnifeRow, ProductRow, ProductIcon;
    public static SlicedSprite SlicedPiece;
    public static readonly Dictionary<string, SliceableObject> Sliceables = new Dictionary<string, SliceableObject>();

    /// <summary>The game's layers (project settings): index = layer.</summary>
    public static readonly string[] Layers =
    {
        "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
        "sliceable", "table", "blade", "colorizeHit", "mouseHit", "cutIgnoreCollision", "coin", "bounds"
    };

    public static int Layer(string name)
    {
        return LayerMask.NameToLayer(name);
    }

    public static void Build()
    {
        Sliceables.Clear();
        using (Engine.AssetScope())
        {
            BuildEffects();
            BuildSliceables();
            BuildRows();
            Blades = new[]
            {
                BladeAsset("Kitchen Knife", 0, BladePrefab("Blade_Kitchen", new Color(0.8f, 0.8f, 0.85f), 7f, 25f), 7f, 25f, 100),
                BladeAsset("Cleaver", 3, BladePrefab("Blade_Cleaver", new Color(0.5f, 0.5f, 0.55f), 6f, 30f), 6f, 30f, 120),
                BladeAsset("Katana", 300, BladePrefab("Blade_Katana", new Color(0.9f, 0.9f, 1f), 9f, 35f), 9f, 35f, 90),
            };
        }
        BuildModes();
        BuildQuestsAndSkills();

        Stars = B.Asset<StarsModule>("StarsModule", "starParticlesPrefab", StarParticles);
        MoneySpawner = B.Asset<MoneyUISpawner>("MoneyUISpawner", "moneyParticlesPrefab", MoneyParticles);
        ColorizeSettings = B.Asset<ColorizeModule>("ColorizeModule",
            "startingSharedMaterial", new Material(Shader.Find("Sprites/Grayscale")) { name = "Gray" },
            "startingValues", B.Data<MyMaterialProperty>("effectAmount", 1f, "contrast", 1f, "brightness", 0f),
            "endSharedMaterial", new Material(Shader.Find("Sprites/Default")) { name = "Colour" },
            "endValues", B.Data<MyMaterialProperty>("effectAmount", 0f, "contrast", 1f, "brightness", 0f),
            "sharedMaterial", new Material(Shader.Find("Sprites/Grayscale")) { name = "Fading" },
            "sharedValues", B.Data<MyMaterialProperty>("effectAmount", 0.5f, "contrast", 1f, "brightness", 0f));
    }

    // ---- effects ----

    static void BuildEffects()
    {
        // The slice trail shown where the blade lands: green on a good cut, red on an empty one.
        GameObject effect = B.Go("SliceEffect");
        var trail = B.Add<SpriteRenderer>(effect);
        trail.sprite = B.Sprite("SliceTrail", 0.2f, 3f);
        var alpha = B.Add<TweenCurveAlpha>(effect, "spriteTarget", trail);
        B.Add<global::SliceEffect>(effect, "alphaTween", alpha, "sliceSprite", trail,
            "goodColor", new Color(0.4f, 1f, 0.4f), "badColor", new Color(1f, 0.3f, 0.3f));
        SliceEffect = effect;

        // Juice splashes of a cut piece.
        GameObject splash = B.Go("SplashParticles");
        ParticleSystem drops = B.Particles(splash.transform, "Drops", 30, 0.6f);
        ParticleSystem mist = B.Particles(splash.transform, "Mist", 10, 0.4f);
        B.Add<SplashParticles>(splash, "systems", new[] { drops, mist }, "startColor", Color.red);
        Splash = splash;

        Coin = CoinPrefab();

        MoneyParticles = B.Particles(null, "MoneyParticles", 50, 1.5f);
        StarParticles = B.Particles(null, "StarParticles", 50, 1.2f);
        ColorizeParticles = B.Particles(null, "ColorizeParticles", 30, 1f);
        VanishEffect = B.Particles(null, "VanishEffect", 20, 0.5f).gameObject;

        // The popup of a combo (the game mode's combo prefab): a world text that grows and fades.
        ComboEffect = TextParticlePrefab("ComboEffect", "Combo!");
        TextParticle = TextParticlePrefab("TextParticle", "+1");

        // The points label a hit target pops.
        GameObject alert = B.Go("PointsAlert");
        var alertText = B.Add<TextMeshPro>(alert);
        B.Add<CustomAlert>(alert, "label", alertText);
        Alert = alert;
    }

    static GameObject TextParticlePrefab(string name, string text)
    {
        GameObject go = B.Go(name);
        var label = B.Add<TextMeshPro>(go);
        label.text = text;
        var life = B.Add<TweenCurveGeneric>(go, "duration", 1f);
        var scale = B.Add<TweenCurveScale>(go, "duration", 0.5f, "target", go.transform,
            "curve", B.Curve(0, 0.5f, 0.3f, 1.2f, 1, 1));
        var fade = new Gradient();
        fade.SetKeys(new[] { new GradientColorKey(Color.yellow, 0), new GradientColorKey(Color.white, 1) },
            new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 0.6f), new GradientAlphaKey(0, 1) });
        B.Add<TextMeshParticle>(go, "text", label, "genericLifeTween", life, "tweenScale", scale, "colorOverLifeTime", fade);
        return go;
    }

    static GameObject CoinPrefab()
    {
        // A coin falls onto the table; the blade's body hitting it, or tapping it (click "Coin 1" Press), adds one coin and removes it.
        GameObject coin = B.Go("Coin");
        coin.layer = Layer("coin");
        var sprite = B.Add<SpriteRenderer>(coin);
        sprite.sprite = B.Sprite("Coin", 0.8f, 0.8f, Color.yellow);
        B.Add<CircleCollider2D>(coin).radius = 0.4f;
        B.Add<Rigidbody2D>(coin);
        ParticleSystem sparkle = B.Particles(coin.transform, "Sparkle", 10, 0.5f);
        var coinScript = B.Add<Coin>(coin, "objToDestroy", coin, "particles", sparkle.gameObject);
        var add = B.Add<AddMoney>(coin);
        B.Add<Image>(coin);
        var button = B.Add<Button>(coin);
        button.onClick.AddListener(add.AddOneMoney);
        button.onClick.AddListener(coinScript.Destroy);
        var hit = (UnityEvent)B.Get(B.Add<ShootingTarget>(coin, "once", true, "collisionTriggerSpeed", 0.5f,
            "layerMask", (LayerMask)LayerMask.GetMask("blade"), "moneyForCollision", 0), "hitAction");
        hit.AddListener(add.AddOneMoney);
        hit.AddListener(coinScript.Destroy);
        return coin;
    }

    // ---- sliceables ----

    static void BuildSliceables()
    {
        SlicedPiece = PiecePrefab();
        Sliceable("Tomato", 2f, 2f, new Color(0.9f, 0.2f, 0.1f), false);
        Sliceable("Cucumber", 3.2f, 1f, new Color(0.2f, 0.6f, 0.2f), false);
        Sliceable("Bread", 3f, 1.6f, new Color(0.8f, 0.6f, 0.3f), false);
        Sliceable("Cheese", 2.2f, 1.4f, new Color(1f, 0.85f, 0.3f), false);
        Sliceable("Melon", 2.6f, 2.2f, new Color(0.4f, 0.8f, 0.3f), false);
        Sliceable("Sausage", 3.4f, 0.8f, new Color(0.6f, 0.2f, 0.2f), false);
        Sliceable("Apple", 1.8f, 1.8f, new Color(0.8f, 0.1f, 0.2f), false);
        Sliceable("Bomb", 1.6f, 1.6f, new Color(0.1f, 0.1f, 0.1f), true);
        Sliceable("Olive", 1.2f, 1f, new Color(0.4f, 0.45f, 0.1f), false); // under the small-cut area: its cuts join combos
    }

    /// <summary>
    /// A whole object on the table: sprite, collider polygon, body, the sliceable script with its splash pool
    /// (a child the script unparents when cut), collision sound and wiggle.
    /// </summary>
    static SliceableObject Sliceable(string name, float width, float height, Color color, bool bad)
    {
        GameObject go = B.Go(name);
        go.layer = Layer("sliceable");
        var sprite = B.Add<SpriteRenderer>(go);
        sprite.sprite = B.Sprite(name, width, height, color);
        var polygon = B.Add<PolygonCollider2D>(go);
        polygon.points = Box(width, height);
        B.Add<Rigidbody2D>(go, "mass", width * height / 4f);
        var sound = B.Add<CollisonForceDependentSFX>(go, "collisionSound", "hit", "minimumActivationForce", 2f,
            "maximumForce", 12f, "soundVolumeOnForce", B.Curve(0, 0.2f, 1, 1));
        var wiggle = B.Add<WiggleModule>(go);
        LeanPool splashes = B.Pool(go.transform, "Splashes", Splash, 0);
        var sliceable = B.Add<SliceableObject>(go, "cutSound", bad ? "explosion" : "slice", "collisionSoundScript", sound,
            "isBad", bad, "particlesPrefab", Splash.GetComponent<SplashParticles>(), "particlesPool", splashes,
            "wiggleModule", wiggle);
        Sliceables[name] = sliceable;
        return sliceable;
    }

    /// <summary>The piece the slicer makes of a cut object (taken from the slices pool of CustomGameManager).</summary>
    static SlicedSprite PiecePrefab()
    {
        GameObject go = B.Go("SlicedPiece");
        go.layer = Layer("sliceable");
        B.Add<PolygonCollider2D>(go);
        B.Add<Rigidbody2D>(go);
        var sound = B.Add<CollisonForceDependentSFX>(go, "collisionSound", "hit");
        var wiggle = B.Add<WiggleModule>(go);
        var piece = B.Add<SlicedSprite>(go);
        B.Add<SliceableObject>(go, "collisionSoundScript", sound, "wiggleModule", wiggle);
        B.Add<FadeAndDestroy>(go);
        return piece;
    }

    public static Vector2[] Box(float width, float height)
    {
        float x = width / 2, y = height / 2;
        return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
    }

    // ---- blades ----

    /// <summary>
    /// A blade: its sprite, the cut markers, the trail pool, the preview offset and a body (kinematic, following the
    /// blade once InitBlade moves it out) that hits targets.
    /// </summary>
    static Blade BladePrefab(string name, Color color, float moveTime, float dropTime)
    {
        GameObject go = B.Go(name);
        var sprite = B.Add<SpriteRenderer>(go);
        sprite.sprite = B.Sprite(name, 0.5f, 3f, color);
        Transform center = B.Go("CutCenter", go.transform, new Vector3(0, -1.5f, 0)).transform;
        Transform left = B.Go("CutLeft", go.transform, new Vector3(-0.4f, -1.5f, 0)).transform;
        Transform right = B.Go("CutRight", go.transform, new Vector3(0.4f, -1.5f, 0)).transform;
        GameObject cutPoint = B.Go("CutPoint", go.transform, new Vector3(0, -1.5f, 0), false);
        B.Add<SpriteRenderer>(cutPoint).sprite = B.Sprite("CutPoint", 0.3f, 0.3f, Color.red);
        Transform menuPosition = B.Go("MenuCameraPosition", go.transform, new Vector3(0, -2f, 0)).transform;
        LeanPool effects = B.Pool(go.transform, "SliceEffects", SliceEffect, 2);

        GameObject bodyGo = B.Go("BladeBody", go.transform);
        bodyGo.layer = Layer("blade");
        var body = B.Add<Rigidbody2D>(bodyGo);
        body.isKinematic = true;
        var box = B.Add<BoxCollider2D>(bodyGo);
        box.size = new Vector2(0.5f, 3f);
        B.Add<RigidbodyFollow>(bodyGo, "followTransform", go.transform, "rg2d", body, "rotate", false);

        return B.Add<Blade>(go, "rg2d", body,
            "bladeStats", B.Data<BladeStats>("dropTime", dropTime, "moveTime", moveTime),
            "cutCenter", center, "cutLeft", left, "cutRight", right, "cutPointEffect", cutPoint,
            "sliceEffectPool", effects, "menuCameraPosition", menuPosition, "cutSound", "cut");
    }

    static BladeObject BladeAsset(string name, int price, Blade prefab, float moveTime, float dropTime, int maxHealth)
    {
        return B.Asset<BladeObject>(name, "bladeName", name, "bladeDescription", name + ": move " + moveTime + ", drop " + dropTime,
            "priceClass", Price(BuyIngamePrice.ECurrency.Coins, price), "bladeSprite", prefab.GetComponent<SpriteRenderer>().sprite,
            "bladePrefab", prefab, "stats", B.Data<BladeStats>("dropTime", dropTime, "moveTime", moveTime, "maxHealth", maxHealth),
            "saverToken", "blade" + name.Replace(" ", ""));
    }

    public static BuyIngamePrice Price(BuyIngamePrice.ECurrency currency, int coins = 0)
    {
        return B.Data<BuyIngamePrice>("currency", currency, "priceCoins", coins);
    }

    // ---- modes, products ----

    static SliceableProduct Product(string sliceable, int price, bool unlock = false)
    {
        SliceableObject prefab = Sliceables[sliceable];
        return B.Asset<SliceableProduct>(sliceable, "objectPrefab", prefab, "price", price, "unlock", unlock,
            "productSprite", prefab.GetComponent<SpriteRenderer>().sprite);
    }

    static GameMode Mode(string name, BuyIngamePrice price, WindowManager.WindowType window, string[] levels, params SliceableProduct[] products)
    {
        var lv = new GameMode.Level[levels.Length];
        for (int i = 0; i < levels.Length; i++)
            lv[i] = new GameMode.Level(levels[i]);
        return B.Asset<GameMode>(name, "modeName", name, "modeSprite", B.Sprite(name, 4, 3), "levels", lv,
            "products", products, "comboPrefab", ComboEffect, "price", price, "levelSelectionWindow", window,
            "saverToken", "mode" + name.Replace(" ", ""));
    }

    static void BuildModes()
    {
        var normalWindow = WindowManager.WindowType.LEVEL_SELECTION_NORMAL;
        Modes = new[]
        {
            Mode("Classic", Price(BuyIngamePrice.ECurrency.Free), normalWindow, new[] { Scenes.Kitchen, Scenes.Garden },
                Product("Tomato", 0), Product("Cucumber", 0), Product("Bread", 2), Product("Cheese", 80), Product("Olive", 0)),
            Mode("Target Practice", Price(BuyIngamePrice.ECurrency.Free), WindowManager.WindowType.LEVEL_SELECTION_TARGET_PRACTICE,
                new[] { Scenes.Targets }, Product("Melon", 0), Product("Tomato", 0)),
            Mode("Conveyor", Price(BuyIngamePrice.ECurrency.Coins, 0), WindowManager.WindowType.LEVEL_SELECTION_BELT,
                new[] { Scenes.Belt }, Product("Sausage", 0), Product("Cucumber", 30)),
            Mode("Left Right", Price(BuyIngamePrice.ECurrency.LimitedTimeFree), normalWindow, new[] { Scenes.LeftRight },
                Product("Apple", 0), Product("Bomb", 0)),
            Mode("Endless", Price(BuyIngamePrice.ECurrency.Coins, 3), WindowManager.WindowType.LEVEL_SELECTION_ENDLESS,
                new[] { Scenes.Endless }, Product("Bread", 0), Product("Cheese", 0)),
            Mode("Party", Price(BuyIngamePrice.ECurrency.Like), normalWindow, new[] { Scenes.Garden }, Product("Melon", 0), Product("Apple", 0)),
            Mode("Night", Price(BuyIngamePrice.ECurrency.Rate), normalWindow, new[] { Scenes.Kitchen }, Product("Cheese", 0), Product("Sausage", 0)),
        };
    }

    // ---- quests, skills ----

    static QuestBase.QuestLevel QuestLevel(PrivevioAchievementsIDs id, int hits, int prize)
    {
        return new QuestBase.QuestLevel { achievementID = id, hitLimit = hits, moneyPrize = prize };
    }

    static void BuildQuestsAndSkills()
    {
        var halfCuts = B.Asset<QuestCombo>("Half Cuts", "comboType", ComboInfo.ComboType.HALF_CUT, "localizationTag", "halfcut",
            "questTitle", "Half and half", "questDescription", "Cut objects in two equal halves", "saverToken", "questHalfcut",
            "questImage", B.Sprite("QuestHalf", 1, 1));
        halfCuts.questLevels = new List<QuestBase.QuestLevel>
        {
            QuestLevel(PrivevioAchievementsIDs.Achievement_01, 3, 10),
            QuestLevel(PrivevioAchievementsIDs.Achievement_02, 10, 25),
            QuestLevel(PrivevioAchievementsIDs.Achievement_03, 25, 50),
        };
        var airborne = B.Asset<QuestCombo>("Airborne", "comboType", ComboInfo.ComboType.AIRBORNE, "localizationTag", "airborne",
            "questTitle", "In the air", "questDescription", "Cut pieces while they fly", "saverToken", "questAirborne",
            "questImage", B.Sprite("QuestAir", 1, 1));
        airborne.questLevels = new List<QuestBase.QuestLevel>
        {
            QuestLevel(PrivevioAchievementsIDs.Achievement_04, 2, 10),
            QuestLevel(PrivevioAchievementsIDs.Achievement_05, 8, 25),
            QuestLevel(PrivevioAchievementsIDs.Achievement_06, 20, 50),
        };
        var colorize = B.Asset<QuestHit>("Colorizer", "layerToCheck", "colorizeHit", "localizationTag", "colorize",
            "questTitle", "Colorizer", "questDescription", "Bring colour to the grey targets", "saverToken", "questColorize",
            "questImage", B.Sprite("QuestColor", 1, 1));
        colorize.questLevels = new List<QuestBase.QuestLevel>
        {
            QuestLevel(PrivevioAchievementsIDs.Achievement_07, 3, 15),
            QuestLevel(PrivevioAchievementsIDs.Achievement_08, 12, 30),
            QuestLevel(PrivevioAchievementsIDs.Achievement_09, 30, 60),
        };
        var mouse = B.Asset<QuestHit>("Mouse Hunter", "layerToCheck", "mouseHit", "localizationTag", "mouse",
            "questTitle", "Mouse hunter", "questDescription", "Hit the mouse with a piece", "saverToken", "questMouse",
            "questImage", B.Sprite("QuestMouse", 1, 1));
        mouse.questLevels = new List<QuestBase.QuestLevel>
        {
            QuestLevel(PrivevioAchievementsIDs.Achievement_10, 1, 10),
            QuestLevel(PrivevioAchievementsIDs.Achievement_11, 5, 25),
            QuestLevel(PrivevioAchievementsIDs.Achievement_12, 15, 50),
        };
        Quests = new QuestBase[] { halfCuts, airborne, colorize, mouse };

        Skills = new Skill[]
        {
            B.Asset<ComboSkill>("Bullet Time", "skillName", "Bullet time", "description", "Slow motion cuts count as combos",
                "comboToUnlock", ComboInfo.ComboType.MATRIX),
            B.Asset<HitSkill>("Mouse Hit", "skillName", "Mouse hit", "description", "Pieces can hit the mouse", "hitLayer", "mouseHit"),
            B.Asset<NormalSkill>("Steady Hand", "skillName", "Steady hand", "description", "A calm blade"),
        };
    }
}
