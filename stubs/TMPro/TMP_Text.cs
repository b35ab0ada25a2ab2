// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI: the text and its style as plain values, no mesh.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Imitates TMP_Text with plain fields: no mesh is built, and preferredWidth and
    /// preferredHeight are rough estimates from character and line counts rather than TextMesh
    /// Pro's glyph layout.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = string.Empty;
        [SerializeField] private TMP_FontAsset m_fontAsset;
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }

        /// <summary>Estimate: the longest line's characters × fontSize × 0.5.</summary>
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                {
                    longest = System.Math.Max(longest, line.Length);
                }

                return longest * m_fontSize * 0.5f;
            }
        }

        /// <summary>Estimate: the number of lines × fontSize.</summary>
        public float preferredHeight
        {
            get { return Lines().Length * m_fontSize; }
        }

        private string[] Lines()
        {
            return string.IsNullOrEmpty(m_text) ? new string[0] : m_text.Split('\n');
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
