/*
 * Shows Unity Ads videos for two placements, a skippable one and a rewarded continue one, and
 * reports the outcome through OnAdEnded. ShowDelayed shows a loader, waits up to 5 seconds for the
 * placement and then shows it. HandleShowResult records the reward and closes after half a second.
 * The paused flag tells the 4.75 second fallback whether an app pause or a result already took
 * over. With ads removed, both show calls end at once with true.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UnityAdsController : MonoBehaviour
{
    private static readonly bool testAd = false;
    private static readonly string zoneIdSkippable = "video";
    private static readonly string zoneIdContinue = "rewardedVideo";

    private static readonly string textConnecting = "Connecting...";
    private static readonly string textError = "Internet connection required.";

    private static readonly string gameId = "YOUR_UNITY_ADS_GAME_ID";

    public event GameEvent<bool> OnAdEnded;

    /// <summary>
    /// True after a finished or skipped show and false after a failed one; reset on each show
    /// request.
    /// </summary>
    public bool GetReward { get; private set; }

    /// <summary>
    /// Set by an app pause or by a show result, and cleared before each show.
    /// </summary>
    private bool paused = false;

    public bool IsReadySkippable
    {
        get
        {
            return IsAdReady(zoneIdSkippable);
        }
    }

    public bool IsReadyContinue
    {
        get
        {
            return IsAdReady(zoneIdContinue);
        }
    }

    private bool IsAdReady(string zoneId)
    {
        // Before initialization, no placement counts as ready.
        if (!Advertisement.isInitialized)
            return false;

        return Advertisement.GetPlacementState(zoneId) == PlacementState.Ready;
    }

    public void ShowVideoContinue()
    {
        if (!RemoveAds.RemoveAdsBought)
        {
            GetReward = false;
            paused = false;
            StartCoroutine(ShowDelayed(zoneIdContinue));
        }
        else
        {
            OnAdEnded.SafeCall(true);
        }
    }
    public void ShowVideoSkippable()
    {
        if (!RemoveAds.RemoveAdsBought)
        {
            GetReward = false;
            paused = false;

            StartCoroutine(ShowDelayed(zoneIdSkippable));
        }
        else
        {
            OnAdEnded.SafeCall(true);
        }
    }

    void OnApplicationPause()
    {
        paused = true;
    }

    private void Start()
    {
        Advertisement.Initialize(gameId, testAd);
    }

    IEnumerator ShowDelayed(string zoneId)
    {
        WindowManager.Instance.ShowLoader();
        
        // Initialization is retried here if it has not finished yet.
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(gameId, testAd);
        }

        float timerTimeout = 5;

        // Polls readiness using unscaled time, so a zero time scale does not stall the timeout.
        while (!IsAdReady(zoneId) && timerTimeout > 0)
        {
            timerTimeout -= Time.unscaledDeltaTime;
            yield return null;
        }

        // Logs whether initialization or placement loading failed, then ends with false.
        if (!IsAdReady(zoneId))
        {
            if(!Advertisement.isInitialized)
                Debug.LogError("Cannot Initialize Ads");
            else
                Debug.LogErrorFormat("Cannot Load Ad. PlacementState: {0}", Advertisement.GetPlacementState(zoneId));
            yield return new WaitForSecondsRealtime(0.5f);
            WindowManager.Instance.CloseLoader();

            OnAdEnded.SafeCall(false);
            yield break;
        }

        yield return new WaitForSecondsRealtime(0.25f);

        ShowOptions options = new ShowOptions
        {
            resultCallback = HandleShowResult
        };

        Advertisement.Show(zoneId, options);
        // If the app has not paused and no result came 4.75 seconds after Show, the loader
        // closes and the end event fires with false.
        yield return new WaitForSecondsRealtime(4.75f);

        if (!paused)
        {
            WindowManager.Instance.CloseLoader();
            OnAdEnded.SafeCall(false);
        }
    }

	/// <summary>
	/// Waits half a second, then closes the loader and passes GetReward to the end event.
	/// </summary>
	IEnumerator CloseDelayed()
	{
        yield return new WaitForSecondsRealtime(0.5f);
        WindowManager.Instance.CloseLoader();
        OnAdEnded.SafeCall(GetReward);
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Skipped counts the same as finished, so a skipped rewarded video still grants the
            // reward.
            case ShowResult.Finished:
                GetReward = true;
                break;
            case ShowResult.Skipped:
                GetReward = true;
                break;
            case ShowResult.Failed:
                GetReward = false;
                break;
        }

        // The result ends the show, so ShowDelayed's timeout stays quiet.
        paused = true;
        StartCoroutine(CloseDelayed());
    }
}
