using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tints the energy bar's graphic (the first graphic under this object when unset) with the
/// gradient colour at the curve value: by default a flash to the gradient's end colour and back.
/// </summary>
public class TweenCurveEnergyBarColor : TweenCurveBase
{
    [SerializeField]
    private Graphic barGraphic;

    [SerializeField]
    private Gradient colors = new Gradient();

    public TweenCurveEnergyBarColor()
    {
        curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
    }

    protected override void OnPlay()
    {
        if (barGraphic == null)
            barGraphic = GetComponentInChildren<Graphic>();
    }

    protected override void Apply(float value)
    {
        if (barGraphic != null)
            barGraphic.color = colors.Evaluate(Mathf.Clamp01(value));
    }
}
