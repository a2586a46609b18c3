// Stand-in for the Unity engine's ParticleSystem with its main, emission and shape modules (plain but working: particles are emitted, move, age each frame and die).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Hemisphere = 2,
        Cone = 4,
        Box = 5,
        Circle = 10,
        CircleEdge = 11,
        SingleSidedEdge = 12,
        Rectangle = 18
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin;
            public float constantMax;
            public AnimationCurve curve;
            public float curveMultiplier;

            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                constantMin = constantMax = constant;
                curve = null;
                curveMultiplier = 1f;
            }

            public MinMaxCurve(float min, float max) : this(min)
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constantMax = max;
            }

            public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }

            // t: 0..1 through the system's duration; lerp: the particle's random factor.
            public float Evaluate(float t, float lerp = 0f)
            {
                if (mode == ParticleSystemCurveMode.TwoConstants) return Mathf.Lerp(constantMin, constantMax, lerp);
                if (mode != ParticleSystemCurveMode.Constant && curve != null) return curve.Evaluate(t) * curveMultiplier;
                return constantMax;
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color colorMin;
            public Color colorMax;
            public Gradient gradient;

            public MinMaxGradient(Color color)
            {
                mode = ParticleSystemGradientMode.Color;
                colorMin = colorMax = color;
                gradient = null;
            }

            public MinMaxGradient(Color min, Color max) : this(min)
            {
                mode = ParticleSystemGradientMode.TwoColors;
                colorMax = max;
            }

            public Color color { get { return colorMax; } set { colorMin = colorMax = value; } }

            public Color Evaluate(float t, float lerp = 0f)
            {
                if (mode == ParticleSystemGradientMode.TwoColors) return Color.Lerp(colorMin, colorMax, lerp);
                if (mode != ParticleSystemGradientMode.Color && gradient != null) return gradient.Evaluate(t);
                return colorMax;
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        [Serializable]
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
            public float startLifetime;
            public float startSize;
            public Color32 startColor;
            public float rotation;
            public uint randomSeed;

            // The old name of remainingLifetime, which the game uses.
            public float lifetime { get { return remainingLifetime; } set { remainingLifetime = value; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }

            public float duration { get { return s.m_Duration; } set { s.m_Duration = value; } }
            public bool loop { get { return s.m_Loop; } set { s.m_Loop = value; } }
            public bool playOnAwake { get { return s.m_PlayOnAwake; } set { s.m_PlayOnAwake = value; } }
            public MinMaxCurve startLifetime { get { return s.m_StartLifetime; } set { s.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return s.m_StartSpeed; } set { s.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return s.m_StartSize; } set { s.m_StartSize = value; } }
            public MinMaxGradient startColor { get { return s.m_StartColor; } set { s.m_StartColor = value; } }
            public int maxParticles { get { return s.m_MaxParticles; } set { s.m_MaxParticles = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem s) { this.s = s; }

            public bool enabled { get { return s.m_EmissionEnabled; } set { s.m_EmissionEnabled = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem s;
            internal ShapeModule(ParticleSystem s) { this.s = s; }

            public bool enabled { get { return s.m_ShapeEnabled; } set { s.m_ShapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return s.m_ShapeType; } set { s.m_ShapeType = value; } }
            public float radius { get { return s.m_Radius; } set { s.m_Radius = value; } }
            public Vector3 box { get { return s.m_Box; } set { s.m_Box = value; } }
        }

        [NonSerialized] static readonly List<ParticleSystem> live = new List<ParticleSystem>();
        /// <summary>
        /// All systems share one generator with a fixed seed, reseeded on reset, so runs repeat
        /// exactly. Unity gives each system a random seed unless told otherwise.
        /// </summary>
        [NonSerialized] static System.Random rng = new System.Random(12345);
        [NonSerialized] static bool hooked;

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] MinMaxCurve m_StartSize = 1f;
        [SerializeField] MinMaxCurve m_StartRotation = 0f;
        [SerializeField] MinMaxGradient m_StartColor = Color.white;
        [SerializeField] MinMaxCurve m_GravityModifier = 0f;
        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] ParticleSystemSimulationSpace m_SimulationSpace = ParticleSystemSimulationSpace.Local;
        [SerializeField] float m_SimulationSpeed = 1f;
        [SerializeField] bool m_UseUnscaledTime;
        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] MinMaxCurve m_RateOverTime = 10f;
        [SerializeField] int m_BurstCount;
        [SerializeField] bool m_ShapeEnabled = true;
        [SerializeField] ParticleSystemShapeType m_ShapeType = ParticleSystemShapeType.Cone;
        [SerializeField] float m_Radius = 1f;
        [SerializeField] Vector3 m_Box = Vector3.one;

        [NonSerialized] List<Particle> particles = new List<Particle>();
        [NonSerialized] bool playing, paused, awoken;
        [NonSerialized] float m_Time, toEmit;

        public ParticleSystem()
        {
            live.Add(this);
            if (!hooked)
            {
                hooked = true;
                Engine.OnFrame += StepAll;
                Engine.OnReset += () => rng = new System.Random(12345);
            }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        // The old per-system shortcuts the game uses (same values as the main module).
        public Color startColor { get { return m_StartColor.color; } set { m_StartColor = value; } }
        public float startSize { get { return m_StartSize.constant; } set { m_StartSize = value; } }
        public float startLifetime { get { return m_StartLifetime.constant; } set { m_StartLifetime = value; } }
        public float startSpeed { get { return m_StartSpeed.constant; } set { m_StartSpeed = value; } }
        public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float duration { get { return m_Duration; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        public bool isPlaying { get { return playing && !paused; } }
        public bool isEmitting { get { return playing && !paused && (m_Loop || m_Time < m_Duration); } }
        public float time { get { return m_Time; } set { m_Time = value; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            awoken = true;
            if (!playing)
            {
                m_Time = 0f;
                toEmit = 0f;
                if (m_EmissionEnabled && m_BurstCount > 0) Emit(m_BurstCount);
            }
            playing = true;
            paused = false;
            if (withChildren) ForChildren(p => p.Play(false));
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            awoken = true;
            playing = false;
            paused = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) particles.Clear();
            if (withChildren) ForChildren(p => p.Stop(false, stopBehavior));
        }

        public void Pause(bool withChildren = true)
        {
            paused = true;
            if (withChildren) ForChildren(p => p.Pause(false));
        }

        public void Clear(bool withChildren = true)
        {
            particles.Clear();
            if (withChildren) ForChildren(p => p.Clear(false));
        }

        public bool IsAlive(bool withChildren = true)
        {
            if (particles.Count > 0 || isEmitting) return true;
            bool alive = false;
            if (withChildren) ForChildren(p => alive |= p.IsAlive(false));
            return alive;
        }

        public void Emit(int count)
        {
            // Only World space places new particles at the transform. Custom is treated like Local
            // here, whereas Unity uses the custom simulation transform.
            Vector3 origin = m_SimulationSpace == ParticleSystemSimulationSpace.World && transform != null ? transform.position : Vector3.zero;
            Quaternion rot = m_SimulationSpace == ParticleSystemSimulationSpace.World && transform != null ? transform.rotation : Quaternion.identity;
            float t = m_Duration > 0f ? Mathf.Repeat(m_Time, m_Duration) / m_Duration : 0f;
            for (int i = 0; i < count && particles.Count < m_MaxParticles; i++)
            {
                Vector3 offset, dir;
                Shape(out offset, out dir);
                float life = m_StartLifetime.Evaluate(t, Rand());
                particles.Add(new Particle
                {
                    position = origin + rot * offset,
                    velocity = rot * dir * m_StartSpeed.Evaluate(t, Rand()),
                    remainingLifetime = life,
                    startLifetime = life,
                    startSize = m_StartSize.Evaluate(t, Rand()),
                    startColor = m_StartColor.Evaluate(t, Rand()),
                    rotation = m_StartRotation.Evaluate(t, Rand()),
                    randomSeed = (uint)rng.Next()
                });
            }
        }

        public int GetParticles(Particle[] output)
        {
            int n = Math.Min(output.Length, particles.Count);
            particles.CopyTo(0, output, 0, n);
            return n;
        }

        public void SetParticles(Particle[] input, int size)
        {
            particles.Clear();
            for (int i = 0; i < size && i < input.Length; i++) particles.Add(input[i]);
        }

        public void SetParticles(Particle[] input) { SetParticles(input, input.Length); }

        /// <summary>
        /// This differs from Unity in two ways. withChildren is ignored. The whole span t runs as
        /// one Step rather than in fixed-size steps.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            if (restart)
            {
                particles.Clear();
                m_Time = 0f;
            }
            playing = true;
            Step(t);
            paused = true;
        }

        static float Rand() { return (float)rng.NextDouble(); }

        void Shape(out Vector3 offset, out Vector3 dir)
        {
            if (!m_ShapeEnabled)
            {
                offset = Vector3.zero;
                dir = Vector3.forward;
                return;
            }
            switch (m_ShapeType)
            {
                case ParticleSystemShapeType.Sphere:
                case ParticleSystemShapeType.Hemisphere:
                    dir = RandomDirection();
                    if (m_ShapeType == ParticleSystemShapeType.Hemisphere && dir.z < 0f) dir.z = -dir.z;
                    offset = dir * m_Radius * Rand();
                    break;
                case ParticleSystemShapeType.Circle:
                case ParticleSystemShapeType.CircleEdge:
                    double a = Rand() * Math.PI * 2;
                    dir = new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0f);
                    offset = dir * m_Radius * (m_ShapeType == ParticleSystemShapeType.Circle ? (float)Math.Sqrt(Rand()) : 1f);
                    break;
                case ParticleSystemShapeType.SingleSidedEdge:
                    offset = new Vector3((Rand() * 2f - 1f) * m_Radius, 0f, 0f);
                    dir = Vector3.up;
                    break;
                case ParticleSystemShapeType.Box:
                case ParticleSystemShapeType.Rectangle:
                    // Rectangle shares the box branch, so it also spreads along z by m_Box.z.
                    // Unity's rectangle shape is flat.
                    offset = new Vector3((Rand() - 0.5f) * m_Box.x, (Rand() - 0.5f) * m_Box.y, (Rand() - 0.5f) * m_Box.z);
                    dir = Vector3.forward;
                    break;
                // Cone and any other unlisted shape land here. They emit from a disc of m_Radius
                // with a fixed outward tilt, not from Unity's cone angle and length settings.
                default:
                    Vector2 c = RandomInCircle();
                    offset = new Vector3(c.x, c.y, 0f) * m_Radius;
                    dir = (Vector3.forward + new Vector3(c.x, c.y, 0f) * 0.4f).normalized;
                    break;
            }
        }

        static Vector3 RandomDirection()
        {
            double z = Rand() * 2 - 1, a = Rand() * Math.PI * 2, r = Math.Sqrt(1 - z * z);
            return new Vector3((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r), (float)z);
        }

        static Vector2 RandomInCircle()
        {
            double a = Rand() * Math.PI * 2, r = Math.Sqrt(Rand());
            return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
        }

        void ForChildren(Action<ParticleSystem> action)
        {
            if (gameObject == null) return;
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
            {
                if (p != this) action(p);
            }
        }

        static void StepAll()
        {
            live.RemoveAll(p => p == null);
            foreach (ParticleSystem p in live.ToArray())
            {
                if (p.gameObject == null || p.gameObject.SceneOf == null || !p.gameObject.activeInHierarchy) continue;
                // Play on awake fires on the first frame the system is found active in a scene.
                // Unity plays it when the component wakes.
                if (!p.awoken)
                {
                    p.awoken = true;
                    if (p.m_PlayOnAwake) p.Play(false);
                }
                if (!p.paused) p.Step((p.m_UseUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * p.m_SimulationSpeed);
            }
        }

        void Step(float dt)
        {
            if (dt <= 0f) return;
            // This is a fixed value on the Y axis. Unity uses Physics.gravity scaled by the
            // gravity modifier, so a changed physics gravity has no effect here.
            Vector3 gravity = new Vector3(0f, -9.81f, 0f);
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f)
                {
                    particles.RemoveAt(i);
                    continue;
                }
                p.velocity += gravity * m_GravityModifier.Evaluate(0f) * dt;
                p.position += p.velocity * dt;
                particles[i] = p;
            }
            if (playing && !m_Loop && m_Time >= m_Duration && particles.Count == 0) playing = false;
            if (!isEmitting) return;
            m_Time += dt;
            if (m_EmissionEnabled)
            {
                // Calling Evaluate with lerp 0 takes the lower constant in TwoConstants mode. So a
                // rate set as random between two constants always uses its minimum here, and the
                // gravity modifier above does the same.
                toEmit += m_RateOverTime.Evaluate(m_Duration > 0f ? Mathf.Repeat(m_Time, m_Duration) / m_Duration : 0f) * dt;
                int n = (int)toEmit;
                toEmit -= n;
                if (n > 0) Emit(n);
            }
            if (m_Loop && m_Time >= m_Duration && m_Duration > 0f)
            {
                m_Time -= m_Duration;
                if (m_EmissionEnabled && m_BurstCount > 0) Emit(m_BurstCount);
            }
        }
    }
}
