// Stand-in for Unity's UnityEngine.Object: Unity's null, Destroy, DontDestroyOnLoad, FindObjectOfType, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && !this;
        public override string ToString() => $"{name} ({GetType().FullName})";

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static void Destroy(Object obj)
        {
            if (obj) Engine.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g) g.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject ?? throw new ArgumentException("Instantiate needs a GameObject or Component");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            root.transform.Attach(parent);
            if (worldPositionStays) (root.transform.position, root.transform.rotation) = (src.transform.position, src.transform.rotation);
            foreach (var (o, c) in map.ToArray())
            {
                if (o is Behaviour b) ((Behaviour)c).on = b.on;
                if (o is Component && !(o is Transform)) CopyFields(o, c, map);
            }
            Engine.SyncTree(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag };
            g.self = src.self;
            if (src.transform is RectTransform) g.AddComponent<RectTransform>();
            g.transform.CopyFrom(src.transform);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components.Skip(1)) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var child in src.transform.children) CloneTree(child.gameObject, map).transform.Attach(g.transform);
            return g;
        }

        // Unity's serialization rules for game scripts; the engine's own types keep all their state.
        static bool Native(Type t) => t.Namespace?.StartsWith("UnityEngine") == true;

        /// <summary>
        /// Every value type and every nested List or array counts as serializable here. Unity
        /// serializes only primitives, enums, its own structs and structs marked Serializable, and
        /// it does not serialize nested lists or jagged arrays, so a clone here can keep field
        /// values that Unity would leave at their defaults.
        /// </summary>
        static bool Serializable(Type t) =>
            t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) ||
            (t.IsArray ? Serializable(t.GetElementType()) :
             t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Serializable(t.GetGenericArguments()[0]) :
             t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && (Native(t) || t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true));

        static void CopyFields(object s, object d, Dictionary<Object, Object> map)
        {
            for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (Native(t) || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serializable(f.FieldType)))
                        f.SetValue(d, Clone(f.GetValue(s), map));
        }

        static object Clone(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                // A null field in a custom serializable class stays null in the clone, unlike
                // Unity, which fills such a field with a new instance when it deserializes.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string or ValueType: return v;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(x =>
                        x.Target is Object o && map.TryGetValue(o, out var m) ? Delegate.CreateDelegate(x.GetType(), m, x.Method) : x).ToArray());
                case Array a:
                    var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++) r.SetValue(Clone(a.GetValue(i), map), i);
                    return r;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var n = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) n.Add(Clone(x, map));
                    return n;
            }
            var t = v.GetType();
            if (!Serializable(t)) return v;
            var c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, c, map);
            return c;
        }
    }
}
