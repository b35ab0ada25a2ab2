// Stand-in for the LoopScrollRect plug-in's LoopVerticalScrollRect: cells stacked top to bottom.
namespace UnityEngine.UI
{
    public class LoopVerticalScrollRect : LoopScrollRect
    {
        /// <summary>Extent of one cell along y, spacing included.</summary>
        protected override float GetSize(RectTransform item)
        {
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.y;
            }
            else
            {
                size += LayoutUtility.GetPreferredHeight(item);
            }

            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();
            directionSign = -1;
        }

        /// <summary>
        /// The end is at the bottom: a cell is added at a side the view passes, and removed at a
        /// side where content overhangs the view by more than threshold.
        /// </summary>
        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            if (viewBounds.min.y < contentBounds.min.y)
            {
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }

                    changed = true;
                }
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                changed |= DeleteItemAtEnd() > 0;
            }

            if (viewBounds.max.y > contentBounds.max.y)
            {
                float size = NewItemAtStart();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }

                    changed = true;
                }
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                changed |= DeleteItemAtStart() > 0;
            }

            return changed;
        }
    }
}
