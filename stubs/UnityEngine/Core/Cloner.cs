// Stand-in for Unity's Instantiate: copies a hierarchy, its components and their serialized fields,
// pointing references inside the copy at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject GameObjectOf(Object o)
        {
            if (o is GameObject) return (GameObject)o;
            if (o is Component) return ((Component)o).gameObject;
            return null;
        }

        /// <summary>
        /// The parent argument is never used here, whereas Unity's Instantiate with a parent places
        /// the copy under that Transform.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = GameObjectOf(original);
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            if (source.isPrefabAsset) root.activeSelfFlag = true;
            foreach (var pair in map.ToList())
            {
                var c = pair.Key as Component;
                if (c != null && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            if (root.activeInHierarchy)
                foreach (GameObject g in root.SelfAndDescendants(false).ToList())
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour && !c.destroyed) Engine.Awaken((MonoBehaviour)c);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            Transform t = source.transform is RectTransform ? new RectTransform() : new Transform();
            var copy = new GameObject(source.name, true, t);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfFlag = source.activeSelfFlag;
            // Only local position, rotation and scale carry over to the new Transform, since the
            // field copy below skips Transforms; Unity's copy keeps all serialized Transform data,
            // such as a RectTransform's anchors and size.
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour) ((Behaviour)cc).EnabledQuiet(((Behaviour)c).enabled);
                copy.AttachComponent(cc, false);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.parentInternal = t;
                t.children.Add(cg.transform);
            }
            return copy;
        }

        /// <summary>What Unity's serializer gives a new component: its serialized fields are never null
        /// (strings empty, lists and arrays empty, [Serializable] classes a new instance).</summary>
        internal static void FillSerializedDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                if (IsStandIn(t)) return;
                // Only public fields are filled here; Unity's serializer also gives a non-null
                // value to private fields marked with SerializeField.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft)
                             && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        FillSerializedDefaults(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static bool IsStandIn(Type t)
        {
            string asm = t.Assembly.GetName().Name;
            return asm == "UnityEngine" || asm == "Assembly-CSharp-firstpass";
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool all = IsStandIn(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    // Private fields of project types are not copied here, even with
                    // SerializeField, which Unity's Instantiate does copy.
                    if (!all && !f.IsPublic) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.GetCustomAttribute<CompilerGeneratedAttribute>() != null && !all) continue;
                    object value;
                    if (TryCopy(f.GetValue(from), f.FieldType, map, all, 0, out value)) f.SetValue(to, value);
                }
            }
        }

        static bool TryCopy(object value, Type declared, Dictionary<Object, Object> map, bool all, int depth, out object result)
        {
            result = value;
            if (value == null) return true;
            if (value is Object)
            {
                Object mapped;
                result = map.TryGetValue((Object)value, out mapped) ? mapped : value;
                return true;
            }
            Type vt = value.GetType();
            var del = value as Delegate;
            if (del != null)
            {
                Object target = del.Target as Object, mapped;
                if (target != null && del.GetInvocationList().Length == 1 && map.TryGetValue(target, out mapped))
                    result = Delegate.CreateDelegate(vt, mapped, del.Method);
                return true;
            }
            if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType) return true;
            if (depth > 7) return false;
            if (vt.IsArray)
            {
                var src = (Array)value;
                Array arr = Array.CreateInstance(vt.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object e;
                    if (TryCopy(src.GetValue(i), vt.GetElementType(), map, all, depth + 1, out e)) arr.SetValue(e, i);
                }
                result = arr;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                {
                    object e;
                    if (TryCopy(item, vt.GetGenericArguments()[0], map, all, depth + 1, out e)) list.Add(e);
                }
                result = list;
                return true;
            }
            if (vt.IsSerializable && vt.IsClass && !typeof(Delegate).IsAssignableFrom(vt) && !(value is IDictionary) && vt.Assembly != typeof(object).Assembly)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(vt);
                for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        object e;
                        if (TryCopy(f.GetValue(value), f.FieldType, map, all, depth + 1, out e)) f.SetValue(copy, e);
                    }
                result = copy;
                return true;
            }
            return all;
        }
    }
}
