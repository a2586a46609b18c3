/*
 * Scroll rect that can jump its content so that a given child lands near the vertical middle of
 * the view.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlatformScrollRect : ScrollRect {

    private RectTransform rect;

    public void SnapTo(RectTransform target) {
        StartCoroutine(SnapToAsync(target));
    }

    private IEnumerator SnapToAsync(RectTransform target) {
        // Waiting one frame and forcing a canvas update makes layout positions current before they
        // are read, for example for elements created in the same frame.
        yield return null;
        Canvas.ForceUpdateCanvases();
        if (rect == null) {
            rect = transform as RectTransform;
        }


        // Both points are taken into the scroll rect's local space. Example: content origin at y
        // 0, target at y -500 and a view height of 400 give (0 + 500) - 200 = 300.
        content.anchoredPosition = content.anchoredPosition.WithY(
            (rect.InverseTransformPoint(content.position).y
            - rect.InverseTransformPoint(target.position).y)
            - (rect.rect.height / 2)
        );
    }
}
