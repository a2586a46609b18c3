// Helper of the Unity engine 2D physics stand-in (not a Unity type): the world outline of a collider as polygons or
// polylines, with overlap, containment, distance and ray tests used by colliders, queries and the simulation.
using System;

namespace UnityEngine
{
    internal sealed class Shape2D
    {
        internal readonly Vector2[][] paths;
        internal readonly bool closed;
        internal readonly float minX, minY, maxX, maxY;

        internal Shape2D(Vector2[][] paths, bool closed)
        {
            this.paths = paths;
            this.closed = closed;
            minX = minY = float.PositiveInfinity;
            maxX = maxY = float.NegativeInfinity;
            foreach (Vector2[] path in paths)
                foreach (Vector2 p in path)
                {
                    minX = Math.Min(minX, p.x); maxX = Math.Max(maxX, p.x);
                    minY = Math.Min(minY, p.y); maxY = Math.Max(maxY, p.y);
                }
            if (minX > maxX) minX = minY = maxX = maxY = 0f;
        }

        internal bool IsEmpty
        {
            get
            {
                foreach (Vector2[] path in paths) if (path.Length > 0) return false;
                return true;
            }
        }

        internal Vector2 Center { get { return new Vector2((minX + maxX) * 0.5f, (minY + maxY) * 0.5f); } }

        internal bool BoxOverlaps(Shape2D o, float tol)
        {
            return minX - tol <= o.maxX && o.minX - tol <= maxX && minY - tol <= o.maxY && o.minY - tol <= maxY;
        }

        int SegmentCount(Vector2[] path)
        {
            if (path.Length < 2) return path.Length == 1 ? 1 : 0;
            return closed ? path.Length : path.Length - 1;
        }

        /// <summary>Even-odd point test over all paths (open shapes contain nothing).</summary>
        internal bool Contains(Vector2 p)
        {
            if (!closed || p.x < minX || p.x > maxX || p.y < minY || p.y > maxY) return false;
            bool inside = false;
            foreach (Vector2[] path in paths)
                for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
                {
                    Vector2 a = path[i], b = path[j];
                    if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
                }
            return inside;
        }

        /// <summary>True when the outlines come within tol of each other or one lies inside the other.</summary>
        internal static bool Overlap(Shape2D a, Shape2D b, float tol)
        {
            if (a.IsEmpty || b.IsEmpty || !a.BoxOverlaps(b, tol)) return false;
            foreach (Vector2[] pa in a.paths)
            {
                int na = a.SegmentCount(pa);
                for (int i = 0; i < na; i++)
                {
                    Vector2 a1 = pa[i], a2 = pa[(i + 1) % pa.Length];
                    if (Math.Max(a1.x, a2.x) + tol < b.minX || Math.Min(a1.x, a2.x) - tol > b.maxX
                        || Math.Max(a1.y, a2.y) + tol < b.minY || Math.Min(a1.y, a2.y) - tol > b.maxY) continue;
                    foreach (Vector2[] pb in b.paths)
                    {
                        int nb = b.SegmentCount(pb);
                        for (int j = 0; j < nb; j++)
                            if (SegmentDistance(a1, a2, pb[j], pb[(j + 1) % pb.Length]) <= tol) return true;
                    }
                }
            }
            foreach (Vector2[] pb in b.paths) if (pb.Length > 0 && a.Contains(pb[0])) return true;
            foreach (Vector2[] pa in a.paths) if (pa.Length > 0 && b.Contains(pa[0])) return true;
            return false;
        }

        static float Cross(float ax, float ay, float bx, float by) { return ax * by - ay * bx; }

        static float PointSegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            float ex = b.x - a.x, ey = b.y - a.y, len = ex * ex + ey * ey;
            float t = len > 0f ? Math.Clamp(((p.x - a.x) * ex + (p.y - a.y) * ey) / len, 0f, 1f) : 0f;
            float dx = a.x + ex * t - p.x, dy = a.y + ey * t - p.y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        internal static float SegmentDistance(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
        {
            float d1 = Cross(b2.x - b1.x, b2.y - b1.y, a1.x - b1.x, a1.y - b1.y);
            float d2 = Cross(b2.x - b1.x, b2.y - b1.y, a2.x - b1.x, a2.y - b1.y);
            float d3 = Cross(a2.x - a1.x, a2.y - a1.y, b1.x - a1.x, b1.y - a1.y);
            float d4 = Cross(a2.x - a1.x, a2.y - a1.y, b2.x - a1.x, b2.y - a1.y);
            if (d1 * d2 < 0f && d3 * d4 < 0f) return 0f;
            return Math.Min(Math.Min(PointSegmentDistance(a1, b1, b2), PointSegmentDistance(a2, b1, b2)),
                Math.Min(PointSegmentDistance(b1, a1, a2), PointSegmentDistance(b2, a1, a2)));
        }

        /// <summary>Ray o + d*t (0 &lt;= t &lt;= maxT) against segment a-b.</summary>
        internal static bool RaySegment(Vector2 o, Vector2 d, Vector2 a, Vector2 b, float maxT, out float t)
        {
            float ex = b.x - a.x, ey = b.y - a.y;
            float den = Cross(d.x, d.y, ex, ey);
            t = 0f;
            if (Math.Abs(den) < 1e-12f) return false;
            float wx = a.x - o.x, wy = a.y - o.y;
            t = Cross(wx, wy, ex, ey) / den;
            float u = Cross(wx, wy, d.x, d.y) / den;
            return t >= 0f && t <= maxT && u >= -1e-6f && u <= 1f + 1e-6f;
        }

        /// <summary>Normal of segment a-b turned to face against the direction d.</summary>
        internal static Vector2 FacingNormal(Vector2 a, Vector2 b, Vector2 d)
        {
            Vector2 n = new Vector2(a.y - b.y, b.x - a.x).normalized;
            return n.x * d.x + n.y * d.y > 0f ? -n : n;
        }

        /// <summary>Nearest crossing of the ray o + d*t with the outline; normal faces against d.</summary>
        internal bool Cast(Vector2 o, Vector2 d, float maxT, out float t, out Vector2 normal)
        {
            t = float.PositiveInfinity;
            normal = Vector2.zero;
            bool hit = false;
            foreach (Vector2[] path in paths)
            {
                int n = SegmentCount(path);
                for (int i = 0; i < n; i++)
                {
                    Vector2 a = path[i], b = path[(i + 1) % path.Length];
                    if (RaySegment(o, d, a, b, maxT, out float ti) && ti < t)
                    {
                        t = ti;
                        normal = FacingNormal(a, b, d);
                        hit = true;
                    }
                }
            }
            return hit;
        }

        /// <summary>
        /// Sweeps this (closed, convex) shape along d for t in [0, maxT] against other: the nearest t where they touch.
        /// point is the touching point on other, normal faces against d.
        /// </summary>
        internal bool Sweep(Shape2D other, Vector2 d, float maxT, out float t, out Vector2 point, out Vector2 normal)
        {
            t = float.PositiveInfinity;
            point = normal = Vector2.zero;
            foreach (Vector2[] path in paths)
                foreach (Vector2 v in path)
                    if (other.Cast(v, d, maxT, out float ti, out Vector2 ni) && ti < t)
                    {
                        t = ti; point = v + d * ti; normal = ni;
                    }
            Vector2 back = -d;
            foreach (Vector2[] path in other.paths)
                foreach (Vector2 w in path)
                    if (Cast(w, back, maxT, out float ti, out Vector2 ni) && ti < t)
                    {
                        t = ti; point = w; normal = -ni;
                    }
            return !float.IsPositiveInfinity(t);
        }
    }
}
