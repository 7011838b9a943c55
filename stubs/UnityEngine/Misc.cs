// A plain stand-in of assorted Unity engine types (Debug, Resources, Sprite, Texture, Material, Renderer, TextMesh,
// GUITexture, Mesh, NavMeshAgent) for running the game's scripts on .NET.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Tests set this to keep the console quiet; the log callback still gets every message.</summary>
        public static bool Quiet;

        public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
        /// <summary>
        /// The context object is ignored here, whereas Unity uses it to link the console entry to
        /// that object.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), ""); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), ""); }
        public static void LogError(object message, Object context) { LogError(message); }

        static string Text(object m) { return m == null ? "Null" : m.ToString(); }
        internal static void Write(LogType type, string message, string stackTrace)
        {
            if (!Quiet) Console.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message);
            Engine.Logged.Add(type + ": " + message);
            Application.logCallback?.Invoke(message, stackTrace, type);
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.Resource(path); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var o = Engine.Resource(path);
            if (o == null || systemTypeInstance.IsInstanceOfType(o)) return o;
            return o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance) ? g.GetComponent(systemTypeInstance) : null;
        }
    }

    public class Sprite : Object { }
    public class Texture : Object { }
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out var v) ? v : default(Vector2); }
        /// <summary>
        /// The copy keeps the same name, whereas Unity appends " (Instance)" to the name of a
        /// renderer's own material.
        /// </summary>
        internal Material Copy() { return new Material { name = name, color = color, mainTexture = mainTexture, offsets = new Dictionary<string, Vector2>(offsets) }; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial;
        [NonSerialized] Material own;

        /// <summary>Like Unity: the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get { return own ?? (own = sharedMaterial != null ? sharedMaterial.Copy() : new Material()); }
            set { sharedMaterial = own = value; }
        }
        /// <summary>
        /// This always has one element, the renderer's own copy, whereas Unity returns one material
        /// per slot.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } }
    }

    public class TrailRenderer : Renderer { }
    public class TextMesh : Component { public string text = ""; }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    /// <summary>Walks its transform straight (flat, keeping its height) to the destination at its speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        [NonSerialized] Vector3 target;
        [NonSerialized] bool hasPath, stopped;

        public Vector3 destination { get { return hasPath ? target : transform.position; } set { SetDestination(value); } }
        public bool SetDestination(Vector3 target)
        {
            this.target = new Vector3(target.x, transform.position.y, target.z);
            hasPath = true;
            stopped = false;
            return true;
        }
        public void Stop() { stopped = true; }
        public float remainingDistance { get { return hasPath ? Flat().magnitude : 0f; } }
        public Vector3 desiredVelocity
        {
            get
            {
                var d = Flat();
                return !hasPath || stopped || speed <= 0f || d.magnitude < 1e-4f ? Vector3.zero : d.normalized * speed;
            }
        }
        Vector3 Flat() { var p = transform.position; return new Vector3(target.x - p.x, 0f, target.z - p.z); }

        /// <summary>
        /// The agent moves in a straight line at full speed, with no acceleration, turning,
        /// obstacle avoidance or use of stoppingDistance, whereas Unity's agent follows a path over
        /// the NavMesh.
        /// </summary>
        internal void Tick(float dt)
        {
            if (!enabled || !hasPath || stopped || speed <= 0f) return;
            var d = Flat();
            float step = speed * dt, m = d.magnitude;
            var p = transform.position;
            transform.position = m <= step ? new Vector3(target.x, p.y, target.z) : p + d * (step / m);
        }
    }
}
