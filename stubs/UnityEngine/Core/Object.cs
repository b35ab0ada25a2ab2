// Stand-in for Unity's UnityEngine.Object: identity, "destroyed means null", Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each object gets a numbered id from a static counter, and a destroyed object compares equal
    /// to null through ==, != and the bool conversion. Instantiate hands copying to Cloner. Destroy
    /// queues removal with Engine, while DestroyImmediate removes the object at once. The Find
    /// methods read what Engine reports as loaded.
    /// </summary>
    public class Object
    {
        private static int nextInstanceId;
        private readonly int instanceId = ++nextInstanceId;
        private string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        // A destroyed object compares equal to null, like Unity's native-side check.
        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsNull(this);
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays);
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.QueueDestroy(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.FindLoaded(typeof(T)))
            {
                return (T)o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in Engine.FindLoaded(typeof(T)))
            {
                found.Add((T)o);
            }
            return found.ToArray();
        }

        // For the host, which names component types as text.
        public static Object[] FindObjectsOfType(Type type)
        {
            return new List<Object>(Engine.FindLoaded(type)).ToArray();
        }
    }
}
