/*
 * Decides when an interstitial is due and which kind to show, then raises OnInterstitialEnded when
 * it finishes. Play time accumulates until three minutes have passed. ShowInterstitial resets that
 * time, picks a source from a persisted show counter and ad readiness, and bumps the counter. Each
 * source attaches a one-shot close handler that unsubscribes and raises the end event. Update
 * reloads the wrapper's interstitial every 90 seconds while none is loaded, until ad removal
 * disables the component.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class InterstitialController : MonoBehaviour
{
    /// <summary>
    /// 60 times 3 gives 180 seconds of accumulated play time.
    /// </summary>
    const float interstitialTime = 60f * 3f;
    const float timerReloadMax = 90;

    private float interstitialTimeAccumulator = 0;

    /// <summary>
    /// PlayerPrefs key for the show counter, so the rotation carries on across sessions.
    /// </summary>
    private string keyCounter = "IS";

    public event GameEvent OnInterstitialEnded;

    private bool waitingForInterstitialClosed = false;
    private float timerReload = 0.0f;

    private int InterstitialCounter
    {
        get
        {
            return PlayerPrefs.GetInt(keyCounter, 0);
        }

        set
        {
            PlayerPrefs.SetInt(keyCounter, value);
            PlayerPrefs.Save();
        }
    }

    void Start()
    {
        RemoveAds.OnChanged += AdFree_OnChanged;
    }

    void OnDisable()
    {
        RemoveAds.OnChanged -= AdFree_OnChanged;
    }

    void AdFree_OnChanged(bool adFree)
    {
        // This only disables the component; turning ad removal back off does not re-enable it.
        if (adFree)
            enabled = false;
    }

    public bool IsTimeForInterstitial
    {
        get
        {
            return interstitialTimeAccumulator >= interstitialTime;
        }
    }

    public void AccumulateTime(float timeDelta)
    {
        interstitialTimeAccumulator += timeDelta;
    }

    public void ShowInterstitial()
    {
        waitingForInterstitialClosed = false;
        interstitialTimeAccumulator = 0;

        int interstitialCounter = InterstitialCounter;

        // Counters 0, 10 and 20 open more games. Other even counts use a ready skippable video.
        // Otherwise the order is a loaded interstitial, then a ready video, then a coin flip
        // between more games and ending at once. Example: counter 4 with no video ready and an
        // interstitial loaded shows the interstitial.
        if(interstitialCounter % 10 == 0)
            ShowPrivevioMoreGames();
        else if (interstitialCounter % 2 == 0 && AdsController.Instance.Video.IsReadySkippable)
            ShowVideo();
        else if (PrivevioAdWrapper.IsIntersitialLoaded)
            ShowAdmob();
        else if (AdsController.Instance.Video.IsReadySkippable)
            ShowVideo();
        else if (UnityEngine.Random.Range(0f, 1f) <= 0.5f)
            ShowPrivevioMoreGames();
        else
            OnInterstitialEnded.SafeCall();

        // The counter advances whichever branch ran.
        interstitialCounter++;
        InterstitialCounter = interstitialCounter;
    }

    void ShowPrivevioMoreGames()
    {
        PrivevioMoreGamesOpener.OnClosed += PrivevioMoreGames_OnClosed;
        PrivevioMoreGamesOpener.Open();
    }

    void PrivevioMoreGames_OnClosed(bool clicked)
    {
        PrivevioMoreGamesOpener.OnClosed -= PrivevioMoreGames_OnClosed;
        OnInterstitialEnded.SafeCall();
    }

    void ShowAdmob()
    {
        StartCoroutine(WaitingForAdmobInterstitial());
    }

    IEnumerator WaitingForAdmobInterstitial()
    {
        // Shows a loader, waits half a second, then gives the interstitial up to 5 seconds of
        // unscaled time to load.
        WindowManager.Instance.ShowLoader();
        yield return new WaitForSecondsRealtime(0.5f);

        float timerTimeout = 5;

        while (!PrivevioAdWrapper.IsIntersitialLoaded && timerTimeout > 0)
        {
            timerTimeout -= Time.unscaledDeltaTime;
            yield return null;
        }

        if (PrivevioAdWrapper.IsIntersitialLoaded)
        {
            waitingForInterstitialClosed = true;
            PrivevioAdWrapper.OnInterstitalClosed += PrivevioAdWrapper_OnInterstitalClosed;
            PrivevioAdWrapper.ShowInterstitial();

            timerTimeout = 5;

            // Waits up to 5 more seconds for the close event. Past that the loader still closes,
            // but the end event fires only when the close handler runs.
            while (waitingForInterstitialClosed && timerTimeout > 0)
            {
                timerTimeout -= Time.unscaledDeltaTime;
                yield return null;
            }
        }
        else
        {
            // No load within the timeout ends the interstitial at once with no ad.
            OnInterstitialEnded.SafeCall();
        }

        yield return new WaitForSecondsRealtime(0.5f);

        WindowManager.Instance.CloseLoader();
    }

    void PrivevioAdWrapper_OnInterstitalClosed()
    {
        waitingForInterstitialClosed = false;

        PrivevioAdWrapper.OnInterstitalClosed -= PrivevioAdWrapper_OnInterstitalClosed;

        OnInterstitialEnded.SafeCall();
    }

    void ShowVideo()
    {
        AdsController.Instance.Video.OnAdEnded += Video_InterstitialEnded;
        AdsController.Instance.Video.ShowVideoSkippable();
    }

    void Video_InterstitialEnded(bool shown)
    {
        // The shown flag is ignored; the interstitial ends either way.
        AdsController.Instance.Video.OnAdEnded -= Video_InterstitialEnded;
        OnInterstitialEnded.SafeCall();
    }

    void Update()
    {
        // Retries a load every 90 unscaled seconds while no interstitial is ready.
        if (!PrivevioAdWrapper.IsIntersitialLoaded)
        {
            timerReload += Time.unscaledDeltaTime;
            if (timerReload >= timerReloadMax)
            {
                PrivevioAdWrapper.LoadInterstitial();
                timerReload = 0;
            }
        }
    }
}
