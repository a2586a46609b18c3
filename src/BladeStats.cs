/*
 * Serializable blade tuning for drop time, move time and max health; Load copies all three from
 * another instance.
 */
using System;
using UnityEngine;

[Serializable]
public class BladeStats
{
    [SerializeField]
    private float dropTime;

    [SerializeField]
    private float moveTime;

    [SerializeField]
    private int maxHealth = 100;

    public float DropTime
    {
        get
        {
            return dropTime;
        }
    }

    public float MoveTime
    {
        get
        {
            return moveTime;
        }
        set
        {
            // Out-of-range values are clamped, so 150 is stored as 100; Load writes the field
            // directly and skips this clamp.
            value = Mathf.Clamp(value, 0, 100);
            moveTime = value;
        }
    }

    public int MaxHealth
    {
        get
        {
            return maxHealth;
        }
        set
        {
            maxHealth = value;
        }
    }

    public void Load(BladeStats _stats)
    {
        moveTime = _stats.moveTime;
        dropTime = _stats.dropTime;
        maxHealth = _stats.maxHealth;
    }
}
