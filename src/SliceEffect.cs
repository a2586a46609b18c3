/*
 * Tints the slice sprite with the good or bad color and replays its alpha tween over the given
 * duration; Blade uses 1 second for good cuts and 2 for bad ones.
 */
using UnityEngine;

public class SliceEffect : MonoBehaviour
{
    [SerializeField]
    private TweenCurveAlpha alphaTween;

    [SerializeField]
    private SpriteRenderer sliceSprite;

    [SerializeField]
    private Color goodColor;

    [SerializeField]
    private Color badColor;

    public void GoodCut(float time = 1)
    {
        sliceSprite.color = goodColor;
        alphaTween.Duration = time;
        alphaTween.Play();
    }

    public void BadCut(float time = 2)
    {
        sliceSprite.color = badColor;
        alphaTween.Duration = time;
        alphaTween.Play();
    }
}
