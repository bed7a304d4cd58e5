// Engine stand-in: finds and calls script methods by name, on any access level, as Unity sends its
// messages (Awake, Update, SendMessage ...). An exception in a script is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
                        && !list.Exists(x => SameParameters(x, m))) list.Add(m);
            return cache[(type, name)] = list.ToArray();
        }

        static bool SameParameters(MethodInfo a, MethodInfo b)
        {
            ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
            return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
        }

        static MethodInfo Pick(MethodInfo[] methods, object arg, bool withArg)
        {
            MethodInfo parameterless = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) parameterless = m;
                else if (withArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
            }
            if (parameterless != null) return parameterless;
            return methods.Length > 0 && withArg ? methods[0] : null;
        }

        internal static bool Call(MonoBehaviour mb, string name) { return Run(mb, name, null, false, out _); }

        internal static bool CallWith(MonoBehaviour mb, string name, object arg) { return Run(mb, name, arg, true, out _); }

        /// <summary>Calls a method by name and hands back what it returned (for StartCoroutine(string)).</summary>
        internal static object Invoke(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            MethodInfo m = Pick(Find(mb.GetType(), name), arg, withArg);
            if (m == null) return null;
            return Execute(mb, m, arg, false);
        }

        static bool Run(MonoBehaviour mb, string name, object arg, bool withArg, out object result)
        {
            result = null;
            MethodInfo m = Pick(Find(mb.GetType(), name), arg, withArg);
            if (m == null) return false;
            result = Execute(mb, m, arg, true);
            return true;
        }

        static object Execute(MonoBehaviour mb, MethodInfo m, object arg, bool startRoutine)
        {
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
                object result = m.Invoke(mb, args);
                if (startRoutine && result is IEnumerator routine && m.ReturnType == typeof(IEnumerator))
                    Coroutines.Start(mb, routine, null);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Failed to call function " + m.Name + " of class " + mb.GetType().Name + ": " + e.Message);
            }
            return null;
        }

        internal static void Send(IList<GameObject> targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in targets)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && Run(mb, name, value, true, out _)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver && targets.Count > 0)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}
