// Stand-in for Unity's UnityEngine.UI.CanvasScaler: the width/height match is a plain value, nothing is scaled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] private float m_MatchWidthOrHeight;

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }
    }
}
