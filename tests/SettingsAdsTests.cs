/*
 * Covers settings, external pages, screenshots and ads through TestHost scripts: switches and
 * language persist across Boot and ClearCache wipes them, missing keys give sound and music on and
 * tutorial off, the language cycle wraps, rate and like count only after leaving and returning,
 * the watermark blends by alpha, and banners, interstitials and video follow game count, play
 * time, the saved IS counter and the show result.
 */
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class SettingsAdsTests
{
    static string Code() => GameHost.Walk().First(t => t.name == "Code").GetComponent<TMPro.TextMeshProUGUI>().text;

    /// <summary>
    /// Taps and waits 3 s until the log mentions banner destroyed, at most ten times, and returns
    /// all of it; if the phrase never comes the loop still stops after 30 s of waits.
    /// </summary>
    static string EndRound(TestHost run)
    {
        string log = "";
        for (int i = 0; i < 10 && !log.Contains("banner destroyed"); i++)
            log += run.Run("tap", "wait 3");
        return log;
    }

    [Fact]
    public void SwitchesAreKeptAndLanguageChangesQuestTitlesAndClearCacheWipes()
    {
        using var run = new TestHost();
        run.Run("wait 2", "click Quests Press", "wait 1");
        Assert.Contains("Half and half", run.Run("show"));
        run.Run("click Close Press", "click Settings Press", "wait 1", "click Sound Press", "click Music Press",
            "click Tutorial Press", "click Language Press", "click Close Press", "click Quests Press", "wait 1");
        // After the toggles and one Language press the quest title appears in Polish and both
        // mixer and playlists are muted.
        Assert.Contains("Pół na pół", run.Run("show"));
        Assert.True(MasterAudio.MixerMuted && MasterAudio.PlaylistsMuted);

        run.Boot();
        string log = run.Run("wait 2", "click Settings Press", "wait 1");
        Assert.Contains("MixerMuted True", log);
        Assert.Contains("PlaylistsMuted True", log);
        // After Boot tutorialEnabled reads 1; ClearCache must then remove the soundEnabled key and
        // every *_save file in DataDir.
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialEnabled", 0));
        run.Run("click ClearCache Press");
        Assert.False(PlayerPrefs.HasKey("soundEnabled"));
        Assert.Empty(System.IO.Directory.GetFiles(run.DataDir, "*_save"));
    }

    [Fact]
    public void MissingKeysTurnSoundAndMusicOnAndTutorialOff()
    {
        using var run = new TestHost();
        run.Run("wait 2", "click Settings Press", "wait 1");
        Assert.False(MasterAudio.MixerMuted || MasterAudio.PlaylistsMuted);
        Assert.Equal(0, PlayerPrefs.GetInt("tutorialEnabled", -1));

        // A second toggle plays its own sequence: the "no" icon fades in only after the slide.
        run.Run("click Sound Press", "wait 1", "click Sound Press", "wait 0.2");
        var no = GameHost.Walk().First(t => t.name == "No" && t.parent.parent.name == "Sound").GetComponent<UnityEngine.UI.Image>();
        // Alpha is still 0 at 0.2 s after the second toggle and reaches 1 one second later.
        Assert.Equal(0f, no.color.a, 2);
        run.Run("wait 1");
        Assert.Equal(1f, no.color.a, 2);
    }

    [Fact]
    public void LanguageCodeIsTheLastTwoLettersAndCycleWrapsAfterEleven()
    {
        using var run = new TestHost();
        run.Run("wait 2", "click Settings Press", "wait 1");
        // Select is lazy, so each press happens while string.Join enumerates, just before its code
        // is read; the eleventh press brings back en.
        var codes = Enumerable.Range(0, 11).Select(_ => { run.Run("click Language Press"); return Code(); });
        Assert.Equal("pl de fr es it BR ru tr ja CN en", string.Join(" ", codes));
    }

    [Fact]
    public void RateAndLikePagesSucceedOnlyOnReturnAndScreenshotIsSharedAtFrameEnd()
    {
        using var run = new TestHost();
        run.Run("wait 2", "click RateButton Press", "click NotNow Press");
        Assert.True(Rate.RateDeclined);
        Assert.False(Rate.IsRated);
        string log = run.Run("click RateButton Press", "click RateNow Press", "wait 1", "away", "back", "wait 1");
        Assert.Contains("OpenURL market://", log);
        Assert.True(Rate.IsRated);
        // Waiting 7 s without leaving gives no like; leaving and returning does.
        run.Run("click LikeButton Press", "wait 7");
        Assert.False(ExternalPageLike.IsLiked);
        run.Run("click LikeButton Press", "wait 1", "away", "back", "wait 1");
        Assert.True(ExternalPageLike.IsLiked);

        ScreenshotCapture.Instance.TakeScreenShot();
        // Nothing is shared at the call itself; the share line with a 720x1280 image appears only
        // after the short wait.
        Assert.DoesNotContain("[share]", run.Output.ToString());
        Assert.Contains("[share] share \"Nice Slice\" \"My new best score in Nice Slice\" image 720x1280", run.Run("wait 0.02"));
    }

    [Theory]
    [InlineData(0f)]
    [InlineData(0.5f)]
    [InlineData(1f)]
    public void WatermarkBlendsByItsAlpha(float alpha)
    {
        using var run = new TestHost();
        run.Run("wait 2");
        var mark = (Texture2D)typeof(ScreenshotCapture).GetField("watermark", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ScreenshotCapture.Instance);
        // Every watermark pixel becomes white with the given alpha, and the shot's channel must
        // equal alpha inside the mark, so 0.5 gives 0.5, while (700, 1200) outside it stays 0.
        mark.SetPixels(Enumerable.Repeat(new Color(1, 1, 1, alpha), mark.width * mark.height).ToArray());
        Texture2D shot = null;
        ScreenshotCapture.OnScreenCaptured += t => shot = t;
        ScreenshotCapture.Instance.TakeScreenShot(true);
        run.Run("wait 0.02");
        Assert.Equal(alpha, shot.GetPixel(0, 0).r, 2);
        Assert.Equal(alpha, shot.GetPixel(mark.width - 1, mark.height - 1).g, 2);
        Assert.Equal(0f, shot.GetPixel(700, 1200).g, 2);
    }

    [Fact]
    public void RoundsShowBannerAndInterstitialOnConfiguredGame()
    {
        using var run = new TestHost();
        string log = run.Run("wait 2", "click Play Press", "click PlayLevel Press", "wait 8", "tap", "wait 1", "tap", "wait 1", "tap", "wait 2");
        Assert.Contains("[ads] banner 1 loaded and shown", log);
        // The first round end opens no more-games page; after Restart a second banner shows and
        // that round end opens it, leaving GamesPlayed at 3 and IS at 1.
        Assert.DoesNotContain("more games", EndRound(run));
        log = run.Run("click Restart Press", "wait 8");
        Assert.Contains("[ads] banner 2 loaded and shown", log);
        Assert.Contains("[ads] more games page opened", EndRound(run));
        Assert.Equal(3, GameManager.Instance.GamesPlayed);
        Assert.Equal(1, PlayerPrefs.GetInt("IS", 0));
        AdsController.Instance.Video.ShowVideoContinue();
        Assert.Contains("[ads] video rewardedVideo finished", run.Run("wait 1"));
        Assert.True(AdsController.Instance.Video.GetReward);
        Assert.False(RemoveAds.RemoveAdsBought);
    }

    [Theory]
    [InlineData(2, 0f, false)]
    [InlineData(3, 0f, true)]
    [InlineData(2, 180f, true)]
    public void InterstitialIsDueByGameCountOrPlayTime(int games, float seconds, bool shown)
    {
        using var run = new TestHost();
        run.Run("wait 2", "click Play Press", "click PlayLevel Press", "wait 8");
        // Two games with no play time show no page, three games or 180 s of time show one, and the
        // continuation runs in every case.
        GameManager.Instance.GamesPlayed = games;
        AdsController.Instance.Interstitial.AccumulateTime(seconds);
        bool continued = false;
        AdsController.Instance.CheckIntestitial(() => continued = true);
        run.Run("wait 1");
        Assert.Equal(shown, run.Output.ToString().Contains("more games page opened"));
        Assert.True(continued);
    }

    [Theory]
    [InlineData(0, false, "more games page opened")]
    [InlineData(2, false, "video video shown")]
    [InlineData(1, true, "interstitial shown")]
    [InlineData(1, false, "video video shown")]
    public void InterstitialRotationFollowsTheSavedCounter(int counter, bool admobLoaded, string shown)
    {
        using var run = new TestHost();
        run.Run("wait 2");
        PlayerPrefs.SetInt("IS", counter);
        if (admobLoaded)
            PrivevioAdWrapper.LoadInterstitial();
        // IS at 0 opens the more-games page and 2 shows a video; at 1 the interstitial shows only
        // when one was loaded, else a video; each show raises IS by one.
        Assert.Contains(shown, run.Run("wait 0.1", "click Interstitial ShowInterstitial", "wait 2"));
        Assert.Equal(counter + 1, PlayerPrefs.GetInt("IS", 0));
    }

    [Theory]
    [InlineData(ShowResult.Finished, true)]
    [InlineData(ShowResult.Skipped, true)]
    [InlineData(ShowResult.Failed, false)]
    public void VideoRewardFollowsTheShowResult(ShowResult result, bool reward)
    {
        using var run = new TestHost();
        run.Run("wait 2");
        bool? ended = null;
        UnityAdsController video = AdsController.Instance.Video;
        video.OnAdEnded += r => ended = r;
        run.Run("click Video HandleShowResult " + result, "wait 1");
        // Finished and Skipped both grant the reward and report true to OnAdEnded; Failed grants
        // nothing and reports false.
        Assert.Equal(reward, video.GetReward);
        Assert.Equal(reward, ended);
    }
}
