using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the alpha of a sprite or a UI graphic (found on this object when unset) to the curve value,
/// keeping its colour.
/// </summary>
public class TweenCurveAlpha : TweenCurveBase
{
    [SerializeField]
    private SpriteRenderer spriteTarget;

    [SerializeField]
    private Graphic graphicTarget;

    public TweenCurveAlpha()
    {
        // A fade out.
        curve = AnimationCurve.Linear(0, 1, 1, 0);
    }

    protected override void OnPlay()
    {
        if (spriteTarget == null && graphicTarget == null)
        {
            spriteTarget = GetComponent<SpriteRenderer>();
            graphicTarget = GetComponent<Graphic>();
        }
    }

    protected override void Apply(float value)
    {
        if (spriteTarget != null)
        {
            Color color = spriteTarget.color;
            color.a = value;
            spriteTarget.color = color;
        }

        if (graphicTarget != null)
        {
            Color color = graphicTarget.color;
            color.a = value;
            graphicTarget.color = color;
        }
    }
}
