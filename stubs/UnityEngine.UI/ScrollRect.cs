// Stand-in for Unity's UnityEngine.UI.ScrollRect: content and scroll position as plain values, no scrolling.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;

        // (0,0) is the bottom-left end of the content, (1,1) the top-right.
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { m_NormalizedPosition = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { m_NormalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { m_NormalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
        }
    }
}
