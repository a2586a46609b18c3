using System;
using UnityEngine;

/// <summary>
/// Base of the curve tweens: Play runs the curve from time 0 to 1 over Duration seconds, driven by
/// Update, and each frame hands the curve value times RangeMultiplier to Apply.
/// </summary>
public abstract class TweenCurveBase : MonoBehaviour
{
    [SerializeField]
    protected AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

    [SerializeField]
    private float duration = 1;

    [Tooltip("Runs in unscaled time, so slow motion and pauses do not stretch it.")]
    [SerializeField]
    private bool unscaledTime = true;

    [SerializeField]
    private float rangeMultiplier = 1;

    [NonSerialized]
    private float elapsed;

    [NonSerialized]
    private bool isTweening;

    public bool IsTweening { get { return isTweening; } }

    public float Duration
    {
        get { return duration; }
        set { duration = value; }
    }

    /// <summary>
    /// Share of the duration passed, 0 to 1.
    /// </summary>
    public float Progress
    {
        get { return duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1; }
    }

    public float RangeMultiplier
    {
        get { return rangeMultiplier; }
        set { rangeMultiplier = value; }
    }

    public float Value
    {
        get { return curve.Evaluate(Progress) * rangeMultiplier; }
    }

    /// <summary>
    /// Starts from the beginning, also while already playing.
    /// </summary>
    public void Play()
    {
        elapsed = 0;
        isTweening = true;
        OnPlay();
        Apply(Value);
    }

    /// <summary>
    /// Stops a running tween; complete jumps it to its end value, otherwise it stays where it is.
    /// </summary>
    public void End(bool complete)
    {
        if (!isTweening)
            return;

        isTweening = false;

        if (complete)
        {
            elapsed = duration;
            Apply(Value);
        }
    }

    protected virtual void Update()
    {
        if (!isTweening)
            return;

        elapsed += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;

        if (elapsed >= duration)
        {
            elapsed = duration;
            isTweening = false;
        }

        Apply(Value);

        if (!isTweening)
            OnFinished();
    }

    protected virtual void OnPlay()
    {
    }

    protected virtual void OnFinished()
    {
    }

    protected abstract void Apply(float value);
}
