// Stand-in for the Unity engine's Rigidbody2D and its enums (plain: integrates velocity, gravity, forces and drag each
// fixed step and moves its Transform; members the game and the sprite slicer call).
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
        FreezeAll = 7
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] bool m_Simulated = true;
        [SerializeField] float m_Mass = 1f;
        [NonSerialized] Vector2 m_Velocity;
        [NonSerialized] float m_AngularVelocity;
        public float gravityScale = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints2D constraints;

        [NonSerialized] Vector2 m_Force;
        [NonSerialized] float m_Torque;
        [NonSerialized] bool m_HasMove, m_HasMoveRotation, m_MoveDriven, m_HasLast;
        [NonSerialized] Vector2 m_MoveTarget, m_LastPos;
        [NonSerialized] float m_MoveRotationTarget;
        /// <summary>Velocity used for contacts this step (kinematic bodies: how far they really went).</summary>
        [NonSerialized] internal Vector2 m_StepVelocity;

        public Rigidbody2D()
        {
            Physics2D.Track(this);
        }

        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; } }

        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = Math.Max(value, 1e-4f); } }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; m_MoveDriven = false; }
        }

        /// <summary>Degrees per second.</summary>
        public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }

        public Vector2 position
        {
            get { return transform.position; }
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }

        /// <summary>Degrees about z.</summary>
        public float rotation
        {
            // Read back from the Transform's euler angles, so it wraps as they do, whereas Unity's
            // body rotation keeps accumulating past a full turn.
            get { return transform.eulerAngles.z; }
            set { SetAngle(value); }
        }

        /// <summary>Moment of inertia from the mass and the extent of the attached colliders (as a box).</summary>
        public float inertia
        {
            get
            {
                float w = 1f, h = 1f;
                bool any = false;
                float minX = 0, minY = 0, maxX = 0, maxY = 0;
                foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
                {
                    if (c.attachedRigidbody != this) continue;
                    Shape2D s = c.WorldShape;
                    if (!any) { minX = s.minX; minY = s.minY; maxX = s.maxX; maxY = s.maxY; any = true; }
                    else { minX = Math.Min(minX, s.minX); minY = Math.Min(minY, s.minY); maxX = Math.Max(maxX, s.maxX); maxY = Math.Max(maxY, s.maxY); }
                }
                if (any) { w = maxX - minX; h = maxY - minY; }
                return Math.Max(m_Mass * (w * w + h * h) / 12f, m_Mass * 0.01f);
            }
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) m_Velocity += force / m_Mass;
            else m_Force += force;
        }

        public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) m_AngularVelocity += torque / inertia * Mathf.Rad2Deg;
            else m_Torque += torque;
        }

        /// <summary>Moves the body there at the next fixed step; the body gets the velocity of that move.</summary>
        public void MovePosition(Vector2 position)
        {
            m_MoveTarget = position;
            m_HasMove = true;
        }

        public void MoveRotation(float angle)
        {
            m_MoveRotationTarget = angle;
            m_HasMoveRotation = true;
        }

        public void MoveRotation(Quaternion angle) { MoveRotation(angle.eulerAngles.z); }

        /// <summary>Usable by physics now: alive, active, in a loaded scene, simulated.</summary>
        internal bool IsLive
        {
            get
            {
                return !m_Destroyed && m_GameObject != null && !m_GameObject.m_Destroyed && m_Simulated
                    && m_GameObject.activeInHierarchy && m_GameObject.SceneOf != null;
            }
        }

        internal bool IsDynamic { get { return m_BodyType == RigidbodyType2D.Dynamic; } }

        void SetAngle(float z)
        {
            Vector3 e = transform.eulerAngles;
            transform.rotation = Quaternion.Euler(e.x, e.y, z);
        }

        /// <summary>One step of dt: forces, gravity, drag, constraints, moves; writes the Transform.</summary>
        internal void Integrate(float dt)
        {
            Vector2 start = position;
            Vector2 pos = start;
            float angle = rotation, startAngle = angle;
            bool turned = false;
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                m_Velocity += (Physics2D.gravity * gravityScale + m_Force / m_Mass) * dt;
                if (m_Torque != 0f) m_AngularVelocity += m_Torque / inertia * Mathf.Rad2Deg * dt;
                m_Velocity *= 1f / (1f + drag * dt);
                m_AngularVelocity *= 1f / (1f + angularDrag * dt);
            }
            else if (m_BodyType == RigidbodyType2D.Kinematic && m_MoveDriven && !m_HasMove)
            {
                m_Velocity = Vector2.zero;
                m_AngularVelocity = 0f;
                m_MoveDriven = false;
            }
            m_Force = Vector2.zero;
            m_Torque = 0f;
            if (m_BodyType != RigidbodyType2D.Static)
            {
                if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) m_Velocity.x = 0f;
                if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) m_Velocity.y = 0f;
                if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) m_AngularVelocity = 0f;
                pos += m_Velocity * dt;
                if (m_AngularVelocity != 0f) { angle += m_AngularVelocity * dt; turned = true; }
            }
            if (m_HasMove && m_BodyType != RigidbodyType2D.Static)
            {
                pos = m_MoveTarget;
                m_Velocity = (pos - start) / dt;
                m_MoveDriven = true;
            }
            if (m_HasMoveRotation && m_BodyType != RigidbodyType2D.Static)
            {
                angle = m_MoveRotationTarget;
                m_AngularVelocity = Mathf.DeltaAngle(startAngle, angle) / dt;
                m_MoveDriven = turned = true;
            }
            m_HasMove = m_HasMoveRotation = false;
            if (pos.x != start.x || pos.y != start.y) position = pos;
            if (turned) SetAngle(angle);

            // Contacts use how far a kinematic body really went (moves, tweens, parents) since the last step.
            Vector2 now = position;
            m_StepVelocity = m_BodyType == RigidbodyType2D.Kinematic && m_HasLast ? (now - m_LastPos) / dt
                : m_BodyType == RigidbodyType2D.Static ? Vector2.zero : m_Velocity;
            m_LastPos = now;
            m_HasLast = true;
        }

        /// <summary>Pushes the body by delta (collision response).</summary>
        internal void Shift(Vector2 delta)
        {
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
            m_LastPos += delta;
        }

        internal void SetVelocityRaw(Vector2 v) { m_Velocity = v; }

        /// <summary>Not simulated this step: the next live step starts measuring anew.</summary>
        internal void Forget() { m_HasLast = false; m_HasMove = m_HasMoveRotation = false; }
    }
}
