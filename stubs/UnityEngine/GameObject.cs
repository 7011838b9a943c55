// A plain stand-in of UnityEngine.GameObject for running the game's scripts on .NET.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates UnityEngine.GameObject: each constructor registers the object in Engine.objects and
    /// adds a Transform, or a RectTransform when that type is requested, as its first component.
    /// Lookups skip destroyed components. Scene searches see only objects that are not destroyed,
    /// are active in the hierarchy and whose root is not an asset.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform tf;
        internal bool active = true, asset, kept;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag not defined in its
        /// tag manager is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object", false) { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tf = rect ? new RectTransform() : new Transform();
            tf.go = this;
            components.Add(tf);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return tf; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tf.par == null || tf.par.go.activeInHierarchy); } }
        internal bool InScene { get { return !destroyed && !tf.root.go.asset; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.Defaults(c, 0);
            if (c is MonoBehaviour b) Engine.RefreshOne(b);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c).ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> list)
        {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (var c in g.components) if (c is T t && !c.destroyed) list.Add(t);
            foreach (var k in g.tf.kids) Collect(k.go, inactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = tf; t != null; t = t.par)
                if (t.go.activeInHierarchy) foreach (var c in t.go.components) if (c is T r && !c.destroyed) return r;
            return default(T);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, false, null); }
        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, true, value); }

        static List<GameObject> Scene()
        {
            return Engine.objects.FindAll(g => !g.destroyed && g.InScene && g.activeInHierarchy);
        }
        /// <summary>
        /// A name containing '/' is compared here as one whole string, whereas Unity reads it as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return Scene().Find(g => g.name == name); }
        public static GameObject FindGameObjectWithTag(string tag) { return Scene().Find(g => g.tag == tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Scene().FindAll(g => g.tag == tag).ToArray(); }
    }
}
