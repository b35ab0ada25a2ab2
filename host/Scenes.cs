using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The scene table: the objects each scene holds, and what a saved scene would give the fields
    // that the engine's scene filler can't get from their types (arrays, fixed-index data, enums).
    public static partial class Scenes
    {
        public static IEnumerable<GameObject> Build(string name)
        {
            switch (name)
            {
                case "start":
                    return Start();
                case "game":
                    return Game();
                case "flappy":
                    return Flappy();
                case "defuse":
                    return Defuse();
                case "casino":
                    return Casino();
                default:
                    throw new ArgumentException("no scene " + name);
            }
        }

        private static IEnumerable<GameObject> Start()
        {
            List<GameObject> roots = new List<GameObject>
            {
                Root<SceneManager>(),
                Root<PlayerData>(),
                Root<DatabaseManager>(),
                Root<AudioManager>(),
                Root<FontAssetsDatabase>(),
                Root<InternetReachabilityVerifier, InternetReachabilityWrapper>(),
                Root<AdsManager>(),
                Root<FirebaseController>(),
                Root<FacebookManager>(),
                Root<AppsflyerConnector>(),
                Root<ServerTime>(),
                Root<NotificationManager>(),
                Root<AssetBundleLoader>(),
            };
            return roots;
        }

        // ---- helpers ----

        // A root object named after its first component.
        public static GameObject Root<T>() where T : Component
        {
            GameObject go = new GameObject(typeof(T).Name);
            go.AddComponent<T>();
            return go;
        }

        public static GameObject Root<T1, T2>() where T1 : Component where T2 : Component
        {
            GameObject go = Root<T1>();
            go.AddComponent<T2>();
            return go;
        }

        // A child object with the given components.
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }

        // A canvas child, the way screens and dialogs sit on their own Canvas with a raycaster.
        public static T CanvasChild<T>(GameObject parent) where T : Component
        {
            GameObject go = Child(parent, typeof(T).Name, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster), typeof(T));
            return go.GetComponent<T>();
        }

        // Sets a serialized field (private ones too) the way the scene file would.
        public static void Set(object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        // Blank sprites, as many as the code indexes.
        public static Sprite[] Sprites(string name, int count)
        {
            return Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();
        }
    }
}
