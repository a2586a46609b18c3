// Stand-in for the Unity engine's Animator, AnimatorStateInfo, RuntimeAnimatorController, StateMachineBehaviour (plain: records parameters and the current state; no clips play).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        // Stand-in for the states' attached behaviours: the host lists them; they hear every state change.
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        // Length in seconds of every state (no clips exist here).
        public float stateLength = 1f;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;

        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        /// <summary>
        /// Always false in this stub. Unity reports whether the current state's motion loops, but
        /// no clips exist here to tell.
        /// </summary>
        public bool loop { get { return false; } }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] static readonly List<Animator> live = new List<Animator>();
        [NonSerialized] static bool hooked;

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        [NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        [NonSerialized] readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        [NonSerialized] int m_State;
        [NonSerialized] float m_Time;

        public Animator()
        {
            live.Add(this);
            if (!hooked)
            {
                hooked = true;
                Engine.OnFrame += StepAll;
            }
        }

        static void StepAll()
        {
            live.RemoveAll(a => a == null);
            foreach (Animator a in live.ToArray())
            {
                if (a.isActiveAndEnabled && a.gameObject.SceneOf != null) a.Update(Time.deltaTime);
            }
        }

        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name ?? "") hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        /// <summary>
        /// Always true in this stub. Unity reports false until the Animator has been initialized.
        /// </summary>
        public bool isInitialized { get { return true; } }

        // No clips play here, so a trigger starts no transition.
        public void SetTrigger(string name) { }
        public void SetTrigger(int id) { }
        /// <summary>
        /// Any name is stored in this stub, and unset names read back as false or zero. Unity warns
        /// when the controller has no parameter by that name.
        /// </summary>
        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return bools.TryGetValue(id, out bool v) && v; }
        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return floats.TryGetValue(id, out float v) ? v : 0f; }
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return ints.TryGetValue(id, out int v) ? v : 0; }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { Play(StringToHash(stateName), layer, normalizedTime); }

        /// <summary>
        /// This differs from Unity in three ways. The switch is immediate and OnStateExit and
        /// OnStateEnter run inside this call. The layer is ignored. The default normalizedTime is 0
        /// rather than negative infinity, so replaying the current state with defaults rewinds it
        /// to 0.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            float len = StateLength;
            if (stateNameHash != m_State)
            {
                Notify(false);
                m_State = stateNameHash;
                m_Time = (float.IsInfinity(normalizedTime) ? 0f : normalizedTime) * len;
                Notify(true);
            }
            else if (!float.IsInfinity(normalizedTime))
            {
                m_Time = normalizedTime * len;
            }
        }

        /// <summary>
        /// Nothing blends in this stub: the transition duration and layer are ignored, and the
        /// state jumps exactly as Play does.
        /// </summary>
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTime = 0f) { Play(stateName, layer, fixedTime / StateLength); }

        public void SetTime(double time) { m_Time = (float)time; }

        public void Update(float deltaTime)
        {
            m_Time += deltaTime * speed;
            if (m_State != 0)
            {
                foreach (StateMachineBehaviour b in Behaviours) b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
            }
        }

        /// <summary>
        /// The layer index is ignored, since this stub keeps one state for the whole Animator.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float len = StateLength;
            return new AnimatorStateInfo { m_Length = len, m_NormalizedTime = m_Time / len, m_Speed = speed };
        }

        float StateLength { get { return runtimeAnimatorController != null && runtimeAnimatorController.stateLength > 0f ? runtimeAnimatorController.stateLength : 1f; } }

        StateMachineBehaviour[] Behaviours
        {
            get { return runtimeAnimatorController != null && runtimeAnimatorController.behaviours != null ? runtimeAnimatorController.behaviours : new StateMachineBehaviour[0]; }
        }

        void Notify(bool enter)
        {
            if (m_State == 0) return;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in Behaviours)
            {
                if (enter) b.OnStateEnter(this, info, 0);
                else b.OnStateExit(this, info, 0);
            }
        }
    }
}

namespace UnityEngine.Experimental.Director
{
    // Stand-in for the experimental Director namespace: the game only imports it; this type keeps the namespace present.
    public struct PlayState
    {
    }
}
