// Stand-in for Unity's UnityEngine.GameObject: components, activity, tags, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool self = true, keep, asset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => self;

        public bool activeInHierarchy => Chain() && !transform.root.gameObject.asset;

        bool Chain()
        {
            for (var t = transform; t is not null; t = t.parentT)
                if (!t.gameObject.self) return false;
            return true;
        }

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Engine.SyncTree(this);
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour m) Engine.behaviours.Add(m);
            return c;
        }

        internal IEnumerable<GameObject> Tree() => transform.children.ToArray().SelectMany(c => c.gameObject.Tree()).Prepend(this);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform)) return transform as RectTransform ?? transform.ToRect();
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && !GetComponent(t)) AddComponent(t);
            var c = Attach((Component)Activator.CreateInstance(componentType, true));
            if (c is MonoBehaviour m) Engine.Sync(m);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree().Where(g => includeInactive || g.Chain()).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>
        /// This also searches inactive parents, unlike Unity, which by default returns only
        /// components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parentT)
                if (t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public void SendMessage(string methodName)
        {
            var received = false;
            foreach (var m in components.OfType<MonoBehaviour>().ToArray())
            {
                var mi = Engine.Method(m.GetType(), methodName, 0);
                if (mi == null) continue;
                received = true;
                Engine.Invoke(mi, m);
            }
            if (!received) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
    }
}
