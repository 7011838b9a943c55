// A plain stand-in of UnityEngine.Object (and the inspector attributes) for running the game's scripts on .NET.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string objName;
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return id; }
        internal virtual bool Alive { get { return !destroyed; } }

        static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && o.Alive; }
        public static implicit operator bool(Object o) { return IsAlive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null), bn = ReferenceEquals(b, null);
            if (an && bn) return true;
            if (bn) return !a.Alive;
            if (an) return !b.Alive;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object target) { Engine.Keep(target); }
        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
        public static Object FindObjectOfType(Type type)
        {
            // Only components are searched, so a GameObject type gives null here, whereas Unity
            // also finds active GameObjects.
            foreach (var c in Engine.Live<Component>()) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Live<Component>().FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}
