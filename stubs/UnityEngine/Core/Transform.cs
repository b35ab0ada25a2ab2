// Stand-in for Unity's UnityEngine.Transform and RectTransform: hierarchy and plain stored placement values.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the hierarchy as a child list on each transform and registers parentless objects as
    /// Engine roots. It stores local position, rotation and scale, and builds the world values from
    /// the ancestors on every read. SetParent moves the object through Relink and then reports an
    /// activation change to Engine, unless a scene is being built.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 scale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Moving an object under an inactive (or active) parent sends OnDisable (or OnEnable) like Unity.
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform)
            {
                return;
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            Relink(newParent);
            // Unlike Unity, this restores only world position and rotation; localScale is left as
            // is, so the world scale can change with the new parent.
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive != isActive && !Engine.Building)
            {
                if (isActive)
                {
                    Engine.Activate(gameObject);
                }
                else
                {
                    Engine.Deactivate(gameObject);
                }
            }
        }

        // Moves in the hierarchy without any message.
        internal void Relink(Transform newParent)
        {
            Unlink();
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                Engine.AddRoot(gameObject);
            }
        }

        // Detaches without any message (used when destroying).
        internal void Unlink()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform = null;
            }
            else
            {
                Engine.RemoveRoot(gameObject);
            }
        }

        public int GetSiblingIndex()
        {
            return parentTransform != null ? parentTransform.children.IndexOf(this) : System.Array.IndexOf(Engine.Roots(), gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                Engine.MoveRoot(gameObject, index);
                return;
            }
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(System.Math.Max(0, System.Math.Min(index, siblings.Count)), this);
        }

        // A path of child names separated by '/'.
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        // World position is the parent's world position plus the local offset.
        public Vector3 position
        {
            // Unlike Unity, the parent's rotation and scale play no part, so a rotated or scaled
            // parent does not turn or stretch the offset.
            get { return parentTransform != null ? parentTransform.position + localPos : localPos; }
            set { localPos = parentTransform != null ? value - parentTransform.position : value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set
            {
                localRot = value;
            }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set
            {
                localRot = Quaternion.Euler(value);
            }
        }

        public Quaternion rotation
        {
            get { return parentTransform != null ? parentTransform.rotation * localRot : localRot; }
            set
            {
                if (parentTransform == null)
                {
                    localRotation = value;
                    return;
                }
                Quaternion p = parentTransform.rotation;
                localRotation = new Quaternion(-p.x, -p.y, -p.z, p.w) * value; // inverse of a unit rotation
            }
        }

        /// <summary>
        /// Read-only here, unlike Unity, where eulerAngles can also be set.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        // The scales of the ancestors multiplied component by component.
        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null)
                {
                    return scale;
                }
                Vector3 p = parentTransform.lossyScale;
                return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
            }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        internal virtual void CopyPlacement(Transform from)
        {
            localPos = from.localPos;
            localRot = from.localRot;
            scale = from.scale;
        }
    }

    // anchoredPosition is kept as the x/y of localPosition; sizeDelta is a plain stored value.
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get; set; }

        internal override void CopyPlacement(Transform from)
        {
            base.CopyPlacement(from);
            sizeDelta = ((RectTransform)from).sizeDelta;
        }
    }
}
