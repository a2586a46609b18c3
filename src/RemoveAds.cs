using System;
using UnityEngine;

/// <summary>
/// Whether the ads are removed, kept in PlayerPrefs. Nothing sells the removal in this game; builds
/// that are not mobile switch the ads off.
/// </summary>
public static class RemoveAds
{
    private const string boughtKey = "removeAds";

    /// <summary>
    /// Raised with the new value whenever RemoveAdsBought changes.
    /// </summary>
    public static event Action<bool> OnChanged;

    public static bool RemoveAdsBought
    {
        get { return PlayerPrefs.GetInt(boughtKey, 0) == 1; }
        set
        {
            if (value == RemoveAdsBought)
                return;

            PlayerPrefs.SetInt(boughtKey, value ? 1 : 0);

            if (OnChanged != null)
                OnChanged(value);
        }
    }
}
