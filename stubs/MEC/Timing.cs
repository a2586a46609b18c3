// Replacement for the More Effective Coroutines package (MEC: Timing, CoroutineHandle), working: the members the
// game calls, driven by the engine's frames in scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public struct CoroutineHandle
    {
        internal readonly int id;

        internal CoroutineHandle(int id)
        {
            this.id = id;
        }

        public bool IsValid { get { return id > 0; } }
    }

    public static class Timing
    {
        /// <summary>A running coroutine: the next time it runs and what it does then (false when it is done).</summary>
        private class Routine
        {
            public int id;
            public float waitLeft;
            public Func<Routine, bool> step;
        }

        private static readonly List<Routine> routines = new List<Routine>();
        private static int lastId;

        static Timing()
        {
            Engine.OnFrame += Update;
            Engine.OnReset += routines.Clear;
        }

        /// <summary>Calls <paramref name="action"/> every <paramref name="period"/> seconds for <paramref name="timeframe"/>
        /// seconds (the first call one period from now), then <paramref name="onDone"/>.</summary>
        public static CoroutineHandle CallPeriodically(float timeframe, float period, Action action, Action onDone = null)
        {
            float timeLeft = timeframe;
            Routine routine = new Routine { id = ++lastId, waitLeft = period };
            routine.step = r =>
            {
                timeLeft -= period;
                if (timeLeft < 0f)
                {
                    if (onDone != null)
                    {
                        onDone();
                    }
                    return false;
                }
                action();
                // A period of zero calls once a frame.
                r.waitLeft = period > 0f ? r.waitLeft + period : 1e-6f;
                return true;
            };
            routines.Add(routine);
            return new CoroutineHandle(routine.id);
        }

        /// <summary>Stops the coroutine of <paramref name="handle"/>; its onDone is not called.</summary>
        public static void KillCoroutines(CoroutineHandle handle)
        {
            routines.RemoveAll(r => r.id == handle.id);
        }

        private static void Update()
        {
            Routine[] snapshot = routines.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                Routine routine = snapshot[i];
                routine.waitLeft -= Time.deltaTime;
                bool alive = true;
                try
                {
                    while (alive && routine.waitLeft <= 0f)
                    {
                        alive = routine.step(routine);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("MEC: a coroutine stopped after an error: " + e);
                    alive = false;
                }
                if (!alive)
                {
                    routines.Remove(routine);
                }
            }
        }
    }
}
