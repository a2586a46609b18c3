using UnityEngine;

/// <summary>
/// The player's answer to the rate request, kept in PlayerPrefs.
/// </summary>
public static class Rate
{
    private const string ratedKey = "rated";
    private const string declinedKey = "rateDeclined";

    public static bool IsRated
    {
        get { return PlayerPrefs.GetInt(ratedKey, 0) == 1; }
        set { PlayerPrefs.SetInt(ratedKey, value ? 1 : 0); }
    }

    public static bool RateDeclined
    {
        get { return PlayerPrefs.GetInt(declinedKey, 0) == 1; }
        set { PlayerPrefs.SetInt(declinedKey, value ? 1 : 0); }
    }
}
