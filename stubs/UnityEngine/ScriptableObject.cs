// Stand-in for Unity's UnityEngine.ScriptableObject: a data asset (see Resources for loading).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, nonPublic: true);
        }
    }
}
