using UnityEngine;
using TMPro;

/// <summary>
/// A pooled world label that pops a short text (for example the points of a target hit), plays its
/// tween and returns to its pool after its life time.
/// </summary>
public class CustomAlert : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro label;

    [SerializeField]
    private TweenCurveBase popTween;

    [SerializeField]
    private float lifeTime = 1f;

    public void Pop(string text)
    {
        if (label != null)
            label.text = text;

        if (popTween != null)
            popTween.Play();

        Debug.Log("Alert: " + text);

        Lean.LeanPool.Despawn(gameObject, lifeTime);
    }
}
