// Stand-in for the Unity engine's EventSystem and input modules (plain: current system).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        [NonSerialized] private static readonly List<EventSystem> live = new List<EventSystem>();

        // The most recently enabled event system that is still alive and enabled.
        public static EventSystem current
        {
            get
            {
                for (int i = live.Count - 1; i >= 0; i--)
                {
                    if (live[i] == null)
                        live.RemoveAt(i);
                    else if (live[i].isActiveAndEnabled)
                        return live[i];
                }
                return null;
            }
        }

        // The console host shows no selection; nothing reads it back.
        public void SetSelectedGameObject(GameObject selected)
        {
        }

        // The console host has no pointer over UI.
        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        private void OnEnable()
        {
            live.Remove(this);
            live.Add(this);
        }

        private void OnDisable()
        {
            live.Remove(this);
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public class StandaloneInputModule : BaseInputModule
    {
    }
}
