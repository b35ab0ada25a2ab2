// Stand-in for Unity's player loop and object registry: the host (and tests) drive frames, scenes and resets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 1f / 30f;
        private const float BusyHorizon = 5f;

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static string pendingScene;
        private static readonly List<AsyncOperation> pendingSceneOps = new List<AsyncOperation>();

        // Each frame after Update and the coroutines, before LateUpdate (tweens, physics).
        public static event Action Tick;

        // Settle waits while any of these returns true.
        public static readonly List<Func<bool>> BusyChecks = new List<Func<bool>>();

        // Raised by Reset(): other stand-ins clear their statics.
        public static event Action OnReset;

        // The host builds a scene's roots by name; while it runs, no Awake/OnEnable is sent.
        public static Func<string, IEnumerable<GameObject>> SceneTable;

        internal static bool Building { get; private set; }

        // ---- frames ----

        public static void Frame()
        {
            // Each frame here advances time by the fixed Step of 1/30 s, realtimeSinceStartup
            // included, and no FixedUpdate is ever sent; in Unity, deltaTime and the real-time
            // clock follow the actual frame time, and FixedUpdate runs on its own physics step.
            Time.frameCount++;
            Time.deltaTime = Step;
            Time.time += Step;
            Time.realtimeSinceStartup += Step;

            if (pendingScene != null)
            {
                string scene = pendingScene;
                List<AsyncOperation> ops = new List<AsyncOperation>(pendingSceneOps);
                pendingScene = null;
                pendingSceneOps.Clear();
                LoadSceneNow(scene);
                ops.ForEach(op => op.isDone = true);
            }

            // Start, Update and LateUpdate go out in one fixed depth-first hierarchy order, roots
            // in creation order, so runs repeat exactly; Unity makes no promise on the order
            // between objects unless a script execution order is set.
            foreach (Behaviour b in Behaviours())
            {
                if (!b.started && b.awoken && b.enableSent && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Messages.Send(b, "Start");
                }
            }
            foreach (Behaviour b in Behaviours())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Messages.Send(b, "Update");
                }
            }
            Coroutines.ResumeAll();
            Guard(Tick);
            foreach (Behaviour b in Behaviours())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Messages.Send(b, "LateUpdate");
                }
            }
            Coroutines.ResumeEndOfFrame();
            // Queued destroys are carried out here after the end-of-frame coroutines have resumed;
            // Unity destroys them after the current Update loop but before rendering, so before
            // WaitForEndOfFrame coroutines go on.
            ProcessDestroys();
            Input.EndFrame();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        // Runs at least one frame, then more while anything is busy; false if still busy after maxFrames.
        public static bool Settle(int maxFrames = 1800)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                Frame();
                if (!Busy())
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Busy()
        {
            if (pendingScene != null || pendingDestroys.Count > 0 || Coroutines.Busy(BusyHorizon))
            {
                return true;
            }
            foreach (Func<bool> check in BusyChecks.ToArray())
            {
                if (check())
                {
                    return true;
                }
            }
            foreach (Behaviour b in Behaviours())
            {
                if (!b.started && b.awoken && b.enableSent && b.isActiveAndEnabled)
                {
                    return true;
                }
            }
            return false;
        }

        private static void Guard(Action action)
        {
            if (action == null)
            {
                return;
            }
            foreach (Action a in action.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Every behaviour of the loaded objects, in hierarchy order (roots in creation order, depth-first).
        private static List<Behaviour> Behaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject root in roots.ToArray())
            {
                root.Collect(typeof(Behaviour), list, true, false);
            }
            return list;
        }

        // Raises a message such as OnApplicationQuit or OnApplicationPause(bool) on every active behaviour.
        public static void SendToAll(string message, params object[] args)
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b.isActiveAndEnabled && b.awoken)
                {
                    Messages.Send(b, message, args);
                }
            }
        }

        // Empties the world as the app closing does; the scene table stays.
        public static void Reset()
        {
            Coroutines.Clear();
            // Like the app closing: every object gets OnDisable and OnDestroy.
            foreach (GameObject root in roots.ToArray())
            {
                DestroyNow(root);
            }
            roots.Clear();
            pendingDestroys.Clear();
            pendingScene = null;
            pendingSceneOps.Clear();
            Building = false;
            Time.Reset();
            Input.Reset();
            Random.InitState(0);
            Guard(OnReset);
        }

        // ---- roots ----

        internal static void AddRoot(GameObject go)
        {
            roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        internal static GameObject[] Roots()
        {
            return roots.ToArray();
        }

        internal static void MoveRoot(GameObject go, int index)
        {
            if (roots.Remove(go))
            {
                roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
            }
        }

        // Active loaded objects (or their components) of the type, in hierarchy order.
        internal static IEnumerable<Object> FindLoaded(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject root in roots.ToArray())
            {
                root.Collect(type, found, true, false);
            }
            return found;
        }

        // ---- activation ----

        // Awake (once) then OnEnable per behaviour, object by object, depth-first, for the active subtree.
        internal static void Activate(GameObject go)
        {
            // Awake and OnEnable reach objects in a fixed depth-first order here, while Unity does
            // not define the order in which different objects get Awake.
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (c is Behaviour b)
                {
                    Wake(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Activate(child.gameObject);
                }
            }
        }

        // Awake if never sent, then OnEnable if enabled, for a behaviour of an active object.
        internal static void Wake(Behaviour b)
        {
            if (b.destroyed)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Send(b, "Awake");
            }
            if (b.enabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableSent = true;
                Messages.Send(b, "OnEnable");
            }
        }

        // OnDisable for the enabled behaviours of the subtree; its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enableSent)
                {
                    b.enableSent = false;
                    Messages.Send(b, "OnDisable");
                }
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, co => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj)
        {
            pendingDestroys.Add(obj);
        }

        // Destroys queued by OnDestroy handlers are done in the same pass.
        private static void ProcessDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                Deactivate(go);
                SendDestroy(go);
                go.transform.Unlink();
                MarkDestroyed(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy a Transform; destroy its GameObject instead");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.enableSent)
                    {
                        b.enableSent = false;
                        Messages.Send(b, "OnDisable");
                    }
                    if (b is MonoBehaviour mb)
                    {
                        Coroutines.Stop(mb, co => true);
                    }
                    if (b.awoken)
                    {
                        Messages.Send(b, "OnDestroy");
                    }
                }
                c.destroyed = true;
                c.owner?.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.awoken && !b.destroyed)
                {
                    Messages.Send(b, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SendDestroy(child.gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, co => true);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        // ---- scenes ----

        internal static void QueueScene(string name, AsyncOperation op)
        {
            pendingScene = name;
            if (op != null)
            {
                pendingSceneOps.Add(op);
            }
        }

        // Unloads the roots not kept, builds the new scene through the table, fills its references, then
        // runs Awake/OnEnable on the active objects not yet awoken, in hierarchy order.
        private static void LoadSceneNow(string name)
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.keepOnLoad && !root.destroyed)
                {
                    DestroyNow(root);
                }
            }
            HashSet<GameObject> before = new HashSet<GameObject>(roots);
            Building = true;
            try
            {
                if (SceneTable == null)
                {
                    Debug.LogError("No scene table to build scene '" + name + "'");
                }
                else
                {
                    IEnumerable<GameObject> built = SceneTable(name);
                    if (built != null)
                    {
                        built.ToList();
                    }
                }
                SceneFiller.FillScene(roots.Where(r => !before.Contains(r)).ToList());
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Building = false;
            }
            foreach (GameObject root in roots.ToArray())
            {
                Activate(root);
            }
        }

        // Fills the still-null serialized references under root (see SceneFiller); for objects made later.
        public static void FillReferences(GameObject root)
        {
            bool wasBuilding = Building;
            Building = true;
            List<GameObject> created;
            try
            {
                created = SceneFiller.Fill(root);
            }
            finally
            {
                Building = wasBuilding;
            }
            if (!wasBuilding)
            {
                foreach (GameObject go in created)
                {
                    Activate(go);
                }
            }
        }
    }
}
