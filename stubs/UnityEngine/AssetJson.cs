// Part of the UnityEngine stand-in (Resources): fills objects from JSON the way Unity's JsonUtility
// reads them: keys are the serialized field names (public, or [SerializeField]) of the whole class
// chain, enums are numbers, nested [Serializable] classes, arrays and List<T>; "$type" names the
// class to create; a string where an asset (Sprite, AudioClip, ...) is expected gives a blank one.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetJson
    {
        public static object Create(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty("$type", out JsonElement typeName))
            {
                Type named = FindType(typeName.GetString());
                // A class that cannot be found, or that does not fit the field's type, throws
                // here, while Unity's JsonUtility has no such key and skips any key it does not
                // know.
                if (named == null || !type.IsAssignableFrom(named))
                {
                    throw new InvalidOperationException("\"$type\": " + typeName.GetString() + " is not a " + type.Name);
                }
                type = named;
            }
            // ScriptableObject classes are built through CreateInstance and then filled in,
            // whereas Unity's JsonUtility.FromJson refuses classes derived from UnityEngine.Object
            // and needs FromJsonOverwrite on an existing instance.
            object target = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type)
                : type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, nonPublic: true)
                    : RuntimeHelpers.GetUninitializedObject(type);
            Populate(target, json);
            return target;
        }

        public static void Populate(object target, JsonElement json)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        && !field.IsInitOnly && !field.IsNotSerialized;
                    if (serialized && json.TryGetProperty(field.Name, out JsonElement value))
                    {
                        field.SetValue(target, Value(value, field.FieldType));
                    }
                }
            }
        }

        private static object Value(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return json.GetString();
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, json.GetInt64());
            }
            if (type == typeof(float) || type == typeof(double))
            {
                return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(json.GetInt64(), type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array array = Array.CreateInstance(element, json.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in json.EnumerateArray())
                {
                    array.SetValue(Value(item, element), i++);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in json.EnumerateArray())
                {
                    list.Add(Value(item, type.GetGenericArguments()[0]));
                }
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type) && json.ValueKind == JsonValueKind.String)
            {
                // An art reference: a blank asset carrying the referenced name.
                Object asset = (Object)Activator.CreateInstance(type, nonPublic: true);
                asset.name = json.GetString();
                return asset;
            }
            return Create(json, type);
        }

        private static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(name))
                .FirstOrDefault(t => t != null);
        }
    }
}
