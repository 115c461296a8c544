// Stand-in for UnityEngine.JsonUtility on Newtonsoft.Json with Unity's rules: public instance fields of serializable types only (no properties), enums as numbers, nulls written as empty values, missing members keep their defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Serializes objects to JSON and back with Newtonsoft.Json, keeping Unity's field rules.
    /// Fields and Serializable pick the public, writable instance fields of serializable types,
    /// base class first. Write builds the tree for ToJson and fills null class fields with a newly
    /// made object, down to ten levels. The FieldsOnly resolver lets FromJson set those same
    /// fields.
    /// </summary>
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        static readonly JsonSerializerSettings reading = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                Write(obj, obj.GetType(), 0).WriteTo(w);
            return sw.ToString();
        }

        public static T FromJson<T>(string json) { return (T)JsonConvert.DeserializeObject(json, typeof(T), reading); }

        /// <summary>The fields Unity serializes, base class first: public, not static, readonly, const or [NonSerialized], of a serializable type.</summary>
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType, false));
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static bool Serializable(Type t, bool inCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            Type e = ElementType(t);
            if (e != null) return !inCollection && Serializable(e, true);
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static JToken Write(object value, Type type, int depth)
        {
            if (type == typeof(string)) return new JValue((string)value ?? "");
            if (type.IsEnum) return new JValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type.IsPrimitive || type == typeof(decimal)) return new JValue(value);
            Type e = ElementType(type);
            if (e != null)
            {
                var array = new JArray();
                if (value != null) foreach (object item in (IEnumerable)value) array.Add(Write(item, e, depth + 1));
                return array;
            }
            var o = new JObject();
            if (value == null)
            {
                if (depth >= MaxDepth) return o;
                value = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            }
            foreach (FieldInfo f in Fields(type)) o[f.Name] = Write(f.GetValue(value), f.FieldType, depth + 1);
            return o;
        }

        /// <summary>Reads the same fields back; nothing else is touched.</summary>
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Fields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }
    }
}
