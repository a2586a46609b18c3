/*
 * Requests a smart banner through the ad wrapper while ads are not removed. A change of the
 * ad-free state either hides, destroys and disables the banner, or initializes the wrapper and
 * requests a new one. Load and fail handlers are attached per request, and each of them detaches
 * both. Update retries the request every 90 seconds of unscaled time while no banner is loaded. A
 * request goes out only when enableBanner is set.
 */
using UnityEngine.Advertisements;
using UnityEngine;
using DG.Tweening;

public class BannerController : MonoBehaviour
{
    private const float timerReloadMax = 90;

    [SerializeField]
    private bool enableBanner = false;

    private Rect rectNormal;

    private float timerReload = 0.0f;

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
        if(adFree)
        {
            BannerOff();
            DestroyBanner();
            // Disabling the component also stops the reload timer in Update.
            enabled = false;
            return;
        }

        PrivevioAdWrapper.Init();
        CreateBanner();
    }

    public void CreateBanner()
    {
        if(!enableBanner)
            return;

        // Both handlers are attached on each request, and whichever fires first removes both.
        PrivevioAdWrapper.OnBannerLoaded += Banner_OnLoaded;
        PrivevioAdWrapper.OnBannerFailed += Banner_OnFailed;
        PrivevioAdWrapper.SetBanner(GADBannerSize.SMART_BANNER);
    }

    public void DestroyBanner()
    {
        PrivevioAdWrapper.HideBanner();
        PrivevioAdWrapper.DestroyBanner();
    }

    void Banner_OnLoaded(int height)
    {
        BannerOn(height);
        PrivevioAdWrapper.OnBannerLoaded -= Banner_OnLoaded;
        PrivevioAdWrapper.OnBannerFailed -= Banner_OnFailed;
    }

    void Banner_OnFailed()
    {
        PrivevioAdWrapper.OnBannerLoaded -= Banner_OnLoaded;
        PrivevioAdWrapper.OnBannerFailed -= Banner_OnFailed;
    }

    void BannerOn(int heightPx)
    {
        Rect newRectNormal = new Rect(rectNormal);
        newRectNormal.height -= heightPx;
    }

    [ContextMenu("Test BannerOff")]
    void BannerOff()
    {

    }

    void Update()
    {
        bool reloadBanner = !PrivevioAdWrapper.IsBannerLoaded;

        if(reloadBanner)
        {
            // Unscaled time keeps the retry timer running while the game's time scale is slowed or
            // zero.
            timerReload += Time.unscaledDeltaTime;

            if(timerReload >= timerReloadMax)
            {
                timerReload = 0;
                CreateBanner();
            }
        }
    }
}
