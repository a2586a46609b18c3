// Stand-in for the Unity engine's GraphicRaycaster (working: the raycast-target graphics of its canvas under a screen point, topmost first).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            Camera cam = canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
            // Later in the hierarchy draws on top, so walk the graphics back to front.
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                Graphic g = graphics[i];
                RectTransform rt = g.rectTransform;
                if (!g.isActiveAndEnabled || !g.raycastTarget || rt == null)
                    continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(rt, eventData.position, cam))
                    continue;
                RaycastResult r = new RaycastResult();
                r.gameObject = g.gameObject;
                r.depth = i;
                resultAppendList.Add(r);
            }
        }
    }
}
