// Stand-in for Unity's JsonUtility, over Newtonsoft.Json with Unity's rules: public and [SerializeField] fields of serializable types only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            // Here a ScriptableObject type is created and then filled, where Unity's FromJson
            // refuses types derived from UnityEngine.Object and asks for FromJsonOverwrite
            // instead.
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                FromJsonOverwrite(json, so);
                return so;
            }
            return JsonConvert.DeserializeObject(json, type, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }

        static bool IsUnityValue(Type t) => t.IsValueType && t.Namespace == "UnityEngine";
        static Type ElementOf(Type t) =>
            t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool Serializable(Type t, bool inCollection = false)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || IsUnityValue(t) || typeof(Object).IsAssignableFrom(t)) return true;
            var e = ElementOf(t);
            if (e != null) return !inCollection && Serializable(e, true);
            return !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        class UnityResolver : DefaultContractResolver
        {
            static readonly JsonConverter objectRef = new ObjectRefConverter();

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization ms)
            {
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
                var props = new List<JsonProperty>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Serializable(f.FieldType)) continue;
                        var p = CreateProperty(f, ms);
                        p.Readable = p.Writable = true;
                        p.Ignored = false;
                        var e = ElementOf(f.FieldType);
                        if (typeof(Object).IsAssignableFrom(f.FieldType)) p.Converter = objectRef;
                        else if (e != null && typeof(Object).IsAssignableFrom(e)) p.ItemConverter = objectRef;
                        if (props.All(x => x.PropertyName != p.PropertyName)) props.Add(p);
                    }
                return props;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }
        }

        // a UnityEngine.Object reference is written as its name; read back as a blank placeholder of that type with that name
        class ObjectRefConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);

            public override void WriteJson(JsonWriter w, object value, JsonSerializer s)
            {
                var o = value as Object;
                // Unity writes an object reference as a small object holding its instance ID
                // rather than as the object's name.
                if (o == null) w.WriteNull(); else w.WriteValue(o.name);
            }

            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
            {
                if (r.TokenType != JsonToken.String) { r.Skip(); return null; }
                if (typeof(Component).IsAssignableFrom(t) || t.IsAbstract) return null;
                var o = typeof(ScriptableObject).IsAssignableFrom(t)
                    ? ScriptableObject.CreateInstance(t)
                    : (Object)Activator.CreateInstance(t, true);
                o.name = (string)r.Value;
                return o;
            }
        }
    }
}
