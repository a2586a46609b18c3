// Helper of the ad stand-ins (UnityEngine.Advertisements, PrivevioAdWrapper, PrivevioMoreGamesOpener): runs their
// callbacks on the next frame, and plays a full-screen ad as the app losing focus and regaining it a frame later.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class AdScreen
    {
        private static readonly List<Action> pending = new List<Action>();

        static AdScreen()
        {
            Engine.OnFrame += RunPending;
            Engine.OnReset += pending.Clear;
        }

        /// <summary>Runs the action on the next frame.</summary>
        public static void NextFrame(Action action)
        {
            pending.Add(action);
        }

        /// <summary>The ad takes the screen: the app pauses now, resumes on the next frame, then onClosed runs.</summary>
        public static void Show(Action onClosed)
        {
            Engine.SetFocus(false);
            NextFrame(() =>
            {
                Engine.SetFocus(true);
                onClosed();
            });
        }

        private static void RunPending()
        {
            if (pending.Count == 0)
            {
                return;
            }
            Action[] now = pending.ToArray();
            pending.Clear();
            foreach (Action action in now)
            {
                action();
            }
        }
    }
}
