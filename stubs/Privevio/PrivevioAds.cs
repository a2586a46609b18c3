// Stand-in for the publisher's ad wrapper over the mobile ad SDK (PrivevioAdWrapper, GADBannerSize) and its
// "more games" page (plain: banners and interstitials load on the next frame, showing one takes the app away
// and back, then the closed events fire; nothing is bought or charged).
using System;
using UnityEngine;

public enum GADBannerSize
{
    BANNER,
    SMART_BANNER
}

public static class PrivevioAdWrapper
{
    /// <summary>Height in pixels reported for a loaded banner.</summary>
    private const int BannerHeight = 50;

    private static bool initialized;
    private static int bannerCount;

    public static event Action<int> OnBannerLoaded;
    public static event Action OnBannerFailed;
    public static event Action OnInterstitalClosed;

    public static bool IsBannerLoaded { get; private set; }
    public static bool IsIntersitialLoaded { get; private set; }

    static PrivevioAdWrapper()
    {
        Engine.OnReset += () =>
        {
            initialized = false;
            bannerCount = 0;
            IsBannerLoaded = false;
            IsIntersitialLoaded = false;
            OnBannerLoaded = null;
            OnBannerFailed = null;
            OnInterstitalClosed = null;
        };
    }

    public static void Init()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;
        Debug.Log("[ads] ad wrapper initialized");
        LoadInterstitial();
    }

    /// <summary>Requests a banner; it loads and shows on the next frame.</summary>
    public static int SetBanner(GADBannerSize size)
    {
        int id = ++bannerCount;
        Debug.Log("[ads] banner " + id + " requested (" + size + ")");
        AdScreen.NextFrame(() =>
        {
            IsBannerLoaded = true;
            Debug.Log("[ads] banner " + id + " loaded and shown");
            if (OnBannerLoaded != null)
            {
                OnBannerLoaded(BannerHeight);
            }
        });
        return id;
    }

    public static void HideBanner()
    {
        if (IsBannerLoaded)
        {
            Debug.Log("[ads] banner hidden");
        }
    }

    public static void DestroyBanner()
    {
        if (IsBannerLoaded)
        {
            Debug.Log("[ads] banner destroyed");
        }
        IsBannerLoaded = false;
    }

    public static void LoadInterstitial()
    {
        Debug.Log("[ads] interstitial requested");
        AdScreen.NextFrame(() =>
        {
            IsIntersitialLoaded = true;
            Debug.Log("[ads] interstitial loaded");
        });
    }

    public static void ShowInterstitial()
    {
        if (!IsIntersitialLoaded)
        {
            return;
        }
        IsIntersitialLoaded = false;
        Debug.Log("[ads] interstitial shown");
        AdScreen.Show(() =>
        {
            Debug.Log("[ads] interstitial closed");
            if (OnInterstitalClosed != null)
            {
                OnInterstitalClosed();
            }
        });
    }
}

public static class PrivevioMoreGamesOpener
{
    /// <summary>Raised when the page closes; the argument says whether a game was clicked (never here).</summary>
    public static event Action<bool> OnClosed;

    static PrivevioMoreGamesOpener()
    {
        Engine.OnReset += () => OnClosed = null;
    }

    public static void Open()
    {
        Debug.Log("[ads] more games page opened");
        AdScreen.Show(() =>
        {
            Debug.Log("[ads] more games page closed");
            if (OnClosed != null)
            {
                OnClosed(false);
            }
        });
    }
}
