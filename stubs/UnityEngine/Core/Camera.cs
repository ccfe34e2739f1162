// Stand-in for Unity's Camera (orthographic), RectTransformUtility, Physics2D with Collider2D/BoxCollider2D, and Animator (timed animation events).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Engine.Live().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .SelectMany(g => g.components.OfType<Camera>()).FirstOrDefault(c => c.on);

        /// <summary>
        /// Always uses the orthographic mapping and ignores camera rotation, even when orthographic
        /// is false, where Unity would project in perspective.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            var p = cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal bool Contains(Vector2 p)
        {
            var (c, s) = (transform.position, transform.lossyScale);
            return Math.Abs(p.x - c.x - offset.x * s.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(p.y - c.y - offset.y * s.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Only BoxCollider2D shapes are tested, without rotation or layer masks, and the first
        /// match in object order is returned.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point) => Engine.Live().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<BoxCollider2D>()).FirstOrDefault(b => b.on && b.Contains(point));
    }

    public class Animator : Behaviour
    {
        class State { public string name, eventMethod; public float length; }

        List<State> states = new();
        [NonSerialized] State playing;
        [NonSerialized] double end;

        public void AddState(string state, float lengthSeconds, string eventMethod) =>
            states.Add(new State { name = state, length = lengthSeconds, eventMethod = eventMethod });

        public void Play(string stateName)
        {
            playing = states.Find(s => s.name == stateName);
            if (playing == null) Debug.LogWarning($"Animator.GotoState: State could not be found: {stateName}");
            else end = Engine.Now + playing.length;
        }

        internal void Tick()
        {
            if (playing == null || !on || Engine.Now + 1e-4 < end) return;
            var method = playing.eventMethod;
            playing = null;
            if (method != null) go.SendMessage(method);
        }
    }
}
