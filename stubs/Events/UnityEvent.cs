// Stand-in for the Unity engine's UnityEngine.Events (UnityAction, UnityEvent and their generic forms; working).
// Listeners live in a serialized list so that Instantiate copies them (the host wires them at scene build).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Every listener ever added, so that a copy made by Instantiate finds its delegates again by index.
        [NonSerialized] private static readonly List<Delegate> added = new List<Delegate>();

        // One listener. Like Unity's persistent calls, a listener whose target is a UnityEngine.Object (a component's
        // method) follows Instantiate's remapping of that target: a cloned button calls the clone's component.
        // Other delegates (closures, static methods) are shared by the copies.
        [Serializable]
        private sealed class Call
        {
            public int id;
            public Object target;
            [NonSerialized] public Delegate bound;

            public Delegate Get()
            {
                if (bound == null)
                {
                    Delegate d = added[id];
                    bound = target is null || ReferenceEquals(target, d.Target) ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method);
                }
                return bound;
            }
        }

        private List<Call> calls = new List<Call>();

        protected void Add(Delegate d)
        {
            if (d == null)
                return;
            if (calls == null)
                calls = new List<Call>();
            foreach (Delegate one in d.GetInvocationList())
            {
                Call c = new Call();
                c.id = added.Count;
                c.target = one.Target as Object;
                c.bound = one;
                added.Add(one);
                calls.Add(c);
            }
        }

        protected void Remove(Delegate d)
        {
            if (calls == null || d == null)
                return;
            for (int i = calls.Count - 1; i >= 0; i--)
            {
                if (calls[i].Get().Equals(d))
                {
                    calls.RemoveAt(i);
                    return;
                }
            }
        }

        // The listeners to call now; like Unity, listeners on destroyed objects are skipped.
        protected Delegate[] Snapshot()
        {
            if (calls == null || calls.Count == 0)
                return Array.Empty<Delegate>();
            List<Delegate> list = new List<Delegate>(calls.Count);
            foreach (Call c in calls.ToArray())
                if (c.target is null || c.target != null)
                    list.Add(c.Get());
            return list.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { Remove(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3);
        }
    }
}
