// Stand-in for the Unity engine's Collider2D, BoxCollider2D, CircleCollider2D and PolygonCollider2D (plain: world
// shapes and bounds from the transform, point and touch tests; members the game and the sprite slicer call).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only these members exist; Unity's Collider2D also has IsTouching, Raycast, Cast,
    /// OverlapCollider, Distance, sharedMaterial and others, which this stub lacks.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;
        [NonSerialized] int m_Version;
        [NonSerialized] Shape2D m_Shape;
        [NonSerialized] int m_ShapeVersion = -1;
        [NonSerialized] Vector3 m_ShapePos, m_ShapeScale;
        [NonSerialized] Quaternion m_ShapeRot;

        protected Collider2D()
        {
            Physics2D.Track(this);
        }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; Changed(); } }

        /// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                if (m_GameObject == null) return null;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>World bounds; z centre is the transform's z and z size 0.</summary>
        public Bounds bounds
        {
            get
            {
                if (m_GameObject == null) return new Bounds();
                Shape2D s = WorldShape;
                return new Bounds(new Vector3((s.minX + s.maxX) * 0.5f, (s.minY + s.maxY) * 0.5f, transform.position.z),
                    new Vector3(s.maxX - s.minX, s.maxY - s.minY, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            return m_GameObject != null && WorldShape.Contains(point);
        }

        public bool IsTouchingLayers()
        {
            return IsTouchingLayers(Physics2D.AllLayers);
        }

        public bool IsTouchingLayers(int layerMask)
        {
            return Physics2D.Touching(this, layerMask);
        }

        protected void Changed() { m_Version++; }

        /// <summary>The outline in local space of the transform (offset applied); transformed by WorldShape.</summary>
        internal abstract Vector2[][] LocalPaths();

        internal virtual bool Closed { get { return true; } }

        /// <summary>The outline in world space, cached until the transform or the shape changes.</summary>
        internal Shape2D WorldShape
        {
            get
            {
                Transform t = transform;
                Vector3 p = t.position, s = t.lossyScale;
                Quaternion r = t.rotation;
                if (m_Shape == null || m_ShapeVersion != m_Version || !Same(p, m_ShapePos) || !Same(s, m_ShapeScale)
                    || r.x != m_ShapeRot.x || r.y != m_ShapeRot.y || r.z != m_ShapeRot.z || r.w != m_ShapeRot.w)
                {
                    Vector2[][] paths = LocalPaths();
                    for (int i = 0; i < paths.Length; i++)
                        for (int j = 0; j < paths[i].Length; j++)
                            paths[i][j] = t.TransformPoint(paths[i][j]);
                    m_Shape = new Shape2D(paths, Closed);
                    m_ShapeVersion = m_Version;
                    m_ShapePos = p; m_ShapeScale = s; m_ShapeRot = r;
                }
                return m_Shape;
            }
        }

        static bool Same(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }

        /// <summary>Usable by physics now: alive, enabled, active, in a loaded scene, its body (if any) simulated.</summary>
        internal bool IsLive
        {
            get
            {
                if (m_Destroyed || !m_Enabled || m_GameObject == null || m_GameObject.m_Destroyed) return false;
                if (!m_GameObject.activeInHierarchy || m_GameObject.SceneOf == null) return false;
                Rigidbody2D rb = attachedRigidbody;
                return rb == null || rb.simulated;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size { get { return m_Size; } set { m_Size = value; Changed(); } }

        internal override Vector2[][] LocalPaths()
        {
            Vector2 o = offset, h = m_Size * 0.5f;
            return new[] { new[] { new Vector2(o.x - h.x, o.y - h.y), new Vector2(o.x + h.x, o.y - h.y),
                new Vector2(o.x + h.x, o.y + h.y), new Vector2(o.x - h.x, o.y + h.y) } };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        /// <summary>
        /// The circle is tested as a 20-sided polygon whose corners lie on the circle, so a point
        /// just inside the true edge between two corners fails OverlapPoint here, whereas Unity
        /// tests the exact circle.
        /// </summary>
        const int Sides = 20;
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; Changed(); } }

        /// <summary>A 20-sided polygon; the radius scales with the larger of the x and y scales.</summary>
        internal override Vector2[][] LocalPaths()
        {
            Vector3 s = transform.lossyScale;
            float sx = Math.Abs(s.x) > 1e-6f ? Math.Abs(s.x) : 1e-6f, sy = Math.Abs(s.y) > 1e-6f ? Math.Abs(s.y) : 1e-6f;
            float r = m_Radius * Math.Max(sx, sy);
            Vector2[] pts = new Vector2[Sides];
            for (int i = 0; i < Sides; i++)
            {
                double a = 2 * Math.PI * i / Sides;
                pts[i] = new Vector2(offset.x + (float)Math.Cos(a) * r / sx, offset.y + (float)Math.Sin(a) * r / sy);
            }
            return new[] { pts };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        // Paths stored flat (all points, then each path's length) so Instantiate copies them as plain arrays.
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        [SerializeField] int[] m_PathLengths = { 4 };

        public Vector2[] points
        {
            get { return GetPath(0); }
            set { if (pathCount == 0) pathCount = 1; SetPath(0, value); }
        }

        public int pathCount
        {
            get { return m_PathLengths.Length; }
            set
            {
                if (value < 0) value = 0;
                List<Vector2[]> paths = AllPaths();
                while (paths.Count > value) paths.RemoveAt(paths.Count - 1);
                while (paths.Count < value) paths.Add(new Vector2[0]);
                Store(paths);
            }
        }


        public Vector2[] GetPath(int index)
        {
            if (index < 0 || index >= m_PathLengths.Length) throw new ArgumentOutOfRangeException(nameof(index));
            int start = 0;
            for (int i = 0; i < index; i++) start += m_PathLengths[i];
            Vector2[] path = new Vector2[m_PathLengths[index]];
            Array.Copy(m_Points, start, path, 0, path.Length);
            return path;
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
            List<Vector2[]> paths = AllPaths();
            while (paths.Count <= index) paths.Add(new Vector2[0]);
            paths[index] = points == null ? new Vector2[0] : (Vector2[])points.Clone();
            Store(paths);
        }

        List<Vector2[]> AllPaths()
        {
            List<Vector2[]> paths = new List<Vector2[]>();
            for (int i = 0; i < m_PathLengths.Length; i++) paths.Add(GetPath(i));
            return paths;
        }

        void Store(List<Vector2[]> paths)
        {
            List<Vector2> all = new List<Vector2>();
            m_PathLengths = new int[paths.Count];
            for (int i = 0; i < paths.Count; i++)
            {
                all.AddRange(paths[i]);
                m_PathLengths[i] = paths[i].Length;
            }
            m_Points = all.ToArray();
            Changed();
        }

        internal override Vector2[][] LocalPaths()
        {
            Vector2[][] paths = new Vector2[m_PathLengths.Length][];
            for (int i = 0; i < paths.Length; i++)
            {
                paths[i] = GetPath(i);
                for (int j = 0; j < paths[i].Length; j++) paths[i][j] += offset;
            }
            return paths;
        }
    }
}
