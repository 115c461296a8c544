// Stand-in for Unity's message dispatch: SendMessage, BroadcastMessage, SendMessageUpwards and the
// lifecycle messages, found by name on the runtime type (any access level, most-derived declaration).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>The methods of that name a receiver of this type answers with, most-derived first, one per signature.</summary>
        internal static MethodInfo[] Find(Type type, string name)
        {
            MethodInfo[] found;
            if (cache.TryGetValue((type, name), out found)) return found;
            var list = new List<MethodInfo>();
            var seen = new HashSet<string>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length > 1 && !ps.Skip(1).All(p => p.IsOptional)) continue;
                    string sig = ps.Length == 0 ? "" : ps[0].ParameterType.FullName;
                    if (seen.Add(sig)) list.Add(m);
                }
            }
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        internal static bool Has(Type type, string name) { return Find(type, name).Length > 0; }

        /// <summary>Chooses the overload whose one parameter accepts the value, else the one without parameters.</summary>
        static MethodInfo Choose(MethodInfo[] methods, object value, bool hasValue)
        {
            MethodInfo noParam = null, anyParam = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (noParam == null) noParam = m; continue; }
                Type pt = ps[0].ParameterType;
                if (hasValue && (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value))) return m;
                if (anyParam == null) anyParam = m;
            }
            if (noParam != null) return noParam;
            // With no value sent and no parameterless overload, this stub still calls a
            // one-parameter receiver, and Arguments gives it null or the parameter type's zero
            // value. Unity instead logs that the function requires a parameter and does not call
            // it.
            if (!hasValue || value == null) return anyParam;
            if (anyParam != null && value is IConvertible && anyParam.GetParameters()[0].ParameterType.IsPrimitive) return anyParam;
            return null;
        }

        static object[] Arguments(MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0) return null;
            var args = new object[ps.Length];
            Type pt = ps[0].ParameterType;
            if (value == null) args[0] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
            else if (pt.IsInstanceOfType(value)) args[0] = value;
            else args[0] = Convert.ChangeType(value, pt);
            for (int i = 1; i < ps.Length; i++) args[i] = ps[i].DefaultValue;
            return args;
        }

        /// <summary>Calls the named method on one receiver; returns what it returned. An exception is logged, as Unity does.</summary>
        internal static object Invoke(object target, string name, object value, bool hasValue)
        {
            bool called;
            return Invoke(target, name, value, hasValue, out called);
        }

        internal static object Invoke(object target, string name, object value, bool hasValue, out bool called)
        {
            called = false;
            MethodInfo m = Choose(Find(target.GetType(), name), value, hasValue);
            if (m == null) return null;
            called = true;
            return Call(target, m, Arguments(m, value));
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static bool DeliverTo(GameObject go, string name, object value, bool hasValue)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                bool called;
                Invoke(c, name, value, hasValue, out called);
                any |= called;
            }
            return any;
        }

        static void Require(bool any, GameObject go, string name, SendMessageOptions options)
        {
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
        }

        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (go == null || !go.activeInHierarchy) return;
            Require(DeliverTo(go, name, value, hasValue), go, name, options);
        }

        internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (go == null || !go.activeInHierarchy) return;
            bool any = false;
            foreach (GameObject g in go.SelfAndDescendants(false).ToList()) any |= DeliverTo(g, name, value, hasValue);
            Require(any, go, name, options);
        }

        internal static void Upwards(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (go == null || !go.activeInHierarchy) return;
            bool any = false;
            for (Transform t = go.transform; t != null; t = t.parentInternal) any |= DeliverTo(t.gameObject, name, value, hasValue);
            Require(any, go, name, options);
        }
    }
}
