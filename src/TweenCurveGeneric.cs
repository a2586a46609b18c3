using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A curve tween with no target of its own: it times a lifetime (Progress, Duration) and passes
/// the value to its serialized events.
/// </summary>
public class TweenCurveGeneric : TweenCurveBase
{
    [Serializable]
    public class FloatEvent : UnityEvent<float>
    {
    }

    [SerializeField]
    private FloatEvent onValue = new FloatEvent();

    [SerializeField]
    private UnityEvent onFinished = new UnityEvent();

    protected override void Apply(float value)
    {
        onValue.Invoke(value);
    }

    protected override void OnFinished()
    {
        onFinished.Invoke();
    }
}
