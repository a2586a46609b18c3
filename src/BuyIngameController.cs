/*
 * Runs a purchase for a BuyIngamePrice and reports the result through GameEvent callbacks. Coin
 * prices are settled at once against MoneyManager, with a sound for each outcome; Like and Rate
 * prices hand the callbacks to the matching ExternalPage, which opens a page and later calls one
 * of them; a limited-time free price succeeds immediately. CheckSpecialCurrencyUsed answers,
 * without buying, whether a non-coin price is already met.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DarkTonic.MasterAudio.Examples;
using AdvancedInspector;

[AdvancedInspector(true)]
public class BuyIngameController : GlobalBehaviour<BuyIngameController>, IGlobal
{
    [SoundGroup]
    [SerializeField]
    string sndNoCoins = "[None]";
    [SerializeField][SoundGroup]
    string sndBought = "[None]";

    public bool Inited { get; set; }

    public static void Buy(BuyIngamePrice price, GameEvent onSuccess, GameEvent onFailed = null)
    {
        switch (price.CurrencyType)
        {
            case BuyIngamePrice.ECurrency.Coins:

                // A balance equal to the price is enough: the purchase fails only when the money
                // is strictly less.
                if (MoneyManager.Instance.MoneyAmount < price.PriceCoins)
                {
                    NotEnoughCoins();

                    onFailed.SafeCall();
                }
                else
                {
                    MoneyManager.Instance.RemoveMoney(price.PriceCoins);
                    OnBought();

                    onSuccess.SafeCall();
                }
                break;
            case BuyIngamePrice.ECurrency.Like:
                // The handlers become event subscriptions on the shared page object; ExternalPage
                // drops all of them after each attempt, so they fire at most once.
                ExternalPageLike.Instance.OnSuccess += onSuccess;
                ExternalPageLike.Instance.OnFail += onFailed;
                ExternalPageLike.Instance.OpenExternal();
                break;
            case BuyIngamePrice.ECurrency.Rate:
                ExternalPageRate.Instance.OnSuccess += onSuccess;
                ExternalPageRate.Instance.OnFail += onFailed;
                ExternalPageRate.Instance.OpenExternal();
                break;
            case BuyIngamePrice.ECurrency.LimitedTimeFree:
                onSuccess.SafeCall();
                break;
            // Any currency without a case above is logged and treated as a failure.
            default:
                Debug.LogErrorFormat("Currency not implemented: {0}", price.CurrencyType);

                onFailed.SafeCall();
                break;
        }
    }

    public static bool CheckSpecialCurrencyUsed(BuyIngamePrice price)
    {
        switch (price.CurrencyType)
        {
            // Coins are not a special currency, so asking here logs an error and answers false.
            case BuyIngamePrice.ECurrency.Coins:
                Debug.LogErrorFormat("Incorrect Currency: {0}", price.CurrencyType);

                return false;
            case BuyIngamePrice.ECurrency.Free:
                return true;
            case BuyIngamePrice.ECurrency.Like:
                return ExternalPageLike.IsLiked;
            case BuyIngamePrice.ECurrency.Rate:
                return Rate.IsRated;
            default:
                Debug.LogErrorFormat("Currency not implemented: {0}", price.CurrencyType);

                return false;
        }
    }

    /// <summary>
    /// Plays the sound group picked in the inspector on Instance, so an instance must exist when a
    /// purchase runs.
    /// </summary>
    static void NotEnoughCoins()
    {
        MasterAudio.PlaySound(Instance.sndNoCoins);
    }

    static void OnBought()
    {
        MasterAudio.PlaySound(Instance.sndBought);
    }
}
