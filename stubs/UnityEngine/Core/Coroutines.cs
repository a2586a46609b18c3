// Stand-in for the Unity engine's coroutine yield instructions and AsyncOperation (working, driven by Engine.Step).
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        [NonSerialized] internal MonoBehaviour m_Owner;
        [NonSerialized] internal IEnumerator m_Routine;
        [NonSerialized] internal string m_MethodName;
        [NonSerialized] internal bool m_Done;
        [NonSerialized] internal int m_Kind;        // see Engine.Wait* constants
        [NonSerialized] internal double m_Until;
        [NonSerialized] internal int m_YieldFrame;
        [NonSerialized] internal object m_WaitOn;   // AsyncOperation or Coroutine
        [NonSerialized] internal Coroutine m_Parent; // waits for this one

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_Until = -1;
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_Until - 1e-6) return true;
                m_Until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        [NonSerialized] internal bool m_IsDone;
        [NonSerialized] internal float m_Progress;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_Progress; } }

        internal void Finish()
        {
            m_IsDone = true;
            m_Progress = 1f;
        }
    }
}
