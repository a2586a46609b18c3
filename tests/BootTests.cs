/*
 * Checks booting and persistence through TestHost scripts: a fresh boot must reach the main menu
 * with no game and zero money, and money, blade and sound switch changed before Boot must come
 * back after it.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void BootReachesMainMenuAndSavesReadBackAfterRestart()
    {
        using var run = new TestHost();
        string shown = run.Run("wait 2", "show");
        Assert.Contains("[MainMenu]", shown);
        Assert.Contains("state: game NO_GAME, money 0", shown);

        MoneyManager.Instance.AddMoney(40);
        MoneyManager.Instance.Save();
        BladesManager.Instance.SetBlade(1);
        run.Run("click Settings Press", "click Sound Press", "wait 1");

        run.Boot();
        shown = run.Run("wait 2", "show");
        Assert.Contains("money 40, blade " + BladesManager.Instance.Blades[1].BladeName, shown);
        Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("soundEnabled", 1));
    }

    [Fact]
    public void SaverTokenKeepsItsNameOverRepeatedReads()
    {
        using var run = new TestHost();
        run.Run("wait 2");
        BladeObject blade = BladesManager.Instance.Blades[0];
        // The space turns into an underscore and _save is added; the second read shows the suffix
        // is not added a second time.
        blade.SaverToken = "Kitchen Knife";
        Assert.Equal("Kitchen_Knife_save", blade.SaverToken);
        Assert.Equal("Kitchen_Knife_save", blade.SaverToken);
    }
}
