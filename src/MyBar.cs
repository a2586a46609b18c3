/*
 * Resizes a UI bar by moving the x value of its right anchor to a fraction of its parent.
 */
using UnityEngine;
using DG.Tweening;

public class MyBar : MonoBehaviour {

	[SerializeField] private RectTransform barRect;

	public void SetBarPercentage(float percentage) {
		// Input outside 0 to 1 is clamped, so 1.5 becomes 1 and -0.2 becomes 0. With 0.25, the
		// right anchor sits at a quarter of the parent's width.
		percentage = Mathf.Clamp01(percentage);

		barRect.anchorMax = new Vector2(percentage, barRect.anchorMax.y);
	}
}
