using System;
using UnityEngine;

/// <summary>
/// Scales the target (this transform when unset) by the curve value, relative to the scale it had
/// when first played.
/// </summary>
public class TweenCurveScale : TweenCurveBase
{
    [SerializeField]
    private Transform target;

    [NonSerialized]
    private bool hasBaseScale;

    [NonSerialized]
    private Vector3 baseScale;

    public TweenCurveScale()
    {
        // A pop: up by a fifth and back.
        curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.2f), new Keyframe(1, 1));
    }

    protected override void OnPlay()
    {
        if (target == null)
            target = transform;

        if (!hasBaseScale)
        {
            baseScale = target.localScale;
            hasBaseScale = true;
        }
    }

    protected override void Apply(float value)
    {
        if (target != null && hasBaseScale)
            target.localScale = baseScale * value;
    }
}
