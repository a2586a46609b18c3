/*
 * Serializable price that pairs a currency with a coin amount, as read by BuyIngameController.
 */
using UnityEngine;
using AdvancedInspector;

[System.Serializable]
public class BuyIngamePrice
{
    public enum ECurrency
    {
        Coins,
        Like,
        Rate,
        Free,
        LimitedTimeFree,
    }

    [SerializeField]
    ECurrency currency;
    [SerializeField]
    int priceCoins = -1;

    public ECurrency CurrencyType
    {
        get { return currency; }
    }

    /// <summary>
    /// Reports 0 for every non-coin currency, so the stored amount matters only for Coins.
    /// </summary>
    public int PriceCoins
    {
        get
        {
            if (currency == ECurrency.Coins)
                return priceCoins;
            else
                return 0;
        }
    }

    /// <summary>
    /// True for the two currencies that need neither payment nor an outside action.
    /// </summary>
    public bool AutoUnlock
    {
        get { return currency == ECurrency.Free || currency == ECurrency.LimitedTimeFree; }
    }
}
