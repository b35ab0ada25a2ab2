// Stand-in for Unity's UnityEngine.UI.LayoutUtility: preferred sizes as plain estimates, no layout pass.
using TMPro;

namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        /// <summary>
        /// A text's estimated width (characters × fontSize × 0.5), else the rect's stored width.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect)
        {
            TMP_Text text = rect.GetComponent<TMP_Text>();
            if (text != null)
            {
                return text.preferredWidth;
            }

            return rect.sizeDelta.x;
        }

        /// <summary>A text's estimated height (lines × fontSize), else the rect's stored height.</summary>
        public static float GetPreferredHeight(RectTransform rect)
        {
            TMP_Text text = rect.GetComponent<TMP_Text>();
            if (text != null)
            {
                return text.preferredHeight;
            }

            return rect.sizeDelta.y;
        }
    }
}
