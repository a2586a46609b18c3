using UnityEngine;
using TMPro;

/// <summary>
/// The points multiplier of a round: it starts at 1, combos add to it, and a missed cut breaks it
/// back to 1. What combos add also fills the ComboManager's combo meter.
/// </summary>
public class ComboCombinator : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI multiplierLabel;

    private int comboMultipler = 1;

    public int ComboMultipler { get { return comboMultipler; } }

    public void AddComboMultipler(int amount)
    {
        if (amount <= 0)
            return;

        comboMultipler += amount;
        RefreshLabel();

        ComboMeter meter = Meter;
        if (meter != null)
            meter.AddComboPoints(amount);
    }

    /// <summary>
    /// A miss: the multiplier returns to 1, the combo popup closes and the meter empties.
    /// </summary>
    public void BreakCombo()
    {
        comboMultipler = 1;
        RefreshLabel();

        if (CustomGameManager.Instance != null && CustomGameManager.Instance.ComboManager != null)
            CustomGameManager.Instance.ComboManager.OnComboBreak();

        if (Meter != null)
            Meter.ResetMeter();
    }

    /// <summary>
    /// A new round.
    /// </summary>
    public void ResetCombo()
    {
        comboMultipler = 1;
        RefreshLabel();

        if (Meter != null)
            Meter.ResetMeter();
    }

    ComboMeter Meter
    {
        get
        {
            if (CustomGameManager.Instance == null || CustomGameManager.Instance.ComboManager == null)
                return null;

            return CustomGameManager.Instance.ComboManager.ComboMeterScript;
        }
    }

    void RefreshLabel()
    {
        if (multiplierLabel != null)
            multiplierLabel.text = "x" + comboMultipler;
    }
}
