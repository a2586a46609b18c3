/*
 * Plays rounds of the numbered menu modes through TestHost scripts and checks their rules: target
 * practice scoring and colouring, the belt's layer split of cut pieces, misses in left-right,
 * which bodies a shooting target counts, table scale per difficulty and bullet time easing out.
 * Find and GameHost.Walk reach scene objects between script steps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ModesTests
{
    // From the menu into a round of mode N, past the three tutorial taps; then `wait` seconds of sweeping.
    static string Round(TestHost run, int mode, string wait) =>
        run.Run("wait 2", "click Mode" + mode + " Press", "wait 1", "click PlayLevel Press", "wait 5", "tap", "tap", "tap", "wait " + wait);

    /// <summary>
    /// FirstOrDefault gives null when no active object has the name, so a caller reading .transform
    /// fails with NullReferenceException rather than an assertion.
    /// </summary>
    static GameObject Find(string name) =>
        GameHost.Walk().Where(t => t.gameObject.activeInHierarchy && t.name == name).Select(t => t.gameObject).FirstOrDefault();

    [Fact]
    public void TargetPracticePiecesHitTargetsForPointsMoneyQuestAndColour()
    {
        using var run = new TestHost();
        Round(run, 1, "3.7");
        string log = run.Run("tap", "wait 3", "pos ColorTarget2", "pos BonusTarget", "pos \"Tomato 1\"", "show");
        // Splitting on a marker that occurs k times gives k + 1 parts, so Length > 3 needs at
        // least three +100 alerts; with only two the array has 3 parts and the check fails.
        Assert.True(log.Split("Alert: +100").Length > 3, log);
        Assert.Contains("money 4", log);
        Assert.True(CustomGameManager.Instance.PointsManager.Points >= 300, log);
        Assert.Contains("Quest completed! | Colorizer", log);
        Assert.Contains("ColorTarget2 at (7.5, -4.0, 0.0), layer colorizeHit, material Fading", log);
        Assert.DoesNotContain("BonusTarget at", log);
        Assert.Contains("Tomato 1 at (0.0,", log);
        // Three seconds later the hit ColorTarget2 has gone from the Fading to the Colour
        // material, while ColorTarget0, never hit, still shows Gray.
        log = run.Run("wait 3", "pos ColorTarget2", "pos ColorTarget0", "wait 12", "show");
        Assert.Contains("ColorTarget2 at (7.5, -4.0, 0.0), layer colorizeHit, material Colour", log);
        Assert.Contains("ColorTarget0 at (-7.5, -4.0, 0.0), layer colorizeHit, material Gray", log);
        Assert.Contains("Colorize | 3 | 3 | Mouse | 1 |", log);
    }

    [Fact]
    public void BeltMovesTheSmallerPieceToTheIgnoredLayer()
    {
        using var run = new TestHost();
        Round(run, 2, "3.2");
        Assert.Contains("Sausage 1 cut into 2", run.Run("tap", "wait 0.5"));
        // Only pieces within 6 units of the centre are kept and sorted by BoundsSize ascending, so
        // the first layer name is the smaller piece's; the array check also demands exactly two
        // such pieces.
        var pieces = GameHost.Walk().Select(t => t.GetComponent<SliceableObject>())
            .Where(s => s != null && s.gameObject.activeInHierarchy && Mathf.Abs(s.transform.position.x) < 6)
            .OrderBy(s => s.BoundsSize).Select(s => LayerMask.LayerToName(s.gameObject.layer)).ToArray();
        Assert.Equal(new[] { "cutIgnoreCollision", "sliceable" }, pieces);
    }

    [Fact]
    public void LeftRightMissCostsNoHealthAndKeepsTheRound()
    {
        using var run = new TestHost();
        Round(run, 3, "3.1");
        PointsManager points = CustomGameManager.Instance.PointsManager;
        float before = points.Health;
        string log = run.Run("tap", "wait 0.15", "pos Blade_Kitchen(Clone)", "wait 0.35");
        Assert.Contains("Blade_Kitchen(Clone) at (-1.7, -0.5", log);
        Assert.DoesNotContain("cut into", log);
        Assert.True(points.Health >= before, points.Health + " < " + before);
        Assert.Equal(CustomGameManager.GameStates.PLAY, CustomGameManager.Instance.GameState);
    }

    [Fact]
    public void TargetCountsOnlyEnabledMaskedFastBodiesAndOnlyOnce()
    {
        using var run = new TestHost();
        Round(run, 1, "1");
        int hits = 0;
        ShootingTarget.OnTargetHit += t => hits++;
        ShootingModule module = ModuleBase<ShootingModule>.Instance;
        LayerMask enabled = module.LayersToEnable;

        // A body sliding left from beside the table into ColorTarget0 (or ColorTarget1 behind it).
        void Throw(string layer, float speed, float x = -6.5f)
        {
            var go = new GameObject("Probe") { layer = LayerMask.NameToLayer(layer) };
            go.transform.position = new Vector3(x, -4f, 0);
            go.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
            var body = go.AddComponent<Rigidbody2D>();
            body.gravityScale = 0;
            body.velocity = new Vector2(-speed, 0);
            run.Run("wait 1");
            Object.Destroy(go);
        }

        // With only mouseHit enabled, even a fast sliceable probe started at -8.25 must not count,
        // tying the count to LayersToEnable; the mask read earlier is then put back.
        module.LayersToEnable = LayerMask.GetMask("mouseHit");
        Throw("sliceable", 6, -8.25f);
        Assert.Equal(0, hits);
        module.LayersToEnable = enabled;
        // On the restored mask a slow sliceable probe and a fast Default probe leave the count at
        // zero; the fast cutIgnoreCollision probe counts once, and a later fast sliceable probe
        // adds nothing.
        Throw("sliceable", 1);
        Throw("Default", 6);
        Assert.Equal(0, hits);
        Throw("cutIgnoreCollision", 6);
        Assert.Equal(1, hits);
        Throw("sliceable", 6);
        Assert.Equal(1, hits);
    }

    [Fact]
    public void TableScaleFollowsLevelsWithAnEntryOnly()
    {
        using var run = new TestHost();
        Round(run, 0, "1");
        run.Run("click PauseButton Press");
        Transform table = Find("Table").transform;
        float Scale(int level)
        {
            BladesManager.Instance.CurrentDifficulty = level;
            run.Run("wait 0.1");
            return table.localScale.x;
        }
        // Level 6 must keep the 0.9 set at level 4 while level 8 gives 0.8; the third argument is
        // the number of decimal places compared.
        Assert.Equal(0.9f, Scale(4), 3);
        Assert.Equal(0.9f, Scale(6), 3);
        Assert.Equal(0.8f, Scale(8), 3);
    }

    [Fact]
    public void BulletTimeEasesBackToNormalSpeed()
    {
        using var run = new TestHost();
        run.Run("wait 2");
        Bullettime.Instance.StartBulletTime(2);
        // Right after StartBulletTime the scale is 0.2; it must be rising but below 1 after 0.3 s,
        // and exactly 1 after 3 s more.
        Assert.Equal(0.2f, Time.timeScale, 3);
        run.Run("wait 0.3");
        Assert.InRange(Time.timeScale, 0.3f, 0.99f);
        run.Run("wait 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime, 4);
        Assert.False(Bullettime.IsBulletTime);
    }
}
