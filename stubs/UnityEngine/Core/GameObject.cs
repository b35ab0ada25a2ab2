// Stand-in for Unity's UnityEngine.GameObject: components, activation, hierarchy queries, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool keepOnLoad;
        private readonly RectTransform rectTransform;

        public GameObject(string name)
        {
            this.name = name;
            // Every object here gets a RectTransform as its transform, where Unity gives a new
            // GameObject a plain Transform.
            rectTransform = new RectTransform();
            Attach(rectTransform);
            Engine.AddRoot(this);
        }

        public Transform transform
        {
            get { return rectTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is taken as a tag here; Unity's setter throws when the tag is not defined in
        /// its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return selfActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = rectTransform; t != null; t = t.parent)
                {
                    if (!t.gameObject.selfActive)
                    {
                        return false;
                    }
                }
                return !destroyed;
            }
        }

        // OnEnable/OnDisable follow the change of activeInHierarchy through the subtree.
        public void SetActive(bool value)
        {
            if (selfActive == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            selfActive = value;
            bool isActive = activeInHierarchy;
            if (wasActive == isActive || Engine.Building)
            {
                return;
            }
            if (isActive)
            {
                Engine.Activate(this);
            }
            else
            {
                Engine.Deactivate(this);
            }
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return rectTransform;
            }
            // Like Unity, the components the type requires come first.
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!require.m_Type0.IsAbstract && GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (!Engine.Building && activeInHierarchy && c is Behaviour b)
            {
                Engine.Wake(b);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    t.gameObject.Collect(typeof(T), found, false, true);
                }
            }
            return found.ToArray();
        }

        // Depth-first, this object first; inactive subtrees are skipped unless asked for.
        internal void Collect<T>(Type type, List<T> found, bool children, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    found.Add((T)(object)c);
                }
            }
            if (children)
            {
                foreach (Transform child in transform.children.ToArray())
                {
                    child.gameObject.Collect(type, found, true, includeInactive);
                }
            }
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is Behaviour b && !c.destroyed)
                {
                    received |= Messages.Send(b, methodName, value == null ? new object[0] : new[] { value });
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
            }
        }
    }
}
