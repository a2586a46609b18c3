/*
 * Plays Mode0 through TestHost scripts and direct calls to check a round from loading to game
 * over: tutorial and countdown, slicing that keeps area and scores, combo thresholds, leaving with
 * Back at awkward moments, health limits, and how an empty cut ends the round or costs health
 * depending on ignoreMissHit. Round and CutAt give tests a started round and a cut at a chosen x.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using S = CustomGameManager.GameStates;

public class RoundTests
{
    /// <summary>
    /// Same tap pattern as the first test, with 3 s after the last tap for the countdown.
    /// </summary>
    static readonly string[] Tutorial = { "wait 3", "tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 3" };

    /// <summary>
    /// The caller owns the returned host and disposes it with using, as with a new TestHost.
    /// </summary>
    static TestHost Round(string mode = "Mode0", string play = "PlayLevel")
    {
        var run = new TestHost();
        run.Run("wait 2", "click " + mode + " Press", "wait 1", "click " + play + " Press");
        run.Run(Tutorial);
        return run;
    }

    static CustomGameManager Game => CustomGameManager.Instance;
    static PointsManager Points => CustomGameManager.Instance.PointsManager;
    static CutModule Cutter => Object.FindObjectOfType<CutModule>();

    /// <summary>
    /// A vertical stroke from y 5 down to y -5 at the given x, sent straight to the scene's
    /// CutModule without any tap.
    /// </summary>
    static void CutAt(float x) => Cutter.Cut(new Vector3(x, 5, 0), new Vector3(x, -5, 0));

    [Fact]
    public void LevelLoadsBehindLoadingWindowThenTutorialAndCountdownStartPlay()
    {
        using var run = new TestHost();
        Assert.Contains("[LevelsNormal] Choose your products | Play | 0 | Play | 0 | Buy |", run.Run("wait 2", "click Mode0 Press", "wait 1", "show"));
        string s = run.Run("click PlayLevel Press", "wait 3", "show");
        Assert.Contains("[Loading]", s);
        Assert.Contains("[Tutorial]", s);
        Assert.Contains("round TUTORIAL", s);
        // The active scene must already be the chosen level's scene while the tutorial is shown.
        Assert.Equal(LevelManager.Instance.CurrentLevel.SceneId, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        s = run.Run("tap", "wait 0.3", "tap", "wait 0.3", "tap", "wait 1.3", "show");
        Assert.DoesNotContain("[Loading]", s);
        Assert.Contains("[Countdown]", s);
        Assert.Contains("round PLAY, points 0", run.Run("wait 2", "show"));
    }

    [Fact]
    public void TapCutsObjectIntoPiecesKeepingItsAreaAddsPointsAndNextObjectComes()
    {
        using var run = Round();
        float whole = 0, pieces = 0;
        SpriteSlicer2D.OnSpriteSliced += i =>
        {
            whole += i.SlicedObject.GetComponent<SliceableObject>().BoundsSize;
            foreach (GameObject c in i.ChildObjects)
                pieces += c.GetComponent<SliceableObject>().BoundsSize;
        };
        string s = run.Run("wait 0.45", "tap", "wait 0.833", "show");
        Assert.Contains("[slice] Tomato 1 cut into 2 pieces", s);
        // The sliced Tomato 1 has BoundsSize 4 and its two pieces must add up to the same 4 within
        // three decimals, so slicing neither loses nor adds area.
        Assert.Equal(4f, whole, 3);
        Assert.Equal(whole, pieces, 3);
        Assert.Contains("[Points] 1 | x2 | 1/3 | Next", s);
        // Health is drained but not empty; the second tomato raises points from 1 to 3 and the
        // counter from 1/3 to 2/3.
        Assert.InRange(Points.Health, 1, 99);
        Assert.Contains("[Points] 3 | x2 | 2/3 | Next", run.Run("wait 1.717", "tap", "wait 0.833", "show"));
    }

    [Fact]
    public void EmptyCutEndsRoundWithTallyAndHighScoreIsKeptAfterRestart()
    {
        using var run = Round();
        string s = run.Run("wait 0.45", "tap", "wait 0.833", "wait 2.583", "tap", "wait 2", "show");
        Assert.Contains("EMPTY_CUT", s);
        Assert.Contains("[platform] SubmitLeaderboardScore Privevio_Leaderboard 1", s);
        Assert.Contains("[GameOver] Game over | Slice | 1 |", s);
        Assert.Contains("round GAME_ENDED, points 1", s);
        run.Boot();
        Assert.Contains("Classic | 1 |", run.Run("wait 2", "show"));
    }

    [Theory]
    [InlineData(0, 0.09f, "HALF_CUT")]
    [InlineData(0, 0.11f, "")]
    [InlineData(0, 0.6f, "PERFECT_III")]
    [InlineData(4, 0f, "SMALL_CUT HALF_CUT PERFECT_III PERFECT_III")]
    public void CutCombosFollowHalfAndSmallCutThresholdsAndTwoOrMoreShowPopup(int product, float x, string combos)
    {
        using var run = Round();
        SliceableObject prefab = LevelManager.Instance.CurrentGameMode.Products[product].ObjectPrefab;
        Object.Instantiate(prefab, new Vector3(-4, -3, 0), Quaternion.identity);
        var fired = new List<string>();
        ComboManager.OnComboFired += (o, t) => fired.Add(t.ToString());
        // Each prefab sits at x -4 and is cut at -4 + x: for product 0 an offset of 0.09 fires
        // HALF_CUT and 0.11 fires nothing, so the half-cut limit lies between them, and 0.6 fires
        // PERFECT_III; product 4 cut at its centre fires four combos, and combo text shows only
        // when more than one fired.
        CutAt(-4 + x);
        Assert.Equal(combos, string.Join(" ", fired));
        Assert.Equal(fired.Count > 1, run.Run("show").Contains("[ComboText]"));
    }

    [Fact]
    public void BackInTheTutorialLeavesToMenuWithoutLoaderAndTheNextRoundHasOneSetOfStatHandlers()
    {
        using var run = new TestHost();
        run.Run("wait 2", "click Mode0 Press", "wait 1", "click PlayLevel Press", "wait 3");
        Assert.DoesNotContain("[Loading]", run.Run("key Escape", "wait 2", "show"));
        run.Run("click Mode0 Press", "wait 1", "click PlayLevel Press");
        run.Run(Tutorial);
        // Only one OnComboFired handler may belong to a CustomGameManager, so the handlers of the
        // round left during the tutorial must be gone.
        Assert.Single(ComboManager.OnComboFired.GetInvocationList(), d => d.Target is CustomGameManager);
    }

    [Fact]
    public void BackRightAfterRestartLeavesToMenuAndTheNextLevelLoads()
    {
        using var run = Round();
        Game.GameShouldEnd(CustomGameManager.EndCause.EMPTY_CUT);
        // Escape right after Restart must still reach the menu with normal time, no scene change
        // in progress and one scene loaded, and the next level must then load.
        run.Run("wait 3", "click Restart Press", "key Escape", "wait 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(SceneLoader.IsChangingScene);
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.sceneCount);
        Assert.Contains("round TUTORIAL", run.Run("click Mode0 Press", "wait 1", "click PlayLevel Press", "wait 3", "show"));
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName(LevelManager.Instance.CurrentLevel.SceneId).IsValid());
    }

    [Fact]
    public void BackPopsDestroyedWindowsThenAsksToQuit()
    {
        using var run = new TestHost();
        run.Run("wait 2", "click Knives Press", "wait 1");
        // The Knives window is destroyed directly; the two Escapes that follow must log no
        // exception and end at the quit prompt.
        Object.Destroy(GameHost.Walk().First(t => t.name == "Knives" && t.GetComponent<Window>()).gameObject);
        string log = run.Run("wait 0.1", "key Escape", "wait 0.1", "key Escape", "wait 1", "show");
        Assert.DoesNotContain("Exception", log);
        Assert.Contains("[CloseApp]", log);
    }

    [Fact]
    public void HealingPassesMaxUntilNextDrainClampsAndEmptyHealthEndsRound()
    {
        using var run = Round();
        // Heal is not capped, so 500 more lifts health above 500, but the next RemoveHealth(1)
        // clamps to 100 rather than leaving 499 or more; draining 1000 then gives 0 and GAMEOVER,
        // which pause and resume do not undo, with TIME_UP as the cause.
        Points.Heal(500);
        Assert.True(Points.Health > 500);
        Points.RemoveHealth(1);
        Assert.Equal(100, Points.Health);
        Points.RemoveHealth(1000);
        Assert.Equal(0, Points.Health);
        Assert.Equal(S.GAMEOVER, Game.GameState);
        run.Run("click PauseButton Press", "click Resume Press");
        Assert.Equal(S.GAMEOVER, Game.GameState);
        Assert.Contains("[GameOver]", run.Run("wait 2", "show"));
        Assert.Contains("TIME_UP", run.Output.ToString());
    }

    [Theory]
    [InlineData(false, 100, true)]
    [InlineData(true, 100, false)]
    [InlineData(true, 40, true)]
    public void EmptyCutEndsRoundOrCostsHealthWhereMissesAreIgnored(bool ignore, int health, bool ends)
    {
        using var run = Round();
        UnityEngine.Engine.Set(Cutter, "ignoreMissHit", ignore);
        Points.RestoreHealth();
        // Sets the starting health, 100 - 60 = 40 in the last row; an ignored miss must take at
        // least 40, so 100 leaves at most 60 and the round goes on, while 40 leaves 0 and the
        // round ends.
        Points.RemoveHealth(100 - health);
        Points.ComboCombinator.AddComboMultipler(3);
        float size = Camera.main.orthographicSize;
        CutAt(-5);
        Assert.Equal(CutModule.CutType.EMPTY, Cutter.PreviousCut);
        Assert.Equal(ends ? S.GAMEOVER : S.PLAY, Game.GameState);
        run.Run("wait 0.3");
        string log = run.Output.ToString();
        Assert.Contains("PlaySound miss", log);
        // In every row the miss plays its sound, zooms the camera below 90% of its size and slows
        // time within 0.3 s; two seconds later the size is back within two decimals.
        Assert.True(Camera.main.orthographicSize < size * 0.9f && Time.timeScale < 1);
        if (ignore)
        {
            // An ignored miss also resets the x3 multiplier set above to 1.
            Assert.Equal(1, Points.ComboCombinator.ComboMultipler);
            Assert.InRange(Points.Health, 0, health - 40);
        }
        // EMPTY_CUT is logged exactly when the round ends and TIME_UP never, even when the ignored
        // miss drains health to 0.
        Assert.Equal(ends, log.Contains("EMPTY_CUT"));
        Assert.DoesNotContain("TIME_UP", log);
        run.Run("wait 2");
        Assert.Equal(size, Camera.main.orthographicSize, 2);
    }

    [Fact]
    public void PauseHoldsTimeWhileAMissSlowsIt()
    {
        using var run = Round();
        UnityEngine.Engine.Set(Cutter, "ignoreMissHit", true);
        CutAt(-5);
        // The miss slows time, but a pause must hold timeScale at 0 through 2 s, and after Resume
        // it returns to 1 with nothing frozen.
        run.Run("click PauseButton Press", "wait 2");
        Assert.Equal(0f, Time.timeScale);
        run.Run("click Resume Press", "wait 2");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Bullettime.Instance.IsFreezed);
    }

    [Fact]
    public void LeftRightIgnoresMissesAndBadObjectEndsRoundOnlyOnce()
    {
        using var run = Round("Mode3", "PlayProduct#2");
        Assert.IsType<CutScript_leftRight>(Cutter);
        float health = Points.Health;
        // In left-right a miss at -5 changes neither state nor health, while a cut at 0 ends the
        // round; the later GameShouldEnd(EMPTY_CUT) is ignored, so the log names UNSPECIFIED,
        // never EMPTY_CUT, and has no miss sound.
        CutAt(-5);
        Assert.Equal(S.PLAY, Game.GameState);
        Assert.Equal(health, Points.Health);
        CutAt(0);
        Assert.Equal(S.GAMEOVER, Game.GameState);
        Game.GameShouldEnd(CustomGameManager.EndCause.EMPTY_CUT);
        Assert.Contains("[GameOver]", run.Run("wait 3", "show"));
        string log = run.Output.ToString();
        Assert.Contains("UNSPECIFIED", log);
        Assert.DoesNotContain("EMPTY_CUT", log);
        Assert.DoesNotContain("PlaySound miss", log);
    }
}
