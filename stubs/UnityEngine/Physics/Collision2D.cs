// Stand-in for the Unity engine's Collision2D, ContactPoint2D and RaycastHit2D (plain data the 2D physics stand-in fills).
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collider2D m_Collider, m_OtherCollider;
        internal Rigidbody2D m_Rigidbody, m_OtherRigidbody;
        internal Vector2 m_RelativeVelocity;
        internal ContactPoint2D[] m_Contacts;

        /// <summary>The incoming collider (the other object's).</summary>
        public Collider2D collider { get { return m_Collider; } }
        /// <summary>This object's collider.</summary>
        public Collider2D otherCollider { get { return m_OtherCollider; } }
        public Rigidbody2D rigidbody { get { return m_Rigidbody; } }
        public Rigidbody2D otherRigidbody { get { return m_OtherRigidbody; } }
        public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider != null ? m_Collider.gameObject : null; } }
        public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider != null ? m_Collider.transform : null; } }
        /// <summary>This object's velocity relative to the other one's at the moment of the contact.</summary>
        public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
        /// <summary>
        /// Always true here; in Unity this is false when the collision response was disabled, for
        /// example by an effector.
        /// </summary>
        public bool enabled { get { return true; } }
        /// <summary>
        /// Returns the same stored array on every read, whereas Unity allocates a new array each
        /// time this is read.
        /// </summary>
        public ContactPoint2D[] contacts { get { return m_Contacts; } }
    }

    public struct ContactPoint2D
    {
        internal Vector2 m_Point, m_Normal, m_RelativeVelocity;
        internal Collider2D m_Collider, m_OtherCollider;

        public Vector2 point { get { return m_Point; } }
        /// <summary>Points away from the other collider, toward this one.</summary>
        public Vector2 normal { get { return m_Normal; } }
        public Vector2 relativeVelocity { get { return m_RelativeVelocity; } }
        public Collider2D collider { get { return m_Collider; } }
        public Collider2D otherCollider { get { return m_OtherCollider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Rigidbody2D otherRigidbody { get { return m_OtherCollider != null ? m_OtherCollider.attachedRigidbody : null; } }
        /// <summary>
        /// Always true, unlike Unity, where an effector can disable a contact.
        /// </summary>
        public bool enabled { get { return true; } }
    }

    public struct RaycastHit2D
    {
        Vector2 m_Centroid, m_Point, m_Normal;
        float m_Distance, m_Fraction;
        Collider2D m_Collider;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction, Vector2 centroid)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
            m_Fraction = fraction;
            m_Centroid = centroid;
        }

        public Vector2 centroid { get { return m_Centroid; } set { m_Centroid = value; } }
        public Vector2 point { get { return m_Point; } set { m_Point = value; } }
        public Vector2 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public float fraction { get { return m_Fraction; } set { m_Fraction = value; } }
        public Collider2D collider { get { return m_Collider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

        public Transform transform
        {
            get
            {
                Rigidbody2D rb = rigidbody;
                return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null;
            }
        }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }
}
