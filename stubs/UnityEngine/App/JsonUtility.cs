// Stand-in for UnityEngine.JsonUtility (Unity engine, not available here): Newtonsoft.Json with Unity's rules (fields only, [Serializable] types, enums as numbers, no dictionaries, no Object references).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw))
            {
                w.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                w.Indentation = 4;
                JsonSerializer.Create(Settings(obj.GetType())).Serialize(w, obj);
            }
            return sw.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object target = UnityContractResolver.Create(type);
            JsonConvert.PopulateObject(json, target, Settings(type));
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings(objectToOverwrite.GetType()));
        }

        private static readonly Dictionary<Type, JsonSerializerSettings> settingsCache = new Dictionary<Type, JsonSerializerSettings>();

        private static JsonSerializerSettings Settings(Type root)
        {
            if (!settingsCache.TryGetValue(root, out var s))
            {
                // Newtonsoft's MaxDepth limits JSON nesting while reading, at 64 levels; Unity
                // stops nesting serialized classes at a depth of 10.
                s = new JsonSerializerSettings
                {
                    ContractResolver = new UnityContractResolver(root),
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                    Culture = System.Globalization.CultureInfo.InvariantCulture,
                    MaxDepth = 64,
                };
                settingsCache[root] = s;
            }
            return s;
        }
    }

    internal class UnityContractResolver : DefaultContractResolver
    {
        private static readonly HashSet<string> builtInStructs = new HashSet<string>
        { "Vector2", "Vector3", "Vector4", "Vector2Int", "Vector3Int", "Quaternion", "Color", "Color32", "Rect", "Bounds", "LayerMask" };

        private readonly Type root;

        public UnityContractResolver(Type root)
        {
            this.root = root;
            IgnoreSerializableInterface = true;
            IgnoreSerializableAttribute = true;
        }

        internal static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        private static bool IsBuiltInStruct(Type t) { return t.IsValueType && t.Namespace == "UnityEngine" && builtInStructs.Contains(t.Name); }

        private static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        private static bool IsSerializableValue(Type t)
        {
            if (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr)) return true;
            if (t == typeof(string) || t == typeof(decimal) || t.IsEnum) return true;
            if (IsBuiltInStruct(t)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return false; // Unity writes instance ids; skipped here
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsAbstract || t.IsInterface) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            if (typeof(IDictionary).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsSerializableField(Type t)
        {
            var e = ElementType(t);
            if (e != null) return ElementType(e) == null && IsSerializableValue(e);
            return IsSerializableValue(t);
        }

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var result = new List<MemberInfo>();
            var names = new HashSet<string>();
            for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
            {
                // The engine's own base classes carry no user data.
                if (t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t) && t != objectType) break;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
                    // Unity's own structs (Bounds, Rect, ...) keep their data in private fields.
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && !IsBuiltInStruct(objectType)) continue;
                    if (!IsSerializableField(f.FieldType)) continue;
                    if (!names.Add(f.Name)) continue;
                    result.Add(f);
                }
            }
            return result;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var p = base.CreateProperty(member, memberSerialization);
            var f = (FieldInfo)member;
            p.PropertyName = f.Name;
            p.Readable = true;
            p.Writable = true;
            p.Ignored = false;
            p.ValueProvider = new NonNullValueProvider(f);
            // Lists and arrays are replaced, never appended to, when overwriting.
            p.ObjectCreationHandling = ElementType(f.FieldType) != null ? ObjectCreationHandling.Replace : ObjectCreationHandling.Auto;
            return p;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            var c = base.CreateObjectContract(objectType);
            c.ExtensionDataGetter = null;
            c.ExtensionDataSetter = null;
            if (!objectType.IsValueType && objectType.GetConstructor(Type.EmptyTypes) == null)
            {
                c.DefaultCreator = () => Create(objectType);
                c.DefaultCreatorNonPublic = false;
            }
            return c;
        }

        protected override JsonContract CreateContract(Type objectType)
        {
            // Serializable classes and Unity structs are always written as objects made of their fields.
            if ((objectType == root && ElementType(root) == null && !root.IsPrimitive && root != typeof(string)) || IsBuiltInStruct(objectType) ||
                (!objectType.IsPrimitive && !objectType.IsEnum && objectType != typeof(string) && ElementType(objectType) == null && IsSerializableValue(objectType)))
                return CreateObjectContract(objectType);
            // A root that is an array, List, primitive or string reaches Newtonsoft's own
            // contract, so an array root is written as a bare JSON array; Unity's JsonUtility does
            // not support such roots.
            return base.CreateContract(objectType);
        }

        // Unity never writes null: strings become "", lists empty, nested classes default instances.
        private class NonNullValueProvider : IValueProvider
        {
            private readonly FieldInfo field;
            public NonNullValueProvider(FieldInfo field) { this.field = field; }
            public void SetValue(object target, object value) { field.SetValue(target, value); }
            public object GetValue(object target)
            {
                var v = field.GetValue(target);
                if (v != null) return v;
                var t = field.FieldType;
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                if (ElementType(t) != null) return Activator.CreateInstance(t);
                if (!t.IsValueType) return Create(t);
                return null;
            }
        }
    }
}
