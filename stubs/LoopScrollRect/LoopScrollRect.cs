// Stand-in for the LoopScrollRect plug-in's LoopScrollRect: builds every cell from its prefab under content, no virtualisation.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : UIBehaviour
    {
        /// <summary>The cell template; each cell is a copy of it.</summary>
        public GameObject prefab;

        /// <summary>Number of cells RefillCells builds.</summary>
        public int totalCount;

        /// <summary>Sent to each new cell as "ScrollCellController" before its index.</summary>
        [System.NonSerialized] public Object contentController;

        [SerializeField] private RectTransform m_Content;

        protected GridLayoutGroup m_GridLayout;
        protected int directionSign;
        protected float threshold;

        // The cells under content, in index order: cells[i] shows index itemTypeStart + i.
        private readonly List<GameObject> cells = new List<GameObject>();
        private int itemTypeStart;
        private int itemTypeEnd;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public Vector2 velocity { get; set; }

        /// <summary>Spacing between cells along the scroll direction, from the content's grid.</summary>
        protected float contentSpacing
        {
            get { return m_GridLayout != null ? GetDimension(m_GridLayout.spacing) : 0f; }
        }

        protected abstract float GetSize(RectTransform item);

        protected abstract float GetDimension(Vector2 vector);

        protected abstract Vector2 GetVector(float value);

        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected virtual void Awake()
        {
            if (m_Content != null)
            {
                m_GridLayout = m_Content.GetComponent<GridLayoutGroup>();
            }
        }

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }

        /// <summary>Removes every cell at once.</summary>
        public void ClearCells()
        {
            foreach (GameObject cell in cells)
            {
                if (cell != null)
                {
                    Object.DestroyImmediate(cell);
                }
            }

            cells.Clear();
            itemTypeStart = 0;
            itemTypeEnd = 0;
        }

        /// <summary>
        /// Rebuilds the cells for indexes offset .. totalCount-1 (all of them from offset 0).
        /// </summary>
        public void RefillCells(int offset = 0)
        {
            ClearCells();
            StopMovement();
            itemTypeStart = System.Math.Clamp(offset, 0, System.Math.Max(totalCount, 0));
            for (itemTypeEnd = itemTypeStart; itemTypeEnd < totalCount; itemTypeEnd++)
            {
                cells.Add(CreateCell(itemTypeEnd));
            }
        }

        /// <summary>Adds the cell before the first one; returns its size, 0 when none is left.</summary>
        protected float NewItemAtStart()
        {
            if (itemTypeStart <= 0)
            {
                return 0f;
            }

            itemTypeStart--;
            GameObject cell = CreateCell(itemTypeStart);
            cell.transform.SetSiblingIndex(0);
            cells.Insert(0, cell);
            return SizeOf(cell);
        }

        /// <summary>Adds the cell after the last one; returns its size, 0 when none is left.</summary>
        protected float NewItemAtEnd()
        {
            if (itemTypeEnd >= totalCount)
            {
                return 0f;
            }

            GameObject cell = CreateCell(itemTypeEnd);
            itemTypeEnd++;
            cells.Add(cell);
            return SizeOf(cell);
        }

        /// <summary>Removes the first cell; returns its size, 0 when there is none.</summary>
        protected float DeleteItemAtStart()
        {
            if (cells.Count == 0)
            {
                return 0f;
            }

            GameObject cell = cells[0];
            float size = SizeOf(cell);
            cells.RemoveAt(0);
            itemTypeStart++;
            Object.DestroyImmediate(cell);
            return size;
        }

        /// <summary>Removes the last cell; returns its size, 0 when there is none.</summary>
        protected float DeleteItemAtEnd()
        {
            if (cells.Count == 0)
            {
                return 0f;
            }

            GameObject cell = cells[cells.Count - 1];
            float size = SizeOf(cell);
            cells.RemoveAt(cells.Count - 1);
            itemTypeEnd--;
            Object.DestroyImmediate(cell);
            return size;
        }

        /// <summary>
        /// A copy of the prefab under content, activated, told its controller and then its index.
        /// </summary>
        private GameObject CreateCell(int index)
        {
            GameObject cell = Object.Instantiate(prefab, m_Content, false);
            cell.SetActive(true);
            if (contentController != null)
            {
                cell.SendMessage("ScrollCellController", contentController, SendMessageOptions.DontRequireReceiver);
            }

            cell.SendMessage("ScrollCellIndex", index, SendMessageOptions.DontRequireReceiver);
            return cell;
        }

        private float SizeOf(GameObject cell)
        {
            return GetSize(cell.GetComponent<RectTransform>());
        }
    }
}
