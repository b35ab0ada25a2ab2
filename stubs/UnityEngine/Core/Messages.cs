// Stand-in for Unity's message dispatch: finds Awake/Update/... and SendMessage targets by name with reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        // Methods of that name, private too, from the most derived class up to (not including) the engine's base classes.
        private static MethodInfo[] Lookup(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found))
            {
                return found;
            }
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition)
                    {
                        list.Add(m);
                    }
                }
            }
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        // Calls the first method taking exactly these arguments, else one taking none.
        internal static object Call(Behaviour target, string name, object[] args, out bool found)
        {
            MethodInfo chosen = null;
            foreach (MethodInfo m in Lookup(target.GetType(), name))
            {
                int count = m.GetParameters().Length;
                if (count == args.Length)
                {
                    chosen = m;
                    break;
                }
                if (count == 0 && chosen == null)
                {
                    chosen = m;
                }
            }
            found = chosen != null;
            if (chosen == null)
            {
                return null;
            }
            try
            {
                return chosen.Invoke(target, chosen.GetParameters().Length == 0 ? null : Convert(chosen, args));
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        private static object[] Convert(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] converted = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type p = ps[i].ParameterType;
                object a = args[i];
                converted[i] = a == null || p.IsInstanceOfType(a) ? a : System.Convert.ChangeType(a, p);
            }
            return converted;
        }

        // A message; a Start or other message written as a coroutine is started as one.
        internal static bool Send(Behaviour target, string name, params object[] args)
        {
            object result = Call(target, name, args, out bool found);
            // Any message whose method returns an IEnumerator is started as a coroutine here,
            // Awake and Update included; Unity runs Start and some event messages as coroutines
            // but not Awake or Update.
            if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb)
            {
                mb.StartCoroutine(routine);
            }
            return found;
        }
    }
}
