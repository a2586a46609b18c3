// The level scenes the game modes name: the table, the spawn point, the blade margins, the cut rule, the reach
// bounds and what a mode adds (targets, colorize, thrower, followers, belt).
using System;
using System.Reflection;
using AdvancedInspector;
using Lean;
using UnityEngine;
using UnityEngine.Events;

static partial class Scenes
{
    const float TableTop = -3.5f;

    /// <summary>The parts every level has; the cut module is of the level's kind.</summary>
    static GameObject Level<TCut>(string name, bool ignoreMissHit = false) where TCut : CutModule
    {
        GameObject root = B.Go(name);
        Transform r = root.transform;

        GameObject table = B.Go("Table", r, new Vector3(0, TableTop - 0.5f, 0));
        table.tag = "Table";
        table.layer = Content.Layer("table");
        B.Add<SpriteRenderer>(table).sprite = B.Sprite("Table", 12, 1, new Color(0.5f, 0.35f, 0.2f));
        B.Add<BoxCollider2D>(table).size = new Vector2(12, 1);
        B.Add<Rigidbody2D>(table).bodyType = RigidbodyType2D.Static;
        var tableAnimator = B.Add<Animator>(table);
        B.Add<TableWobble>(table, "tableAnimator", tableAnimator, "wobbleTrigger", "wobble");
        var scales = (UDictionary<int, float>)Activator.CreateInstance(
            typeof(ScaleTable).GetNestedType("IntFloatDict", BindingFlags.NonPublic), true);
        scales[4] = 0.9f;
        scales[8] = 0.8f;
        scales[12] = 0.7f;
        B.Add<ScaleTable>(B.Go("TableScale", r), "tableTransform", table.transform, "levelScale", scales);

        GameObject spawn = B.Go("SpawnPoint", r, new Vector3(0, TableTop + 1.5f, 0));
        B.Add<SpawnModule>(spawn, "spawnTransform", spawn.transform);

        GameObject reach = B.Go("Reach", r, new Vector3(0, -1, 0));
        reach.layer = Content.Layer("bounds");
        var bounds = B.Add<BoxCollider2D>(reach);
        bounds.size = new Vector2(13, 8);
        bounds.isTrigger = true;
        B.Add<OutOfReachModule>(reach, "fadeFragments", true, "bounds", bounds);

        GameObject offsets = B.Go("BladeOffset", r);
        B.Add<BladeOffsetModule>(offsets, "topMargin", B.Go("Top", offsets.transform, new Vector3(0, 2, 0)).transform,
            "bottomMargin", B.Go("Bottom", offsets.transform, new Vector3(0, TableTop, 0)).transform,
            "leftMargin", B.Go("Left", offsets.transform, new Vector3(-4, 2, 0)).transform,
            "rightMargin", B.Go("Right", offsets.transform, new Vector3(4, 2, 0)).transform,
            "sidePadding", 1f, "topPadding", 3f, "bottomOffset", 0f);

        // The warm-up cut of the first round happens far to the right, out of sight.
        GameObject cut = B.Go("CutModule", r);
        B.Add<TCut>(cut, "layerToCut", (LayerMask)LayerMask.GetMask("sliceable"),
            "initCiachStart", B.Go("InitCutStart", cut.transform, new Vector3(40, 5, 0)).transform,
            "initCiachEnd", B.Go("InitCutEnd", cut.transform, new Vector3(40, -5, 0)).transform,
            "ignoreMissHit", ignoreMissHit, "parentForce", 300f, "childForce", 250f, "childTorque", 50f, "pointsForCut", 1);

        B.Add<ShootingModule>(B.Go("ShootingModule", r), "layersToEnable", (LayerMask)LayerMask.GetMask("colorizeHit", "mouseHit", "coin"));
        return root;
    }

    static void BuildLevel(string name)
    {
        Level<CutModule>(name);
    }

    static void BuildEndless()
    {
        Level<CutModule>(Endless, true);
    }

    static void BuildLeftRight()
    {
        Level<CutScript_leftRight>(LeftRight);
    }

    /// <summary>The belt: small pieces drop through it (the belt cut rule moves them to a layer the table ignores).</summary>
    static void BuildBelt()
    {
        GameObject root = Level<CutScript_tasma>(Belt);
        GameObject rollers = B.Go("Rollers", root.transform, new Vector3(0, TableTop - 1.2f, 0));
        B.Add<SpriteRenderer>(rollers).sprite = B.Sprite("Rollers", 12, 0.4f, Color.gray);
        B.Add<Wobble>(rollers);
    }

    /// <summary>
    /// Target practice: grey targets beside the table that pieces colour in, a mouse that runs off when hit, a
    /// target that brings one more object, a thrower and a balloon tethered to the table.
    /// </summary>
    static void BuildTargets()
    {
        GameObject root = Level<CutModule>(Targets);
        Transform r = root.transform;
        B.Add<ColorizeMainModule>(B.Go("ColorizeMainModule", r), "moduleEnabled", true);

        for (int i = 0; i < 4; i++)
        {
            float x = i < 2 ? -7.5f - i * 1.5f : 7.5f + (i - 2) * 1.5f;
            GameObject target = Target("ColorTarget" + i, r, new Vector3(x, TableTop - 0.5f, 0), "colorizeHit", new Color(0.6f, 0.6f, 0.6f), false);
            B.Add<Colorize>(target, "colorizeParticlesPrefab", Content.ColorizeParticles, "timeToComplete", 3f);
        }

        GameObject mouse = Target("Mouse", r, new Vector3(-6.5f, TableTop + 0.5f, 0), "mouseHit", new Color(0.5f, 0.5f, 0.6f), true);
        var mouseAnimator = B.Need<Animator>(mouse);
        mouseAnimator.runtimeAnimatorController = new RuntimeAnimatorController { name = "MouseRun" };
        mouseAnimator.runtimeAnimatorController.behaviours = new StateMachineBehaviour[]
        {
            B.Asset<RandomAnimatorTime>("RandomRunSpeed", "Min", 0.7f, "Max", 1.4f)
        };
        B.Add<EyesBlink>(mouse, "_anim", mouseAnimator);
        B.Add<AnimatorSpeed>(mouse, "startAt", 0.25f, "animSpeed", 1.5f);

        GameObject bonus = Target("BonusTarget", r, new Vector3(6.5f, TableTop + 0.5f, 0), "colorizeHit", Color.cyan, false);
        var additional = B.Add<AdditionalSliceable>(bonus, "prefabReference", Content.Sliceables["Tomato"]);
        var hit = (UnityEvent)B.Get(bonus.GetComponent<ShootingTarget>(), "hitAction");
        hit.AddListener(additional.AddSliceable);
        hit.AddListener(additional.Vanish);

        GameObject thrower = B.Go("Thrower", r, new Vector3(9, TableTop + 1, 0));
        B.Add<RandomRzucacz>(thrower, "pool", B.Pool(thrower.transform, "Throws", Content.Sliceables["Apple"].gameObject, 1), "delay", 8);

        // A balloon on a string: its body is kept within reach of the anchor, its shadow follows it on the floor.
        GameObject anchor = B.Go("BalloonAnchor", r, new Vector3(-4, TableTop, 0));
        GameObject balloon = B.Go("Balloon", r, new Vector3(-4, TableTop + 3, 0));
        B.Add<SpriteRenderer>(balloon).sprite = B.Sprite("Balloon", 1, 1.3f, Color.magenta);
        var balloonBody = B.Add<Rigidbody2D>(balloon, "gravityScale", -0.1f);
        B.Add<RigidbodyDistance>(balloon, "rg2d", balloonBody, "_transform", anchor.transform, "maxDistance", 3f);
        GameObject shadow = B.Go("BalloonShadow", r, new Vector3(-4, TableTop - 1, 0));
        B.Add<SmoothFollowObject>(shadow, "transformToFollow", balloon.transform, "axis", new Vector3(1, 0, 0),
            "offset", new Vector3(0, TableTop - 1, 0));
    }

    /// <summary>A static target on a hit layer: pieces hitting it fast enough give points and a coin.</summary>
    static GameObject Target(string name, Transform parent, Vector3 position, string layer, Color color, bool destroyed)
    {
        GameObject go = B.Go(name, parent, position);
        go.layer = Content.Layer(layer);
        B.Add<SpriteRenderer>(go).sprite = B.Sprite(name, 1, 1, color);
        B.Add<BoxCollider2D>(go).size = new Vector2(1, 1);
        B.Add<Rigidbody2D>(go).bodyType = RigidbodyType2D.Static;
        B.Need<ShootingTarget>(go, "once", true, "alert", Content.Alert.GetComponent<CustomAlert>(), "collisionTriggerSpeed", 2f,
            "destroyedOnCollision", destroyed, "collisionGivesPoints", true, "collisionGivesMoney", true,
            "layerMask", (LayerMask)LayerMask.GetMask("sliceable", "cutIgnoreCollision", "blade"), "pointsForCollision", 100,
            "vanishEffect", Content.VanishEffect, "moneyForCollision", 1);
        return go;
    }
}
