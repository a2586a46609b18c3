using System;
using UnityEngine;

/// <summary>
/// Fills with the multiplier that combos add; each time it is full it raises OnComboPointsReached
/// and keeps the rest.
/// </summary>
public class ComboMeter : MonoBehaviour
{
    public static event Action OnComboPointsReached;

    [SerializeField]
    private int pointsToFill = 10;

    [SerializeField]
    private EnergyBar bar;

    private int points;

    public int Points { get { return points; } }

    public void AddComboPoints(int amount)
    {
        points += amount;

        while (pointsToFill > 0 && points >= pointsToFill)
        {
            points -= pointsToFill;

            if (OnComboPointsReached != null)
                OnComboPointsReached();
        }

        RefreshBar();
    }

    public void ResetMeter()
    {
        points = 0;
        RefreshBar();
    }

    void RefreshBar()
    {
        if (bar == null)
            return;

        bar.SetValueMax(pointsToFill);
        bar.SetValueCurrent(points);
    }
}
