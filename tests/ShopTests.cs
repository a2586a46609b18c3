/*
 * Tests the coin economy end to end through TestHost. Each test boots the game on a fresh data
 * folder, drives it with text commands for clicks, taps and waits, then checks the printed "show"
 * output and the manager singletons. Menu starts a test at the menu with a chosen balance, and
 * PlayRound plays a real round. Saved state is checked by calling Boot again on the same folder.
 * The tests share static singletons and rely on the disabled test parallelization.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    static MoneyManager Money => MoneyManager.Instance;
    static GameMode Mode(int i) => LevelManager.Instance.GameModes[i];
    /// <summary>
    /// True only when a transform with exactly this name is active in the hierarchy, so an inactive
    /// window counts as closed.
    /// </summary>
    static bool Open(string name) => GameHost.Walk().Any(t => t.name == name && t.gameObject.activeInHierarchy);
    /// <summary>
    /// Reads the text of the first transform named "Coins"; First throws if no such transform
    /// exists.
    /// </summary>
    static string Label() => GameHost.Walk().First(t => t.name == "Coins").GetComponent<TMPro.TMP_Text>().text;

    /// <summary>
    /// Waits two seconds before AddMoney and one second after, so each test starts at the menu with
    /// exactly that balance.
    /// </summary>
    static TestHost Menu(int coins)
    {
        var run = new TestHost();
        run.Run("wait 2");
        Money.AddMoney(coins);
        run.Run("wait 1");
        return run;
    }

    // Taps whenever the sweeping blade is over the object on the table, until the round ends.
    static void PlayRound(TestHost run)
    {
        // Enters a level and makes three scripted taps before the loop below starts tapping only
        // on alignment.
        run.Run("click Play Press", "wait 1", "click PlayLevel Press", "wait 4", "tap", "wait 0.5", "tap", "wait 0.5", "tap", "wait 2.5");
        // Capped at 5400 frames and stopped early at GAME_ENDED. Each pass advances by one tap
        // command or one frame, and `since` counts frames since the last tap.
        for (int f = 0, since = 0; f < 5400 && CustomGameManager.Instance.GameState != CustomGameManager.GameStates.GAME_ENDED; f++, since++)
        {
            Transform blade = GameHost.Walk().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.GetComponent<Blade>() && t.position.y < 20);
            // Only whole objects count: names starting with SlicedPiece are skipped, as is
            // anything outside y between -4 and 0 or with |x| of 3 or more.
            Transform obj = GameHost.Walk().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.GetComponent<SliceableObject>()
                && !t.name.StartsWith("SlicedPiece") && t.position.y > -4 && t.position.y < 0 && Mathf.Abs(t.position.x) < 3);
            float top = Object.FindObjectOfType<BladeOffsetModule>().TopMargin.position.y;
            // A tap needs more than 30 frames since the last tap, so one blade sweep gives at most
            // one tap. Example: with top at 5.0 and the object at x 1.0, a blade at (1.1, 4.96)
            // triggers a tap.
            if (since > 30 && blade && obj && blade.position.y >= top - 0.05f && Mathf.Abs(blade.position.x - obj.position.x) < 0.2f)
            {
                run.Run("tap");
                since = 0;
            }
            else
                run.Host.Frames(1);
        }
        run.Run("wait 2");
    }

    [Fact]
    public void CutsSpawnCoinsTheBladePicksUpAndTheProfileIsSavedAtRoundEnd()
    {
        using var run = new TestHost();
        run.Run("wait 2");
        PlayRound(run);
        Assert.True(GameManager.Instance.TotalCuts >= 4);
        Assert.Contains("PlaySound pickup_coin", run.Output.ToString());
        int coins = Money.MoneyAmount;
        Assert.True(coins > 0);
        // The balance must equal what MoneyGiver received, so every coin came from pickups.
        Assert.Equal(coins, MoneyGiver.Instance.ReceivedMoney);
        // The restart reads the same folder, so a matching "money N," line shows the balance was
        // saved. The trailing comma stops 12 from matching 120.
        run.Boot();
        Assert.Contains("money " + coins + ",", run.Run("wait 2", "show"));
    }

    [Fact]
    public void BladeShopBuysAndSelectsAPricedBladeKeptAfterRestartOrOpensMoneyWindow()
    {
        using var run = Menu(5);
        string s = run.Run("click Knives Press", "wait 1", "click NextKnives Press", "wait 1", "show");
        Assert.Contains("[Knives] Blades | 3 | 300 | < | > | Cleaver | 3 |", s);
        // The Cleaver costs 3, so buying it with 5 coins leaves 2 and selects it.
        Assert.Contains("money 2, blade Cleaver", run.Run("click BuyBlade Press", "wait 1", "show"));
        // The next blade can't be bought with 2 coins, so the money window opens and Blades[2]
        // stays locked.
        run.Run("click NextKnives Press", "wait 1", "click BuyBlade Press", "wait 1");
        Assert.True(Open("NotEnoughCoins"));
        Assert.True(BladesManager.Instance.Blades[2].IsLocked);
        Assert.Contains("blade Kitchen Knife", run.Run("click Ok Press", "click Knife_00 Press", "show"));
        Assert.Contains("| < | > | Cleaver |", run.Run("click Knife_01 Press", "show"));
        Assert.Contains("blade Cleaver", run.Run("show"));

        run.Boot();
        Assert.Contains("money 2, blade Cleaver", run.Run("wait 2", "show"));
        Assert.False(BladesManager.Instance.Blades[1].IsLocked);
    }

    [Fact]
    public void ProductAndModeBoughtWithCoinsStayBoughtAndTheProductIsPlayed()
    {
        using var run = Menu(5);
        // This buy leaves exactly 3 coins, which Mode4 then takes, bringing the balance to 0.
        Assert.Contains("Play | 0 | Play | 0 | Play | 0 | Buy | 80", run.Run("click Play Press", "wait 1", "click Buy Press", "wait 1", "show"));
        run.Run("click Back Press", "wait 1", "click Mode4 Press", "wait 1");
        Assert.False(Mode(4).Locked);
        Assert.Equal(0, Money.MoneyAmount);

        run.Boot();
        run.Run("wait 2", "click Play Press", "wait 1", "click PlayProduct#3 Press", "wait 4");
        Assert.False(Mode(4).Locked);
        Assert.Equal("Bread", Mode(0).SelectedProduct.name);
        Assert.True(Open("Bread 1"));
    }

    [Theory]
    [InlineData(3, true)]
    [InlineData(2, false)]
    public void CoinPriceEqualToBalanceBuysAndNeverGoesBelowZero(int coins, bool bought)
    {
        using var run = Menu(coins);
        string s = run.Run("click NextModes Press", "click NextModes Press", "click NextModes Press", "click NextModes Press", "wait 1", "show");
        // While the mode is locked, its page has no Play entry.
        Assert.DoesNotContain("| Play |", s);
        s = run.Run("click Mode4 Press", "wait 1", "show");
        Assert.Equal(!bought, Mode(4).Locked);
        Assert.Equal(bought, s.Contains("| Play |"));
        Assert.Equal(!bought, Open("NotEnoughCoins"));
        Assert.Equal(bought ? 0 : coins, Money.MoneyAmount);
    }

    [Theory]
    [InlineData(BuyIngamePrice.ECurrency.Coins, 7)]
    [InlineData(BuyIngamePrice.ECurrency.Like, 0)]
    public void PriceInCoinsIsZeroForOtherCurrencies(BuyIngamePrice.ECurrency currency, int coins)
    {
        var price = new BuyIngamePrice();
        Engine.Set(price, "currency", currency);
        Engine.Set(price, "priceCoins", 7);
        // PriceCoins gives priceCoins only for the Coins currency, so Like gives 0 even with the
        // field set to 7.
        Assert.Equal(coins, price.PriceCoins);
    }

    [Fact]
    public void ZeroPriceBladesProductsAndFreeModesAreUnlockedOnLoad()
    {
        // With no coins nothing can be bought, so these locks come from loading alone.
        using var run = Menu(0);
        Assert.False(BladesManager.Instance.Blades[0].IsLocked);
        Assert.True(BladesManager.Instance.Blades[1].IsLocked);
        Assert.False(Mode(0).Products[0].IsLocked);
        Assert.True(Mode(0).Products[2].IsLocked);
        Assert.False(Mode(2).Locked);
        Assert.False(Mode(3).Locked);
        Assert.True(Mode(4).Locked);
    }

    [Theory]
    [InlineData(5, true)]
    [InlineData(5, false)]
    [InlineData(6, true)]
    [InlineData(6, false)]
    public void LikeAndRatePagesUnlockOnlyWhenThePlayerLeavesAndComesBackInTime(int mode, bool leaves)
    {
        using var run = Menu(0);
        string s = run.Run("click Mode" + mode + " Press", "wait 1");
        // Each mode opens its own external page through OpenURL.
        Assert.Contains(mode == 5 ? "OpenURL https://www.facebook.com/" : "OpenURL market://", s);
        // Leaving and coming back within about four seconds unlocks the mode; seven seconds
        // without leaving keeps it locked, and the restart shows that either state is saved.
        run.Run(leaves ? new[] { "away", "wait 2", "back", "wait 2" } : new[] { "wait 7" });
        Assert.Equal(!leaves, Mode(mode).Locked);
        Assert.Equal(leaves, mode == 5 ? ExternalPageLike.IsLiked : Rate.IsRated);
        run.Boot();
        run.Run("wait 2");
        Assert.Equal(!leaves, Mode(mode).Locked);
    }

    [Fact]
    public void MoneyLabelCountsUpInFifthsAndDropsInOneStep()
    {
        using var run = Menu(0);
        Money.AddMoney(23);
        var shown = new System.Collections.Generic.List<string>();
        // Samples the label every 6 frames: it rises 5 per sample and stops at the 23 target. A
        // removal then shows the new balance of 3 within 7 frames, with no steps in between.
        for (int i = 0; i < 6; i++)
        {
            run.Host.Frames(6);
            shown.Add(Label());
        }
        Assert.Equal(new[] { "5", "10", "15", "20", "23", "23" }, shown);
        Money.RemoveMoney(20);
        run.Host.Frames(7);
        Assert.Equal("3", Label());
    }
}
