// Stand-in for Unity's UnityEngine.UI.Selectable: interactable flag, transition and target graphic as plain values.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Transition transition
        {
            get { return m_Transition; }
            set { m_Transition = value; }
        }

        /// <summary>
        /// When unset, the Graphic on the same object, as the editor assigns it when the component
        /// is added.
        /// </summary>
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                }

                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        /// <summary>True when the host may act on it: interactable, enabled and active.</summary>
        public bool IsInteractable()
        {
            return m_Interactable && isActiveAndEnabled;
        }
    }
}
