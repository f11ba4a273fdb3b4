// Stand-in for the Unity inspector's serialization: what a scene or prefab holds for a script's
// fields, and the deep copy that Instantiate makes of a GameObject tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Serializer
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static bool IsSerialized(FieldInfo field)
        {
            return !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute))
                && (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                && !typeof(Delegate).IsAssignableFrom(field.FieldType);
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>The script's fields that the inspector holds; the engine's own types keep theirs.</summary>
        public static void FillInspectorDefaults(MonoBehaviour behaviour)
        {
            for (Type t = behaviour.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                FillFields(behaviour, t, 0);
            }
        }

        /// <summary>Null serialized fields become an empty list or array, "" or a new serializable
        /// object, recursively, as Unity gives them.</summary>
        public static void Fill(object obj, int depth)
        {
            // Nesting stops after depth 7, eight levels in all, while Unity's serializer goes on
            // to a depth of ten.
            if (obj == null || depth > 7)
            {
                return;
            }
            if (obj is IList list && !(obj is Array))
            {
                // Null items stay null and arrays are never walked, while Unity gives every
                // element of a serializable class type an instance of its own.
                foreach (object item in list)
                {
                    if (item != null && IsSerializableClass(item.GetType()))
                    {
                        Fill(item, depth + 1);
                    }
                }
                return;
            }
            for (Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                FillFields(obj, t, depth);
            }
        }

        private static void FillFields(object obj, Type type, int depth)
        {
            foreach (FieldInfo field in type.GetFields(InstanceFields).Where(IsSerialized))
            {
                Type ft = field.FieldType;
                object value = field.GetValue(obj);
                if (value == null)
                {
                    if (ft == typeof(string))
                    {
                        value = "";
                    }
                    else if (ft.IsArray)
                    {
                        value = Array.CreateInstance(ft.GetElementType(), 0);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        value = Activator.CreateInstance(ft);
                    }
                    else if (IsSerializableClass(ft))
                    {
                        value = Activator.CreateInstance(ft);
                    }
                    field.SetValue(obj, value);
                }
                if (value != null && (IsSerializableClass(ft) || value is IList && !(value is Array)))
                {
                    Fill(value, depth + 1);
                }
            }
        }

        /// <summary>Copies a tree of objects, recording each original and its copy in map.</summary>
        public static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, null);
            copy.activeFlag = source.activeFlag;
            copy.tag = source.tag;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(x => !(x is Transform)))
            {
                Component clone = component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
                if (clone is MonoBehaviour behaviour)
                {
                    Engine.behaviours.Add(behaviour);
                }
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            if (source.transform.parent == null || !map.ContainsKey(source.transform.parent))
            {
                foreach (var pair in map.ToList())
                {
                    if (pair.Value is Component clone && !(clone is Transform))
                    {
                        Remap(clone, map);
                    }
                }
            }
            return copy;
        }

        private static void Remap(Component clone, Dictionary<Object, Object> map)
        {
            for (Type t = clone.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(InstanceFields))
                {
                    object value = field.GetValue(clone);
                    object mapped = RemapValue(value, map);
                    if (!ReferenceEquals(mapped, value))
                    {
                        field.SetValue(clone, mapped);
                    }
                }
            }
        }

        private static object RemapValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object obj:
                    return map.TryGetValue(obj, out Object copy) ? copy : obj;
                case UnityEventBase unityEvent:
                    return unityEvent.Clone(map);
                case CanvasRenderer renderer:
                    return renderer.Copy();
                case Array array when !array.GetType().GetElementType().IsValueType:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < newArray.Length; i++)
                    {
                        newArray.SetValue(RemapValue(newArray.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list when list.GetType().IsGenericType && list.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(item is Object ? RemapValue(item, map) : item);
                    }
                    return newList;
                // Arrays of value types and instances of serializable classes land here and stay
                // shared with the original, as do the non-Object items of lists; Unity's copy gets
                // its own of each.
                default:
                    return value;
            }
        }
    }
}
