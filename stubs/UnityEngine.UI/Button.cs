// Stand-in for Unity's UnityEngine.UI.Button: onClick listeners, and Press() for the host's clicks.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// The host's click: invokes onClick when the button is interactable, enabled and active.
        /// Returns whether it was invoked.
        /// </summary>
        public bool Press()
        {
            if (!IsInteractable())
            {
                return false;
            }

            m_OnClick.Invoke();
            return true;
        }
    }
}
