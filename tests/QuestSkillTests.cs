/*
 * Checks quests and skills through TestHost scripts and direct calls: completing the mouse quest
 * raises platform, analytics and popup messages, its prize is collected once and progress survives
 * Boot, hit counts cap at each level's limit, disabled quests leave the list, save names are
 * cleaned, and skills gate combos and mouse-layer hits while their popup holds the round.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class QuestSkillTests
{
    /// <summary>
    /// Menu-to-level script; tests that already ran wait 2 use Skip(1) to drop it.
    /// </summary>
    static readonly string[] StartLevel = { "wait 2", "click Play Press", "wait 1", "click PlayLevel Press", "wait 4" };

    /// <summary>
    /// Reads the private quests array by reflection; if that field were renamed, GetField would
    /// return null and this would throw NullReferenceException instead of failing an assertion.
    /// </summary>
    static QuestBase[] AllQuests() => (QuestBase[])typeof(QuestManager)
        .GetField("quests", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(QuestManager.Instance);

    /// <summary>
    /// ANDs the mask with the mouseHit bit; a nonzero result means mouse hits are among
    /// LayersToEnable.
    /// </summary>
    static bool MouseLayerOn() => (ModuleBase<ShootingModule>.Instance.LayersToEnable.value & LayerMask.GetMask("mouseHit")) != 0;

    [Fact]
    public void RoundMovesQuestToLimitWithPopupThenPrizeIsCollectedAndProgressKept()
    {
        using var run = new TestHost();
        string log = run.Run("wait 2", "click Mode1 Press", "wait 1", "click PlayLevel Press", "wait 4",
            "tap", "wait 0.2", "tap", "wait 0.2", "tap", "wait 3", "tap", "wait 1.3", "tap", "wait 3", "show");
        Assert.Contains("[platform] UnlockAchievement Achievement_10", log);
        Assert.Contains("[analytics] achievement Achievement_10", log);
        Assert.Contains("[QuestAchieved] Quest completed! | Mouse hunter", log);

        string list = run.Run("click ToMenu Press", "wait 2", "click Quests Press", "wait 1", "show");
        Assert.Contains("Quests | 1/12 | Half and half | Cut objects in two equal halves | 1/3 |", list);
        Assert.Contains("| 10 | Mouse hunter | Hit the mouse with a piece | 1/1 |", list);
        var stars = GameHost.Walk().Select(t => t.GetComponent<EnableDisableStar>()).Where(s => s != null).ToArray();
        // Exactly one of the twelve stars, the tenth, is expected lit after this single
        // completion.
        Assert.Equal(new[] { false, false, false, false, false, false, false, false, false, true, false, false }, stars.Select(s => s.IsOn));

        int money = MoneyManager.Instance.MoneyAmount;
        // RewardButton is pressed twice but money must grow by only 10, and Mouse hunter must move
        // on to a level showing 0/5.
        list = run.Run("click RewardButton Press", "click RewardButton Press", "wait 1", "show");
        Assert.Equal(money + 10, MoneyManager.Instance.MoneyAmount);
        Assert.Contains("Mouse hunter | Hit the mouse with a piece | 0/5 |", list);

        run.Boot();
        list = run.Run("wait 2", "click Quests Press", "wait 1", "show");
        Assert.Contains("Quests | 1/12 | Half and half | Cut objects in two equal halves | 1/3 |", list);
        Assert.Contains("Mouse hunter | Hit the mouse with a piece | 0/5 |", list);
        Assert.Equal(money + 10, MoneyManager.Instance.MoneyAmount);
    }

    [Fact]
    public void HitsCapAtLimitAndUncollectedLevelStaysCurrent()
    {
        using var run = new TestHost();
        run.Run("wait 2");
        QuestBase mouse = QuestManager.Instance.Quests[3];
        for (int i = 0; i < 3; i++)
            mouse.IncrementByOne();
        // Three increments on the first level, whose limit shows as 1/1, leave hitCount at 1, and
        // until its prize is collected GetFirstUncompleted still returns it; the later single
        // increment giving 1, not 3, shows the extra hits were not carried over.
        Assert.Equal(1, mouse.questLevels[0].hitCount);
        Assert.Same(mouse.questLevels[0], mouse.GetFirstUncompleted());
        mouse.CollectPrize();
        mouse.IncrementByOne();
        Assert.Equal(1, mouse.questLevels[1].hitCount);

        // The second level's prize is the one shown and collected.
        for (int i = 0; i < 4; i++)
            mouse.IncrementByOne();
        // One hit after collecting plus these four makes 5, so the list must offer the second
        // level's prize of 25.
        int money = MoneyManager.Instance.MoneyAmount;
        Assert.Contains("| 25 | Mouse hunter |", run.Run("click Quests Press", "wait 1", "show"));
        run.Run("click RewardButton Press", "wait 1");
        Assert.Equal(money + 25, MoneyManager.Instance.MoneyAmount);
    }

    [Fact]
    public void QuestListCountsOnlyEnabledQuests()
    {
        using var run = new TestHost();
        run.Run("wait 2");
        // With the second quest's isEnabled cleared, the header must read 0/9 and In the air must
        // be gone.
        UnityEngine.Engine.Set(AllQuests()[1], "isEnabled", false);
        string list = run.Run("click Quests Press", "wait 1", "show");
        Assert.Contains("Quests | 0/9 | Half and half", list);
        Assert.DoesNotContain("In the air", list);
    }

    [Fact]
    public void SaverTokenIsCleanedOnceAndNamesTheSaveFile()
    {
        using var run = new TestHost();
        run.Run("wait 2");
        QuestBase quest = AllQuests()[0];
        quest.SaverToken = "half cut/1";
        // Space and slash become underscores and _Questsave is appended once; Save(false) must
        // then create a file of exactly that name in DataDir.
        Assert.Equal("half_cut_1_Questsave", quest.SaverToken);
        Assert.Equal("half_cut_1_Questsave", quest.SaverToken);
        quest.Save(false);
        Assert.True(File.Exists(Path.Combine(run.DataDir, "half_cut_1_Questsave")));
    }

    [Fact]
    public void SkillsPopupHoldsTheRoundUntilClosedAndSkillsApply()
    {
        using var run = new TestHost();
        Assert.Contains("[SkillsPopup] Bullet time Slow motion cuts count as combos", run.Run("wait 2", "click SkillsButton Press", "show"));
        // Starting the level with the skills popup open must show no tutorial, yet the skills
        // already apply: MATRIX is enabled and mouseHit is in the shooting mask; only Ok lets the
        // tutorial appear.
        string shown = run.Run(StartLevel.Skip(1).Append("show").ToArray());
        Assert.DoesNotContain("[Tutorial]", shown);
        Assert.True(CustomGameManager.Instance.ComboManager.Combos[ComboInfo.ComboType.MATRIX].EnableCombo);
        Assert.True(MouseLayerOn());
        shown = run.Run("click Ok Press", "wait 1", "show");
        Assert.Contains("[Tutorial]", shown);
        Assert.DoesNotContain("[SkillsPopup]", shown);
    }

    [Fact]
    public void LockedSkillsKeepTheirComboFromFiringAndTheirLayerOff()
    {
        using var run = new TestHost();
        run.Run("wait 2");
        // With the first two skills switched off, MATRIX must not fire and mouseHit stays off the
        // mask, while HALF_CUT still fires once.
        UnityEngine.Engine.Set(SkillsManager.Instance.Skills[0], "enabled", false);
        UnityEngine.Engine.Set(SkillsManager.Instance.Skills[1], "enabled", false);
        run.Run(StartLevel.Skip(1).ToArray());
        int fired = 0;
        ComboManager.OnComboFired += (c, t) => fired++;
        CustomGameManager.Instance.ComboManager.OnCombo(ComboInfo.ComboType.MATRIX, Vector3.zero);
        Assert.Equal(0, fired);
        Assert.False(MouseLayerOn());
        CustomGameManager.Instance.ComboManager.OnCombo(ComboInfo.ComboType.HALF_CUT, Vector3.zero);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void NewHighScoreIsSubmittedAndLeaderboardButtonOpensPlatformUi()
    {
        using var run = new TestHost();
        Assert.Contains("[platform] ShowLeaderboardsUI", run.Run("wait 2", "click LeaderboardButton Press"));
        // The script plays a short round whose score of 1 must reach the leaderboard.
        string log = run.Run(StartLevel.Skip(1).Concat(new[] { "tap", "wait 0.2", "tap", "wait 0.2", "tap", "wait 3.45", "tap", "wait 1", "tap", "wait 3" }).ToArray());
        Assert.Contains("[platform] SubmitLeaderboardScore Privevio_Leaderboard 1", log);
    }
}
