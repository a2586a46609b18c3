/*
 * Serializable settings for one combo: coin and multiplier rewards, a heal amount, a localization
 * tag, an icon and a text color. ComboManager reads the multiplier and heal values when the combo
 * fires and sums the multiplier and money when combos are joined.
 */
using UnityEngine;
using System;

[Serializable]
public class ComboInfo
{
    public enum ComboType
    {
        AIRBORNE,
        PERFECT_I,
        PERFECT_II,
        PERFECT_III,
        FINAL_DESTINATION,
        MOVING,
        CONSECUTIVE_CUTS,
        HALF_CUT,
        SMALL_CUT,
        SAVE,
        MATRIX
    }

    [SerializeField]
    int moneyForCombo;
    [SerializeField]
    int multiplerForCombo;
    [SerializeField]
    string languageTag;
    [NonSerialized]
    string localizedDescription;
    [SerializeField]
    Sprite miniature;
    [SerializeField]
    Color descriptionColor;
    /// <summary>
    /// Health that ComboManager restores when this combo fires; 0 also skips the heal particles.
    /// </summary>
    [SerializeField]
    int healFactor = 5;

    public int MoneyForCombo { get { return moneyForCombo; } }
    public int MultiplerForCombo { get { return multiplerForCombo; } }
    public int HealFactor {  get { return healFactor; } }
    public string LanguageTag { get { return languageTag; } }
    /// <summary>
    /// Looks the text up on every read under the Combos/ prefix, so it follows the current
    /// language.
    /// </summary>
    public string LocalizedDescription
    {
        get
        {
            return I2.Loc.ScriptLocalization.Get("Combos/" + languageTag);
        }
        set { localizedDescription = value; } 
    }
    public Sprite Miniature { get { return miniature; } }
    public Color DescriptionColor { get { return descriptionColor; } }
}
