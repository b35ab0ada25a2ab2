// Stand-in for what a saved Unity scene holds: fills still-null serialized references of newly built objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Fills serialized object-reference fields that are still null. It works through a queue of
    /// non-Transform components, so objects it builds are filled in turn, each level one deeper up
    /// to MaxDepth. A blank asset is made only for non-component types from the engine's own
    /// assembly that have a parameterless constructor. A field whose name contains "prefab" gets a
    /// new template under the inactive holder root, which is filled with itself as scope. Any other
    /// component type from outside that assembly first reuses the first match found in scope.
    /// Otherwise a new child named after the field is made, and Fill returns these children in its
    /// created list. Fill scopes an object inside a template to that template's root, and any other
    /// object to every loaded root.
    /// </summary>
    internal static class SceneFiller
    {
        private const int MaxDepth = 8; // guards against component types that would nest forever
        private static GameObject holder;

        private struct Work
        {
            public Component Component;
            public List<GameObject> Scope;  // where existing game components are looked up
            public int Depth;
        }

        internal static void FillScene(List<GameObject> newRoots)
        {
            Run(newRoots, newRoots, new List<GameObject>());
        }

        // For objects made after the scene was built: the scope is every loaded root but the templates' holder.
        internal static List<GameObject> Fill(GameObject root)
        {
            List<GameObject> scope = new List<GameObject>();
            foreach (GameObject r in Engine.Roots())
            {
                if (r != holder)
                {
                    scope.Add(r);
                }
            }
            List<GameObject> created = new List<GameObject>();
            GameObject template = TemplateRoot(root);
            Run(new List<GameObject> { root }, template != null ? new List<GameObject> { template } : scope, created);
            return created;
        }

        private static GameObject TemplateRoot(GameObject go)
        {
            for (Transform t = go.transform; t.parent != null; t = t.parent)
            {
                if (t.parent.gameObject == holder)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static void Run(List<GameObject> roots, List<GameObject> scope, List<GameObject> created)
        {
            Queue<Work> work = new Queue<Work>();
            foreach (GameObject root in roots)
            {
                if (root != holder)
                {
                    Enqueue(work, root, scope, 0);
                }
            }
            while (work.Count > 0)
            {
                FillComponent(work.Dequeue(), work, created);
            }
        }

        private static void Enqueue(Queue<Work> work, GameObject root, List<GameObject> scope, int depth)
        {
            List<Component> components = new List<Component>();
            root.Collect(typeof(Component), components, true, true);
            foreach (Component c in components)
            {
                if (!(c is Transform))
                {
                    work.Enqueue(new Work { Component = c, Scope = scope, Depth = depth });
                }
            }
        }

        // Serialized: public or [SerializeField]; not static, readonly, const or [NonSerialized].
        private static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        private static void FillComponent(Work item, Queue<Work> work, List<GameObject> created)
        {
            Component c = item.Component;
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f) && f.GetValue(c) == null)
                    {
                        object value = Make(f, item, work, created);
                        if (value != null)
                        {
                            f.SetValue(c, value);
                        }
                    }
                }
            }
        }

        private static object Make(FieldInfo f, Work item, Queue<Work> work, List<GameObject> created)
        {
            Type type = f.FieldType;
            if (type.IsArray || type.IsInterface || type.IsAbstract || type.IsGenericType || !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            bool standIn = type.Assembly == typeof(Engine).Assembly;
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                // Art and other engine assets: a blank one named after the field.
                if (!standIn || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null)
                {
                    return null;
                }
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = f.Name;
                return asset;
            }
            if (item.Depth >= MaxDepth)
            {
                return null;
            }
            if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                GameObject template = NewObject(f.Name, Holder().transform, type);
                Enqueue(work, template, new List<GameObject> { template }, item.Depth + 1);
                return Pick(template, type);
            }
            if (!standIn && type != typeof(GameObject))
            {
                Component existing = FindExisting(item.Scope, type);
                if (existing != null)
                {
                    return existing;
                }
            }
            GameObject child = NewObject(f.Name, item.Component.transform, type);
            created.Add(child);
            Enqueue(work, child, item.Scope, item.Depth + 1);
            return Pick(child, type);
        }

        private static GameObject NewObject(string name, Transform parent, Type type)
        {
            GameObject go = new GameObject(name);
            go.transform.Relink(parent);
            if (type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type))
            {
                go.AddComponent(type);
            }
            return go;
        }

        private static object Pick(GameObject go, Type type)
        {
            return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
        }

        private static Component FindExisting(List<GameObject> scope, Type type)
        {
            foreach (GameObject root in scope)
            {
                if (!root.destroyed && root != holder)
                {
                    List<Component> found = new List<Component>();
                    root.Collect(type, found, true, true);
                    if (found.Count > 0)
                    {
                        return found[0];
                    }
                }
            }
            return null;
        }

        // The scene's inactive root that keeps the prefab templates (an ordinary scene root otherwise).
        private static GameObject Holder()
        {
            if (holder == null || holder.transform.parent != null)
            {
                holder = new GameObject("[prefab templates]");
                holder.selfActive = false;
            }
            return holder;
        }
    }
}
