// Stand-in for the Unity engine's Physics2D (plain: line, ray and box casts against collider shapes, the layer collision
// matrix, and a simple fixed-step simulation with push-out contacts and OnCollision/OnTrigger Enter/Exit messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        /// <summary>Contacts count within this gap, so a body resting on a surface stays in contact.</summary>
        const float ContactOffset = 0.005f;
        /// <summary>A contact already made ends only beyond this gap (no exit/enter flicker of a body rocking on a surface).</summary>
        const float KeepOffset = 0.05f;
        /// <summary>Coulomb friction of every contact (no materials here).</summary>
        const float Friction = 0.1f;
        /// <summary>Angular velocity damping per second while in contact with a surface.</summary>
        const float ContactAngularDamping = 5f;

        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;

        [NonSerialized] static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        [NonSerialized] static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        [NonSerialized] static readonly int[] s_LayerCollides = NewMatrix();
        [NonSerialized] static readonly HashSet<long> s_IgnoredPairs = new HashSet<long>();
        [NonSerialized] static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();
        [NonSerialized] static bool s_Hooked;

        sealed class Contact
        {
            internal Collider2D a, b;
            internal Rigidbody2D ra, rb;
            internal bool trigger;
            internal Vector2 relativeVelocity, point, normal;   // velocity of a relative to b; normal from b toward a
        }

        static int[] NewMatrix()
        {
            int[] m = new int[32];
            for (int i = 0; i < 32; i++) m[i] = AllLayers;
            return m;
        }

        internal static void Track(Rigidbody2D body) { Hook(); s_Bodies.Add(body); }
        internal static void Track(Collider2D collider) { Hook(); s_Colliders.Add(collider); }

        static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            Engine.OnFixedStep += () => Simulate(Time.fixedDeltaTime);
            Engine.OnReset += () =>
            {
                s_Bodies.Clear();
                s_Colliders.Clear();
                s_Contacts.Clear();
                s_IgnoredPairs.Clear();
            };
        }

        static long Key(Object a, Object b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        #region layers and pairs

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore) { s_LayerCollides[layer1] &= ~(1 << layer2); s_LayerCollides[layer2] &= ~(1 << layer1); }
            else { s_LayerCollides[layer1] |= 1 << layer2; s_LayerCollides[layer2] |= 1 << layer1; }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (s_LayerCollides[layer1] & (1 << layer2)) == 0; }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { IgnoreCollision(collider1, collider2, true); }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (ignore) s_IgnoredPairs.Add(Key(collider1, collider2));
            else s_IgnoredPairs.Remove(Key(collider1, collider2));
        }

        static bool PairAllowed(Collider2D a, Collider2D b)
        {
            return !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) && !s_IgnoredPairs.Contains(Key(a, b));
        }

        #endregion

        #region queries

        static bool Candidate(Collider2D c, int layerMask, float minDepth, float maxDepth)
        {
            if (!c.IsLive || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) return false;
            float z = c.transform.position.z;
            return z >= minDepth && z <= maxDepth;
        }

        /// <summary>Every collider the ray origin + dir*t (0..distance, dir of length 1) meets, nearest first.</summary>
        static List<RaycastHit2D> CastRay(Vector2 origin, Vector2 dir, float distance, int layerMask, float minDepth, float maxDepth)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in s_Colliders.ToArray())
            {
                if (!Candidate(c, layerMask, minDepth, maxDepth)) continue;
                Shape2D s = c.WorldShape;
                float t;
                Vector2 n;
                if (queriesStartInColliders && s.Contains(origin)) { t = 0f; n = -dir; }
                else if (!s.Cast(origin, dir, distance, out t, out n)) continue;
                hits.Add(new RaycastHit2D(c, origin + dir * t, n, t, Fraction(t, distance), origin + dir * t));
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        static float Fraction(float t, float distance)
        {
            return distance > 0f && !float.IsInfinity(distance) ? t / distance : 0f;
        }

        static RaycastHit2D First(List<RaycastHit2D> hits) { return hits.Count > 0 ? hits[0] : new RaycastHit2D(); }

        static int Fill(List<RaycastHit2D> hits, RaycastHit2D[] results)
        {
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        static List<RaycastHit2D> CastLine(Vector2 start, Vector2 end, int layerMask, float minDepth, float maxDepth)
        {
            Vector2 d = end - start;
            float len = d.magnitude;
            return CastRay(start, len > 0f ? d / len : Vector2.zero, len, layerMask, minDepth, maxDepth);
        }

        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Fill(CastLine(start, end, layerMask, minDepth, maxDepth), results);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return First(CastRay(origin, direction.normalized, Math.Max(distance, 0f), layerMask, minDepth, maxDepth));
        }

        /// <summary>
        /// Drags a box (rotated by angle) from origin along direction; a collider it already overlaps is hit at distance
        /// 0 with the point in the middle of the overlap. A negative distance casts nothing beyond the start.
        /// </summary>
        static List<RaycastHit2D> CastBox(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            Vector2 dir = direction.normalized;
            if (float.IsNaN(distance) || distance < 0f) distance = 0f;
            float rad = angle * Mathf.Deg2Rad, cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
            Vector2 h = size * 0.5f;
            Vector2[] corners = { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
            for (int i = 0; i < 4; i++)
                corners[i] = origin + new Vector2(corners[i].x * cos - corners[i].y * sin, corners[i].x * sin + corners[i].y * cos);
            Shape2D box = new Shape2D(new[] { corners }, true);

            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in s_Colliders.ToArray())
            {
                if (!Candidate(c, layerMask, minDepth, maxDepth)) continue;
                Shape2D s = c.WorldShape;
                if (Shape2D.Overlap(box, s, 0f))
                {
                    if (!queriesStartInColliders) continue;
                    Vector2 p = new Vector2((Math.Max(box.minX, s.minX) + Math.Min(box.maxX, s.maxX)) * 0.5f,
                        (Math.Max(box.minY, s.minY) + Math.Min(box.maxY, s.maxY)) * 0.5f);
                    hits.Add(new RaycastHit2D(c, p, -dir, 0f, 0f, origin));
                }
                else if (dir.sqrMagnitude > 0f && box.Sweep(s, dir, distance, out float t, out Vector2 point, out Vector2 normal))
                    hits.Add(new RaycastHit2D(c, point, normal, t, Fraction(t, distance), origin + dir * t));
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Fill(CastBox(origin, size, angle, direction, distance, layerMask, minDepth, maxDepth), results);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            foreach (Collider2D c in s_Colliders.ToArray())
                if (Candidate(c, layerMask, minDepth, maxDepth) && c.WorldShape.Contains(point)) return c;
            return null;
        }

        /// <summary>Touching = in contact at the last simulation step with any collider on layerMask.</summary>
        internal static bool Touching(Collider2D c, int layerMask)
        {
            if (c == null || !c.IsLive) return false;
            foreach (Contact k in s_Contacts.Values)
            {
                Collider2D o = ReferenceEquals(k.a, c) ? k.b : ReferenceEquals(k.b, c) ? k.a : null;
                if (o == null || !o.IsLive) continue;
                if ((layerMask & (1 << o.gameObject.layer)) != 0) return true;
            }
            return false;
        }

        #endregion

        #region simulation

        /// <summary>
        /// One fixed step: bodies integrate and move, overlapping pairs (at least one with a body) become contacts,
        /// dynamic bodies are pushed out of static and kinematic colliders, and Enter/Exit messages go out.
        /// </summary>
        public static bool Simulate(float step)
        {
            if (step <= 0f) return false;
            s_Bodies.RemoveAll(b => ReferenceEquals(b, null) || b.m_Destroyed);
            s_Colliders.RemoveAll(c => ReferenceEquals(c, null) || c.m_Destroyed);

            foreach (Rigidbody2D b in s_Bodies.ToArray())
            {
                if (b.IsLive) b.Integrate(step);
                else b.Forget();
            }

            List<Collider2D> live = new List<Collider2D>();
            List<Rigidbody2D> owners = new List<Rigidbody2D>();
            foreach (Collider2D c in s_Colliders)
                if (c.IsLive)
                {
                    live.Add(c);
                    owners.Add(c.attachedRigidbody);
                }

            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            for (int i = 0; i < live.Count; i++)
            {
                Collider2D a = live[i];
                Rigidbody2D ra = owners[i];
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D b = live[j];
                    Rigidbody2D rb = owners[j];
                    // Any pair with at least one body is tested. A kinematic body meeting a static
                    // collider or another kinematic body therefore makes a non-trigger contact and
                    // gets collision messages. Unity gives such pairs contacts only when
                    // useFullKinematicContacts is on.
                    if ((ra == null && rb == null) || ReferenceEquals(ra, rb) || !PairAllowed(a, b)) continue;
                    Shape2D sa = a.WorldShape, sb = b.WorldShape;
                    long key = Key(a, b);
                    if (!Shape2D.Overlap(sa, sb, s_Contacts.ContainsKey(key) ? KeepOffset : ContactOffset)) continue;
                    Vector2 va = ra != null ? ra.m_StepVelocity : Vector2.zero, vb = rb != null ? rb.m_StepVelocity : Vector2.zero;
                    // Each contact holds one point, the centre of the two bounding boxes' overlap,
                    // and a normal along x or y. Unity reports up to two manifold points found on
                    // the actual shapes.
                    now[key] = new Contact
                    {
                        a = a, b = b, ra = ra, rb = rb, trigger = a.isTrigger || b.isTrigger, relativeVelocity = va - vb,
                        point = new Vector2((Math.Max(sa.minX, sb.minX) + Math.Min(sa.maxX, sb.maxX)) * 0.5f,
                            (Math.Max(sa.minY, sb.minY) + Math.Min(sa.maxY, sb.maxY)) * 0.5f),
                        normal = PushAxis(sa, sb, out _)
                    };
                }
            }

            foreach (Contact k in now.Values)
            {
                if (k.trigger) continue;
                bool da = k.ra != null && k.ra.IsDynamic, db = k.rb != null && k.rb.IsDynamic;
                // Only a dynamic body meeting a kinematic or static one is separated. Two
                // overlapping dynamic bodies get contact messages but no push-out or velocity
                // change, whereas Unity's solver separates them as well.
                if (da && !db) Resolve(k.a, k.ra, k.b, k.rb, step);
                else if (db && !da) Resolve(k.b, k.rb, k.a, k.ra, step);
            }

            Dictionary<long, Contact> before = s_Contacts;
            s_Contacts = now;
            // Only Enter and Exit messages go out. Unlike Unity, a contact that lasts across steps
            // sends no OnCollisionStay2D or OnTriggerStay2D.
            foreach (KeyValuePair<long, Contact> e in now)
                if (!before.ContainsKey(e.Key)) Send(e.Value, true);
            foreach (KeyValuePair<long, Contact> e in before)
                if (!now.ContainsKey(e.Key)) Send(e.Value, false);
            return true;
        }

        /// <summary>Axis of least AABB overlap, as the unit normal pointing from b toward a; depth is that overlap.</summary>
        static Vector2 PushAxis(Shape2D a, Shape2D b, out float depth)
        {
            // Separation uses the bounding boxes, not the true outlines, so a rotated or curved
            // shape is pushed along x or y by its box overlap. Unity resolves along the contact
            // normal between the actual shapes.
            float ox = Math.Min(a.maxX - b.minX, b.maxX - a.minX);
            float oy = Math.Min(a.maxY - b.minY, b.maxY - a.minY);
            if (oy <= ox)
            {
                depth = oy;
                return a.minY + a.maxY >= b.minY + b.maxY ? Vector2.up : Vector2.down;
            }
            depth = ox;
            return a.minX + a.maxX >= b.minX + b.maxX ? Vector2.right : Vector2.left;
        }

        /// <summary>Pushes dynamic body ra (collider a) out of collider b, removes the velocity into b, applies friction.</summary>
        static void Resolve(Collider2D a, Rigidbody2D ra, Collider2D b, Rigidbody2D rb, float dt)
        {
            Vector2 n = PushAxis(a.WorldShape, b.WorldShape, out float depth);
            if (depth <= 0f) return;
            ra.Shift(n * depth);
            Vector2 vb = rb != null ? rb.m_StepVelocity : Vector2.zero;
            Vector2 rel = ra.velocity - vb;
            float vn = Vector2.Dot(rel, n);
            if (vn >= 0f) return;
            Vector2 tangent = new Vector2(-n.y, n.x);
            float vt = Vector2.Dot(rel, tangent);
            vt -= Math.Sign(vt) * Math.Min(Math.Abs(vt), Friction * -vn);
            ra.SetVelocityRaw(vb + tangent * vt);
            ra.angularVelocity *= 1f / (1f + ContactAngularDamping * dt);
        }

        static void Send(Contact k, bool enter)
        {
            if (k.trigger)
            {
                string msg = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
                Deliver(k.a, k.ra, msg, k.b);
                Deliver(k.b, k.rb, msg, k.a);
                return;
            }
            string name = enter ? "OnCollisionEnter2D" : "OnCollisionExit2D";
            Deliver(k.a, k.ra, name, MakeCollision(k.a, k.ra, k.b, k.rb, k.relativeVelocity, k.point, k.normal));
            Deliver(k.b, k.rb, name, MakeCollision(k.b, k.rb, k.a, k.ra, -k.relativeVelocity, k.point, -k.normal));
        }

        static Collision2D MakeCollision(Collider2D self, Rigidbody2D selfBody, Collider2D other, Rigidbody2D otherBody, Vector2 relative, Vector2 point, Vector2 normal)
        {
            return new Collision2D
            {
                m_Collider = other, m_OtherCollider = self, m_Rigidbody = otherBody, m_OtherRigidbody = selfBody, m_RelativeVelocity = relative,
                m_Contacts = new[] { new ContactPoint2D { m_Point = point, m_Normal = normal, m_RelativeVelocity = relative, m_Collider = self, m_OtherCollider = other } }
            };
        }

        /// <summary>To the collider's object, and to its body's object when that is another one.</summary>
        static void Deliver(Collider2D c, Rigidbody2D body, string message, object arg)
        {
            if (c == null || c.gameObject == null) return;
            Engine.SendToComponents(c.gameObject, message, arg);
            if (body != null && !ReferenceEquals(body.gameObject, c.gameObject)) Engine.SendToComponents(body.gameObject, message, arg);
        }

        #endregion
    }
}
