// Stand-in for the Unity engine's Sprite (working: a rectangle of a texture with pivot and pixels-per-unit; Blank makes host placeholders).
using System;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;
        [SerializeField] Vector2 m_Pivot;
        [SerializeField] float m_PixelsPerUnit = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        // pivot is normalized (0..1) in the rect, like Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude = 0)
        {
            return new Sprite
            {
                m_Texture = texture,
                m_Rect = rect,
                m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                m_PixelsPerUnit = pixelsPerUnit,
                name = texture != null ? texture.name : "Sprite"
            };
        }

        // Host: a blank placeholder sprite of the given size in world units, pivot at its centre.
        // The texture holds 16 pixels per unit (at least 1x1) filled with the colour (white by default).
        public static Sprite Blank(float width, float height, Color? color = null, string name = "Blank")
        {
            const float ppu = 16f;
            int w = Math.Max(1, (int)Math.Round(width * ppu)), h = Math.Max(1, (int)Math.Round(height * ppu));
            var tex = new Texture2D(w, h) { name = name };
            if (color.HasValue)
            {
                Color[] px = new Color[w * h];
                for (int i = 0; i < px.Length; i++) px[i] = color.Value;
                tex.SetPixels(px);
            }
            Sprite s = Create(tex, new Rect(0f, 0f, w, h), new Vector2(0.5f, 0.5f), ppu);
            s.m_PixelsPerUnit = w / Math.Max(width, 1e-4f);
            s.name = name;
            return s;
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

        // Local bounds in world units (pivot at the origin).
        public Bounds bounds
        {
            get
            {
                Vector2 size = m_Rect.size / m_PixelsPerUnit;
                Vector2 center = (m_Rect.size * 0.5f - m_Pivot) / m_PixelsPerUnit;
                return new Bounds(center, new Vector3(size.x, size.y, 0f));
            }
        }

        // The quad's corners in local units: bottom-left, bottom-right, top-right, top-left.
        public Vector2[] vertices
        {
            get
            {
                Bounds b = bounds;
                Vector2 mn = b.min, mx = b.max;
                return new[] { mn, new Vector2(mx.x, mn.y), mx, new Vector2(mn.x, mx.y) };
            }
        }
    }
}
