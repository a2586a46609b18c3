// Replacement for the energy bar UI package: EnergyBar (the value) and EnergyBarBase (its display, with a smooth
// change over frames and a notification when the change finishes). Working. Put both on the same GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds an integer value that its setters keep within min..max and exposes it as a 0..1 fraction.
/// While enabled, EnergyBarBase on the same GameObject moves its shown fraction toward that one by
/// effectSmoothChangeSpeed per second on each engine frame, and fires its Notify when they meet.
/// </summary>
public class EnergyBar : MonoBehaviour
{
    public int valueCurrent = 0;
    public int valueMin = 0;
    public int valueMax = 100;

    // The value as a fraction 0..1 of the range.
    public float ValueF
    {
        get { return valueMax == valueMin ? 0f : Mathf.Clamp01((float)(valueCurrent - valueMin) / (valueMax - valueMin)); }
        set { SetValueF(value); }
    }

    public void SetValueCurrent(int value)
    {
        valueCurrent = Mathf.Clamp(value, valueMin, valueMax);
    }

    public void SetValueMax(int value)
    {
        valueMax = value;
    }

    public void SetValueF(float value)
    {
        SetValueCurrent(Mathf.RoundToInt(Mathf.Lerp(valueMin, valueMax, Mathf.Clamp01(value))));
    }
}

public class EnergyBarBase : MonoBehaviour
{
    public delegate void EventReceiver(EnergyBarBase sender);

    [Serializable]
    public class Notify
    {
        [NonSerialized] public EventReceiver eventReceiver;

        public void Execute(EnergyBarBase sender)
        {
            if (eventReceiver != null)
                eventReceiver(sender);
        }
    }

    // When on, the shown value moves toward the bar's value by effectSmoothChangeSpeed (fraction per second).
    public bool effectSmoothChange = true;
    public float effectSmoothChangeSpeed = 0.5f;
    public Notify effectSmoothChangeFinishedNotify = new Notify();

    [NonSerialized] private static readonly List<EnergyBarBase> live = new List<EnergyBarBase>();
    [NonSerialized] private EnergyBar energyBar;
    [NonSerialized] private float shown;
    [NonSerialized] private bool synced;

    static EnergyBarBase()
    {
        Engine.OnFrame += StepAll;
    }

    private EnergyBar Bar
    {
        get
        {
            if (energyBar == null)
                energyBar = GetComponent<EnergyBar>();
            return energyBar;
        }
    }

    public bool EffectSmoothChangeIsWorking
    {
        get { return effectSmoothChange && synced && Bar != null && shown != Bar.ValueF; }
    }

    private void OnEnable()
    {
        if (!synced && Bar != null)
        {
            shown = Bar.ValueF;
            synced = true;
        }
        live.Remove(this);
        live.Add(this);
    }

    private void OnDisable()
    {
        live.Remove(this);
    }

    private static void StepAll()
    {
        EnergyBarBase[] bars = live.ToArray();
        foreach (EnergyBarBase b in bars)
        {
            if (b == null)
                live.Remove(b);
            else if (b.isActiveAndEnabled)
                b.Step(Time.deltaTime);
        }
    }

    private void Step(float dt)
    {
        EnergyBar bar = Bar;
        if (bar == null)
            return;
        float target = bar.ValueF;
        if (!synced || !effectSmoothChange)
        {
            shown = target;
            synced = true;
            return;
        }
        if (shown == target)
            return;
        shown = Mathf.MoveTowards(shown, target, effectSmoothChangeSpeed * dt);
        if (shown == target)
            effectSmoothChangeFinishedNotify.Execute(this);
    }
}
