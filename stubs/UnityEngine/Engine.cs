// A plain stand-in of Unity's player loop, scenes and assets: the host's side of the engine stand-in
// for running the game's scripts on .NET (see the host API in the project's notes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly List<Action> sceneBuilders = new List<Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static int pendingLevel = -1;
        static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        internal static double now;
        internal static bool inFrame;

        public static readonly List<string> OpenedURLs = new List<string>();
        /// <summary>Every message logged through Debug since the last Reset, as "Type: message".</summary>
        public static readonly List<string> Logged = new List<string>();

        public static void Reset()
        {
            foreach (var g in objects.ToArray())
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            pendingOps.Clear();
            pendingLevel = -1;
            Physics.pairs.Clear();
            sceneNames.Clear();
            sceneBuilders.Clear();
            resources.Clear();
            OpenedURLs.Clear();
            Logged.Clear();
            PlayerPrefs.DeleteAll();
            Input.Clear();
            WWW.inFlight.Clear();
            now = 0;
            Time.frameCount = 0;
            Time.deltaTime = 0f;
            inFrame = false;
            EventSystem.current = null;
            Application.platform = RuntimePlatform.WindowsPlayer;
            Application.loadedLevel = -1;
            Application.loadedLevelName = "";
            Application.logCallback = null;
            Screen.width = 800;
            Screen.height = 480;
        }

        public static void RegisterScene(string name, Action build) { sceneNames.Add(name); sceneBuilders.Add(build); }
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        internal static Object Resource(string path) { return resources.TryGetValue(path, out var o) && o ? o : null; }

        public static GameObject NewPrefab(string name)
        {
            var g = new GameObject(name);
            g.asset = true;
            return g;
        }

        public static void PressKey(KeyCode k) { Input.pendingKeys.Add(k); }
        public static void Touch(float x, float y) { Input.pendingTouches.Add(new Touch { fingerId = 0, position = new Vector2(x, y), phase = TouchPhase.Began }); }

        public static bool Click(string name)
        {
            foreach (var b in Live<Button>())
            {
                if (b.name != name || !b.enabled || !b.interactable || !b.go.activeInHierarchy) continue;
                if (EventSystem.current == null) new GameObject("EventSystem").AddComponent<EventSystem>();
                EventSystem.current.SetSelectedGameObject(b.gameObject);
                try { b.onClick.Invoke(); }
                catch (Exception x) { Report(x, "onClick of " + name); }
                return true;
            }
            return false;
        }

        internal static bool PointerOverUI(int fingerId)
        {
            foreach (var t in Input.current)
            {
                if (t.fingerId != fingerId) continue;
                foreach (var c in Live<Behaviour>())
                {
                    // Only Button and Image count, and each is treated as an axis-aligned box
                    // centred on its position and sized by sizeDelta times lossyScale; Unity's
                    // event system instead raycasts against every raycast-target graphic, such as
                    // Text, and respects pivot and rotation.
                    if (!(c is Button || c is Image) || !c.enabled || !(c.transform is RectTransform rt)) continue;
                    Vector3 p = rt.position, s = rt.lossyScale;
                    if (Math.Abs(t.position.x - p.x) < Math.Abs(rt.sizeDelta.x * s.x) / 2 &&
                        Math.Abs(t.position.y - p.y) < Math.Abs(rt.sizeDelta.y * s.y) / 2) return true;
                }
            }
            return false;
        }

        public static void Run(float seconds, float dt = 1f / 30f)
        {
            int n = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < n; i++) Step(dt);
        }

        public static void Step(float dt)
        {
            WWW.Pace(dt);
            inFrame = true;
            try { Frame(dt); }
            finally { Input.EndFrame(); inFrame = false; }
        }

        static void Frame(float dt)
        {
            Time.deltaTime = dt;
            now += dt;
            Time.frameCount++;
            Input.BeginFrame();
            foreach (var b in Live<MonoBehaviour>())
            {
                if (!b.live || b.started || !b.Alive) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator e) StartCo(b, e, "Start");
            }
            // Only Start, Update and OnGUI are sent: there is no FixedUpdate or LateUpdate, and
            // Physics.Simulate runs after Update and the coroutines, whereas Unity runs
            // FixedUpdate and its physics step before Update.
            foreach (var b in Live<MonoBehaviour>()) if (b.live && b.started && b.Alive) Call(b, "Update");
            RunCoroutines();
            foreach (var a in Live<NavMeshAgent>()) a.Tick(dt);
            foreach (var a in Live<Animator>()) if (a.enabled) a.Tick(dt);
            Physics.Simulate();
            // OnGUI is called once per frame here; Unity calls it once for each GUI event, usually
            // several times a frame.
            foreach (var b in Live<MonoBehaviour>()) if (b.live && b.started && b.Alive) Call(b, "OnGUI");
            for (int guard = 0; guard < 16; guard++)
            {
                var due = pendingDestroys.FindAll(p => p.Value <= now + 1e-6);
                if (due.Count == 0) break;
                pendingDestroys.RemoveAll(p => p.Value <= now + 1e-6);
                foreach (var p in due) DestroyNow(p.Key);
            }
            if (pendingLevel >= 0) { int l = pendingLevel; pendingLevel = -1; Load(l); }
        }

        // Components of live scene objects that are active in the hierarchy (a snapshot).
        internal static List<T> Live<T>() where T : Component
        {
            var r = new List<T>();
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.InScene && g.activeInHierarchy)
                    foreach (var c in g.components) if (c is T t && !c.destroyed) r.Add(t);
            return r;
        }

        // ---- scenes ----
        internal static int SceneIndex(string name) { return sceneNames.IndexOf(name); }
        internal static void RequestLoad(int index, AsyncOperation op)
        {
            if (index < 0 || index >= sceneNames.Count)
            {
                Debug.LogError("Level (" + index + ") couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (op != null) pendingOps.Add(op);
            if (inFrame) pendingLevel = index; else Load(index);
        }
        static void Load(int index)
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.tf.par == null && !g.asset && !g.kept) DestroyNow(g);
            Application.loadedLevel = index;
            Application.loadedLevelName = sceneNames[index];
            sceneBuilders[index]();
            // An asynchronous load finishes in the same step that builds the scene, with no frames
            // of loading in between, unlike Unity's LoadLevelAsync.
            foreach (var op in pendingOps) op.isDone = true;
            pendingOps.Clear();
        }

        internal static void Keep(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.go;
            // As in Unity, only a root object is kept; for a child it does nothing.
            if (g && g.tf.par == null) g.kept = true;
        }

        // ---- life cycle ----
        internal static void RefreshOne(MonoBehaviour b)
        {
            var g = b.go;
            if (!b.Alive) return;
            bool live = g.activeInHierarchy && g.InScene;
            if (live && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                live = b.Alive && g.activeInHierarchy && g.InScene;
            }
            bool want = live && b.enabled;
            if (want && !b.live) { b.live = true; Call(b, "OnEnable"); }
            else if (!want && b.live) { b.live = false; Call(b, "OnDisable"); }
        }

        internal static void Refresh(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b) RefreshOne(b);
            if (!g.activeInHierarchy) StopCo(c => ReferenceEquals(c.owner.go, g));
            foreach (var k in g.tf.kids.ToArray()) Refresh(k.go);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t <= 0f && !inFrame) DestroyNow(obj);
            else pendingDestroys.Add(new KeyValuePair<Object, double>(obj, now + Math.Max(0f, t)));
        }

        static readonly HashSet<Object> dying = new HashSet<Object>(ReferenceEqualityComparer.Instance);

        static void DestroyNow(Object obj)
        {
            if (!obj || !dying.Add(obj)) return;
            try { Teardown(obj); } finally { dying.Remove(obj); }
        }

        static void Teardown(Object obj)
        {
            if (obj is GameObject g)
            {
                var all = new List<GameObject>();
                Subtree(g, all);
                foreach (var x in all) foreach (var c in x.components.ToArray()) if (c is MonoBehaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
                foreach (var x in all) foreach (var c in x.components.ToArray()) if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                foreach (var x in all) { x.destroyed = true; foreach (var c in x.components) c.destroyed = true; }
                if (g.tf.par != null) g.tf.par.kids.Remove(g.tf);
                objects.RemoveAll(x => x.destroyed);
                StopCo(c => c.owner.go.destroyed);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.live) { b.live = false; Call(b, "OnDisable"); }
                    StopCo(k => ReferenceEquals(k.owner, b));
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Subtree(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var k in g.tf.kids) Subtree(k.go, all);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // The most derived instance method of that name and parameter count, public or private, up to MonoBehaviour.
        internal static MethodInfo Method(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var x in t.GetMethods(Declared))
                    if (x.Name == name && x.GetParameters().Length == argc && !x.ContainsGenericParameters) { m = x; break; }
            return methods[(type, name, argc)] = m;
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException x) when (x.InnerException != null) { Report(x.InnerException, m.DeclaringType.Name + "." + m.Name); }
            catch (ArgumentException x) { Report(x, m.DeclaringType.Name + "." + m.Name); }
            return null;
        }

        internal static void Report(Exception x, string where)
        {
            Debug.Write(LogType.Error, x.GetType().Name + ": " + x.Message + " (in " + where + ")", x.StackTrace ?? "");
        }

        static object Call(MonoBehaviour b, string name)
        {
            var m = Method(b.GetType(), name, 0);
            return m == null ? null : Invoke(m, b, null);
        }

        internal static bool Send(GameObject g, string name, bool hasArg, object arg, bool requireReceiver = true)
        {
            if (!g || !g.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || !b.Alive) continue;
                var m = hasArg ? Method(b.GetType(), name, 1) ?? Method(b.GetType(), name, 0) : Method(b.GetType(), name, 0);
                if (m == null) continue;
                any = true;
                Invoke(m, b, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            if (!any && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!", g);
            return any;
        }

        // ---- serialization: Unity's defaults for new components, and Instantiate's copy ----
        static bool EngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object);
        }
        static bool NotSerialized(FieldInfo f) { return f.IsDefined(typeof(NonSerializedAttribute), false); }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }
        static object New(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void Defaults(object o, int depth)
        {
            for (var t = o.GetType(); !EngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly || NotSerialized(f) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    var ft = f.FieldType;
                    var v = f.GetValue(o);
                    if (v == null)
                    {
                        if (ft == typeof(string)) v = "";
                        else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (IsList(ft)) v = Activator.CreateInstance(ft);
                        else if (IsSerializableClass(ft) && depth < 7) v = New(ft);
                        else continue;
                        f.SetValue(o, v);
                    }
                    if (IsSerializableClass(ft) && depth < 7) Defaults(v, depth + 1);
                }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null) throw new ArgumentException("Only GameObjects and Components can be instantiated here.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            root.tf.lp = position ?? src.tf.position;
            root.tf.lr = rotation ?? src.tf.rotation;
            root.tf.ls = src.tf.ls;
            Refresh(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name, s.tf is RectTransform) { tag = s.tag, active = s.active };
            if (s.tf is RectTransform r) ((RectTransform)g.tf).sizeDelta = r.sizeDelta;
            g.tf.lp = s.tf.lp; g.tf.lr = s.tf.lr; g.tf.ls = s.tf.ls;
            if (parent != null) { g.tf.par = parent; parent.kids.Add(g.tf); }
            map[s] = g;
            map[s.tf] = g.tf;
            foreach (var c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var k = (Component)Activator.CreateInstance(c.GetType(), true);
                k.go = g;
                if (c is Behaviour b) ((Behaviour)k).on = b.on;
                g.components.Add(k);
                map[c] = k;
            }
            foreach (var kid in s.tf.kids) CloneTree(kid.go, g.tf, map);
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            // Every field not marked NonSerialized is copied, private and readonly ones included,
            // unlike Unity's Instantiate, which copies only serialized fields and leaves the rest
            // at their initial values; for example, a private List field is cloned here but would
            // start from its initializer in Unity.
            for (var t = src.GetType(); !EngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (!NotSerialized(f) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && TryMap(f.GetValue(src), map, out var v))
                        f.SetValue(dst, v);
        }

        static bool TryMap(object v, Dictionary<object, object> map, out object r)
        {
            r = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
            if (v is Delegate) return false;
            var t = v.GetType();
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (TryMap(a.GetValue(i), map, out var e)) n.SetValue(e, i);
                r = n;
                return true;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) l.Add(TryMap(x, map, out var e) ? e : null);
                r = l;
                return true;
            }
            if (!IsSerializableClass(t)) return false;
            // A serializable object reached twice is copied once, and both fields share that copy
            // through map, whereas Unity's serializer stores such plain classes inline, so each
            // field would get its own copy.
            if (map.TryGetValue(v, out var done)) { r = done; return true; }
            r = New(t);
            map[v] = r;
            CopyFields(v, r, map);
            return true;
        }
    }
}
