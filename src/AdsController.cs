/*
 * Runs a continuation callback either at once or after an interstitial ad. CheckIntestitial skips
 * ads once they are removed. Otherwise it adds the current play time to the interstitial timer and
 * shows an ad when that timer is due or on every Xth game. While an ad shows, the continuation
 * waits in a field until the interstitial's end event runs it, then the handler unsubscribes and
 * clears the field.
 */
using UnityEngine;

public class AdsController : GlobalBehaviour<AdsController>, IGlobal
{
    [SerializeField]
    private BannerController banner;
    public BannerController Banners { get { return banner; } }

    [SerializeField]
    private InterstitialController interstitial;
    public InterstitialController Interstitial { get { return interstitial; } }

    [SerializeField]
    private UnityAdsController video;
    public UnityAdsController Video { get { return video; } }

    [SerializeField]
    private float interstitialEveryXthGame = 7;

    public bool Inited { get; set; }

    private GameEvent continuationCur;

    private void Start()
    {
        InitInstance();

        // Builds that are neither the editor nor a mobile platform treat ads as removed.
        if(!Application.isEditor && !Application.isMobilePlatform)
            RemoveAds.RemoveAdsBought = true;
    }

    public void CheckIntestitial(GameEvent continuation)
    {
        if (RemoveAds.RemoveAdsBought)
        {
            continuation.SafeCall();
            return;
        }

        interstitial.AccumulateTime(CustomGameManager.Instance.PlayTime);

        // && binds tighter than ||, so an ad shows when the timer is due or when games played is a
        // positive multiple of interstitialEveryXthGame; with 7, game 14 shows one and game 15
        // does not unless the timer is due.
        if (Interstitial.IsTimeForInterstitial || GameManager.Instance.GamesPlayed > 0 && GameManager.Instance.GamesPlayed % interstitialEveryXthGame == 0)
        {
            continuationCur = continuation;
            interstitial.OnInterstitialEnded += Ads_OnInterstitialEnded;
            interstitial.ShowInterstitial();
        }
        else
        {
            continuation.SafeCall();
        }
    }

    void Ads_OnInterstitialEnded()
    {
        continuationCur.SafeCall();
        // The handler detaches itself and clears the stored continuation, so the next show starts
        // from a fresh subscription.
        interstitial.OnInterstitialEnded -= Ads_OnInterstitialEnded;
        continuationCur = null;
    }
}
