/*
 * Horizontal version of LoopScrollRect, supplying the x-axis pieces: item width plus spacing, the
 * x component of a vector, and a distance turned into a negative-x vector. UpdateItems compares
 * the view and content bounds at the end and the start separately. It adds an item where the view
 * runs past the content and removes one where the content runs past the view by more than
 * threshold. It returns true if either end changed.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Horizontal Scroll Rect", 50)]
    [DisallowMultipleComponent]
    public class LoopHorizontalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            // Spacing counts toward each item: with spacing 10 and a grid cell 100 wide, the size
            // is 110.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.x;
            }
            else
            {
                size += LayoutUtility.GetPreferredWidth(item);
            }

            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.x;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(-value, 0);
        }

        protected override void Awake()
        {
            base.Awake();
            directionSign = 1;

            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            // Only FixedRowCount grids suit horizontal scrolling; any other constraint logs an
            // error, but Awake still completes.
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedRowCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            if (viewBounds.max.x > contentBounds.max.x)
            {
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    // content expanded
                    if (threshold < size)
                        threshold = size * 1.1f;
                    changed = true;
                }
            }
            else if (viewBounds.max.x < contentBounds.max.x - threshold)
            {
                float size = DeleteItemAtEnd();
                if (size > 0)
                    changed = true;
            }

            // The start side is checked on its own, so one call can change items at both ends.
            if (viewBounds.min.x < contentBounds.min.x)
            {
                float size = NewItemAtStart();
                if (size > 0)
                {
                    // content expanded
                    if (threshold < size)
                        threshold = size * 1.1f;
                    changed = true;
                }
            }
            else if (viewBounds.min.x > contentBounds.min.x + threshold)
            {
                float size = DeleteItemAtStart();
                if (size > 0)
                    changed = true;
            }

            return changed;
        }
    }
}
