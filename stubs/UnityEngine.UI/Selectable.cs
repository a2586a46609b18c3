// Stand-in for the Unity engine's Selectable and Button (plain: interactable, target image, onClick the host wires and invokes).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // Unity fills the target graphic with the Image on the same object; the stand-in falls back to it.
        public Graphic targetGraphic
        {
            get { return m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Image>(); }
            set { m_TargetGraphic = value; }
        }

        public Image image { get { return targetGraphic as Image; } set { m_TargetGraphic = value; } }

        public bool IsInteractable()
        {
            return m_Interactable && isActiveAndEnabled;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // What a tap on the button does: invokes onClick when the button is active and interactable.
        public void Press()
        {
            if (IsInteractable())
                m_OnClick.Invoke();
        }
    }
}
