// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: a colour on a RectTransform, nothing drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
