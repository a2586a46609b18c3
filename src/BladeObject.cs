/*
 * Blade asset holding shop data, the prefab and stats, plus a saved locked flag. Initialize loads
 * the saved flag and unlocks blades priced at zero or less. Buy spends coins through MoneyManager;
 * on success it unlocks and saves, on failure it opens the money window. The sprite falls back to
 * the prefab's SpriteRenderer sprite and is cached.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Blade", menuName = "ValraFen/Blade")]
public class BladeObject : SaveableScriptableObject
{
    [SerializeField]
    private string bladeName;

    [SerializeField]
    [Multiline]
    private string bladeDescription;

    [SerializeField]
    private BuyIngamePrice priceClass;

    [SerializeField]
    private Sprite bladeSprite;

    [SerializeField]
    private Blade bladePrefab;

    [SerializeField]
    private BladeStats stats;

    [SerializeField]
    private BladeSaveValues saveValues;

    [Serializable]
    private class BladeSaveValues : SaveableClass
    {
        /// <summary>
        /// Blades start locked until Unlock saves false.
        /// </summary>
        public bool isLocked = true;
    }

    public string BladeName
    {
        get
        {
            return bladeName;
        }
    }

    public string BladeDescription
    {
        get
        {
            return bladeDescription;
        }
    }

    public BuyIngamePrice PriceClass
    {
        get
        {
            return priceClass;
        }
    }

    public Sprite BladeSprite
    {
        get
        {
            // Without a prefab this returns the assigned sprite, which may be null.
            if (BladePrefab == null)
                return bladeSprite;

            // Needs a SpriteRenderer on the prefab; the found sprite is cached, so later reads
            // skip the lookup.
            if (bladeSprite == null)
                bladeSprite = BladePrefab.GetComponent<SpriteRenderer>().sprite;

            return bladeSprite;
        }
    }

    public Blade BladePrefab
    {
        get
        {
            return bladePrefab;
        }
    }

    public BladeStats Stats
    {
        get
        {
            return stats;
        }
    }

    public bool IsLocked
    {
        get
        {
            return saveValues.isLocked;
        }
    }

    public void Initialize()
    {
        saveValues = Load<BladeSaveValues>();

        if (priceClass.PriceCoins <= 0)
            Unlock();
    }

    public void Buy()
    {
        // Only the coins currency is handled; other currency types leave the blade locked.
        if (priceClass.CurrencyType == BuyIngamePrice.ECurrency.Coins)
        {
            if (MoneyManager.Instance.RemoveMoney(priceClass.PriceCoins))
            {
                PrivevioAnalytics.SendBought("knife", BladeName);
                Unlock();
            }
            else
            {
                MoneyManager.Instance.ShowMoneyWindow();
            }
        }
    }

    private void Unlock()
    {
        saveValues.isLocked = false;
        Save(saveValues);
    }

    protected override void OnValidate()
    {
        base.OnValidate();
        // Fills the serialized sprite from the prefab whenever the asset is edited in the
        // inspector.
        bladeSprite = BladeSprite;
    }

    protected override void OnClearData()
    {
        // Resets to the locked default in memory only; nothing is saved here.
        saveValues = new BladeSaveValues();
    }
}
