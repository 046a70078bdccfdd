// Stand-in for the Unity engine's serialization: not Unity. Creates the serialized array, List and
// [Serializable] fields that Unity never leaves null, and copies serialized fields for Instantiate,
// pointing references inside the original hierarchy at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly standIn = typeof(Object).Assembly;

        static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        /// <summary>The fields Instantiate copies: every state field of a stand-in component, the
        /// serialized ones (public or [SerializeField], not [NonSerialized]) of a script.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsDefined(typeof(CompilerGeneratedAttribute))) continue;
                    if (t.Assembly == standIn || f.IsPublic || f.IsDefined(typeof(SerializeField))) list.Add(f);
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && t != typeof(string)
                && !t.IsArray && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static void FillSerializedFields(object target, int depth = 0)
        {
            // Nested [Serializable] objects are created and filled only down to depth 5 here,
            // while Unity's serialization goes down to a depth of 10.
            if (depth > 5 || target.GetType().Assembly == standIn) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var ft = f.FieldType;
                object value = null;
                if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                else if (IsList(ft)) value = Activator.CreateInstance(ft);
                else if (IsSerializableClass(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(ft);
                    FillSerializedFields(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                var v = CloneValue(f.GetValue(from), f.FieldType, map, f.DeclaringType.Assembly == standIn, out bool copy);
                if (copy) f.SetValue(to, v);
            }
        }

        static object CloneValue(object v, Type declared, Dictionary<Object, Object> map, bool standInField, out bool copy)
        {
            copy = true;
            if (v == null) return null;
            if (v is Object o)
            {
                Object mapped;
                return !ReferenceEquals(o, null) && map.TryGetValue(o, out mapped) ? mapped : o;
            }
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Events.UnityEventBase e) return e.CloneFor(map);
            if (t.IsArray)
            {
                var a = (Array)v;
                var clone = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) clone.SetValue(CloneValue(a.GetValue(i), t.GetElementType(), map, standInField, out _), i);
                return clone;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) list.Add(CloneValue(item, t.GetGenericArguments()[0], map, standInField, out _));
                return list;
            }
            if (IsSerializableClass(t))
            {
                var clone = RuntimeHelpers.GetUninitializedObject(t);
                // Unity copies only the serialized fields of a nested [Serializable] object. Here
                // every instance field is copied, private ones included, and the clone is made
                // without running its constructor.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) { f.SetValue(clone, null); continue; }
                    f.SetValue(clone, CloneValue(f.GetValue(v), f.FieldType, map, false, out _));
                }
                return clone;
            }
            copy = false;
            return null;
        }
    }

    public static partial class Engine
    {
        /// <summary>Instantiate: clones the hierarchy with its components' field values, then wakes it.</summary>
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            // An original that is neither a GameObject nor a Component, such as a ScriptableObject
            // or a Material, comes back as the same object, whereas Unity's Instantiate returns a
            // new copy of it.
            if (sourceGo == null) return original;
            var map = new Dictionary<Object, Object>();
            suspended++;
            GameObject clone;
            try
            {
                clone = CloneTree(sourceGo.transform, map);
                clone.name = sourceGo.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) Serialization.CopyFields(from, pair.Value, map);
                if (parent != null) clone.transform.SetParent(parent, worldStays);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally { suspended--; }
            if (clone.activeInHierarchy) ActiveChanged(clone, true);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(Transform source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.gameObject.tag;
            go.layer = source.gameObject.layer;
            go.SetActive(source.gameObject.activeSelf);
            go.transform.CopyFrom(source);
            map[source.gameObject] = go;
            map[source] = go.transform;
            foreach (var c in source.gameObject.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                map[c] = copy;
            }
            foreach (var child in source.children)
            {
                var childGo = CloneTree(child, map);
                childGo.transform.SetParent(go.transform, false);
            }
            return go;
        }
    }
}
