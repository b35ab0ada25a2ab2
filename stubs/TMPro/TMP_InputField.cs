// Stand-in for TextMesh Pro's TMP_InputField: the text as a plain value, and SetTextFromKeyboard for the host's typing.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        /// <summary>Setting it from code stores the value without raising events.</summary>
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        /// <summary>
        /// The host's keyboard: when the field is interactable, enabled and active, sets the text
        /// and raises onValueChanged then onEndEdit. Returns whether the text was taken.
        /// </summary>
        public bool SetTextFromKeyboard(string value)
        {
            if (!IsInteractable())
            {
                return false;
            }

            string typed = value ?? string.Empty;
            if (typed != m_Text)
            {
                m_Text = typed;
                m_OnValueChanged.Invoke(m_Text);
            }

            m_OnEndEdit.Invoke(m_Text);
            return true;
        }
    }
}
