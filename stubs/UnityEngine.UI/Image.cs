// Stand-in for Unity's UnityEngine.UI.Image: the sprite and fill are plain values.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>Kept within 0..1, as Unity does.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// Sizes the rect to the sprite's pixel size. The sprites here are blank placeholders with
        /// no pixel size, so the rect keeps its stored size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }
}
