// Stand-in for the Unity engine's ScrollRect (plain: content, viewport, axes; normalizedPosition moves the content).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private Vector2 m_NormalizedPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        // 0..1 per axis (x: left to right, y: bottom to top); the content is shifted by the part that overflows the view.
        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                m_NormalizedPosition = value;
                RectTransform view = m_Viewport != null ? m_Viewport : transform as RectTransform;
                if (m_Content == null || view == null)
                    return;
                Vector2 pos = m_Content.anchoredPosition;
                if (m_Horizontal)
                    pos.x = -Mathf.Max(0f, m_Content.rect.width - view.rect.width) * value.x;
                if (m_Vertical)
                    pos.y = Mathf.Max(0f, m_Content.rect.height - view.rect.height) * (1f - value.y);
                m_Content.anchoredPosition = pos;
            }
        }
    }
}
