// Engine stand-in: Instantiate's copying, and Unity's rule for which fields are serialised. A clone
// gets its source's serialised fields (public and [SerializeField], deep-copying nested [Serializable]
// classes, arrays, lists and curves); references into the source hierarchy point to the clone's
// counterparts, others (assets, prefabs, outside objects) are kept. As after Unity's deserialising,
// serialised strings, arrays, lists and [Serializable] class fields are never null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        internal static GameObject Clone(GameObject source, Action<Transform> place)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> copies = new List<GameObject>();
            Engine.suspendActivation++;
            try
            {
                foreach (Transform t in source.transform.Descendants())
                {
                    GameObject g = t.gameObjectRef, copy = new GameObject(t == source.transform ? g.name + "(Clone)" : g.name);
                    copy.tag = g.tag;
                    copy.layer = g.layer;
                    copy.activeSelfFlag = g.activeSelfFlag;
                    if (t == source.transform) { copy.transform.localPosition = t.position; copy.transform.localRotation = t.rotation; }
                    else
                    {
                        copy.transform.SetParent((Transform)map[t.parentRef], false);
                        copy.transform.localPosition = t.localPosition; copy.transform.localRotation = t.localRotation;
                    }
                    copy.transform.localScale = t.localScale;
                    map[g] = copy; map[t] = copy.transform;
                    foreach (Component c in g.components.Skip(1).Where(c => !c.destroyed)) map[c] = Attach(copy, c.GetType());
                    copies.Add(copy);
                }
                foreach (KeyValuePair<Object, Object> p in map.ToArray())
                {
                    if (!(p.Key is Component c) || c is Transform) continue;
                    Component cc = (Component)p.Value;
                    foreach (FieldInfo f in Fields(c.GetType()))
                        if (Serialisable(f.FieldType)) f.SetValue(cc, Copy(f.GetValue(c), f.FieldType, map, 0));
                    if (c is Renderer r) ((Renderer)cc).sharedMaterials = r.sharedMaterials;
                    if (c is Behaviour b) ((Behaviour)cc).enabledFlag = b.enabledFlag;
                    else if (c.GetType().GetProperty("enabled") is PropertyInfo en) en.SetValue(cc, en.GetValue(c));
                }
                place?.Invoke(copies[0].transform);
            }
            finally { Engine.suspendActivation--; }
            foreach (GameObject copy in copies)
                if (copy.activeInHierarchy) Engine.ActivateObject(copy);
            return copies[0];
        }

        /// <summary>Adds a component without activating it; a prefab's components are not known to the loop.</summary>
        internal static Component Attach(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = go;
            go.components.Add(c);
            if (!go.isPrefab) Engine.ComponentAdded(c);
            return c;
        }

        /// <summary>Sets a component's enabled state before it is activated.</summary>
        internal static void SetEnabled(Component c, bool value)
        {
            if (c is Behaviour b) b.enabledFlag = value;
            else c.GetType().GetProperty("enabled")?.SetValue(c, value);
        }

        /// <summary>A serialised class as Unity makes it: by its parameterless constructor, or with no constructor run when it has none.</summary>
        internal static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Gives null serialised strings, arrays, lists and [Serializable] classes their empty values.</summary>
        internal static void Normalise(Component c)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
                if (Serialisable(f.FieldType)) f.SetValue(c, Copy(f.GetValue(c), f.FieldType, null, 0));
        }

        /// <summary>The fields Unity serialises: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out FieldInfo[] found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) list.Add(f);
            return fields[type] = list.ToArray();
        }

        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool UserSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly;
        }

        static bool Serialisable(Type t)
        {
            if (t.IsArray || IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && Serialisable(e);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t == typeof(AnimationCurve)
                || (t.IsValueType && t.Assembly == typeof(Object).Assembly) || UserSerializable(t);
        }

        static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return v is Object o && map != null && map.TryGetValue(o, out Object m) ? m : v;
            if (t == typeof(string)) return v ?? "";
            if (t.IsArray || IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList from = (IList)v ?? new object[0];
                IList to = t.IsArray ? Array.CreateInstance(e, from.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < from.Count; i++)
                    if (t.IsArray) to[i] = Copy(from[i], e, map, depth + 1); else to.Add(Copy(from[i], e, map, depth + 1));
                return to;
            }
            if (t == typeof(AnimationCurve))
            {
                AnimationCurve c = (AnimationCurve)v;
                return c == null ? new AnimationCurve() : new AnimationCurve(c.keys) { preWrapMode = c.preWrapMode, postWrapMode = c.postWrapMode };
            }
            // Past MaxDepth the source's own object is returned, so clone and source share it;
            // Unity's copy by serialisation does not share plain [Serializable] objects between
            // clone and source.
            if (!UserSerializable(t) || depth >= MaxDepth) return v;
            object copy = New(t), source = v ?? copy;
            foreach (FieldInfo f in Fields(t))
                if (Serialisable(f.FieldType)) f.SetValue(copy, Copy(f.GetValue(source), f.FieldType, map, depth + 1));
            return copy;
        }
    }
}
