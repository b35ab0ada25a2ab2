// Stand-in for Unity's Instantiate: deep copy of a GameObject tree with references into it re-pointed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly object Keep = new object(); // "leave the copy's own constructor value"

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object asset = (Object)CloneSerializable(original, map);
                asset.name = original.name + "(Clone)";
                return asset;
            }

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            }

            if (parent != null)
            {
                copy.transform.Relink(parent);
                if (worldPositionStays)
                {
                    copy.transform.position = source.transform.position;
                    copy.transform.rotation = source.transform.rotation;
                }
            }
            if (!Engine.Building && copy.activeInHierarchy)
            {
                Engine.Activate(copy);
            }
            return (Object)map[original];
        }

        // New objects and components (constructors run), linked without any message.
        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.selfActive = source.selfActive;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyPlacement(source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                if (c is Behaviour b)
                {
                    ((Behaviour)cc).SetEnabledQuietly(b.enabled);
                }
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform.children)
            {
                if (!child.gameObject.destroyed)
                {
                    CopyTree(child.gameObject, map, pairs).transform.Relink(copy.transform);
                }
            }
            return copy;
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        // Every instance field of the class hierarchy below the engine's base classes, private too.
        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            // Every non-readonly instance field of the component's own classes is carried over,
            // private and [NonSerialized] ones too, whereas Unity's Instantiate copies only
            // serialized fields and leaves the rest at their initializer values.
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsInitOnly || f.IsLiteral)
                    {
                        continue;
                    }
                    object value = CloneValue(f.GetValue(from), map);
                    if (value != Keep)
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            Type type = value.GetType();
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            }
            if (value is string || type.IsPrimitive || type.IsEnum || value is decimal)
            {
                return value;
            }
            // Delegate fields are copied here, with targets inside the copied tree re-pointed to
            // their copies, while Unity does not serialize plain C# delegates, so its clones never
            // get them.
            if (value is Delegate d)
            {
                return Repoint(d, map);
            }
            if (map.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    object element = CloneValue(array.GetValue(i), map);
                    copy.SetValue(element == Keep ? array.GetValue(i) : element, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    object element = CloneValue(item, map);
                    if (item is Delegate && element == null)
                    {
                        continue; // a listener on an object outside the copied tree
                    }
                    list.Add(element == Keep ? item : element);
                }
                return list;
            }
            if (IsPlainSerializable(type))
            {
                return CloneSerializable(value, map);
            }
            return type.IsValueType ? value : Keep;
        }

        // A [Serializable] class or struct of the game or the stand-ins (not a framework collection).
        private static bool IsPlainSerializable(Type type)
        {
            return type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !type.IsPrimitive;
        }

        private static object CloneSerializable(object value, Dictionary<object, object> map)
        {
            Type type = value.GetType();
            bool constructed = !type.IsValueType && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;
            object copy = constructed ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            if (!type.IsValueType)
            {
                map[value] = copy;
            }
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsLiteral)
                    {
                        continue;
                    }
                    object v = CloneValue(f.GetValue(value), map);
                    if (v != Keep)
                    {
                        f.SetValue(copy, v);
                    }
                    else if (!constructed)
                    {
                        f.SetValue(copy, f.GetValue(value));
                    }
                }
            }
            return copy;
        }

        // A listener on an object of the copied tree calls the copy; other runtime listeners are not copied.
        private static Delegate Repoint(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate single in d.GetInvocationList())
            {
                if (single.Target != null && map.TryGetValue(single.Target, out object target))
                {
                    result = Delegate.Combine(result, Delegate.CreateDelegate(single.GetType(), target, single.Method));
                }
            }
            return result;
        }
    }
}
