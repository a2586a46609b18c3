/*
 * A pooled floating text. Each enable restarts a life tween and a scale tween, and Update colours
 * the text from a gradient sampled at the life tween's progress. LifeTime exposes the life tween's
 * duration for despawn timing.
 */
using UnityEngine;
using TMPro;
using Lean;

public class TextMeshParticle : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro text;

    [SerializeField]
    private TweenCurveGeneric genericLifeTween;

    [SerializeField]
    private TweenCurveScale tweenScale;


    [SerializeField]
    private Gradient colorOverLifeTime;

    public float LifeTime
    {
        get
        {
            return genericLifeTween.Duration;
        }
    }

    public void SetText(string _text)
    {
        text.text = _text;
    }
    public void SetRangeMultiplier(float scaleFactor)
    {
        // Example: a factor of 20 clamps to 12, giving a multiplier of 6; a factor of 0 clamps to
        // 1, giving 0.5.
        scaleFactor = Mathf.Clamp(scaleFactor, 1, 12);

        tweenScale.RangeMultiplier = scaleFactor / 2;
    }
    public void OnEnable()
    {
        // Ends any tween left over from the previous use before both tweens replay.
        if (tweenScale.IsTweening)
            tweenScale.End(true);
        if (genericLifeTween.IsTweening)
            genericLifeTween.End(true);
        genericLifeTween.Play();
        tweenScale.Play();
    }
    private void Update()
    {
        text.color = colorOverLifeTime.Evaluate(genericLifeTween.Progress);
    }
}
