// A plain stand-in of UnityEngine.Animator for running the game's scripts on .NET. There are no clips: it keeps
// parameters and speed, its current state is the last trigger set, and the host's clip events (AddClipEvent) send
// the animation-event receivers after a delay of animator time.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
        public bool IsName(string name) { return Animator.StringToHash(name) == nameHash; }
    }

    public class Animator : Behaviour
    {
        [Serializable]
        class ClipEvent { public string when; public float delay; public string receiver; }
        class Pending { public string receiver; public float left; }

        readonly List<ClipEvent> events = new List<ClipEvent>();
        [NonSerialized] readonly Dictionary<int, object> values = new Dictionary<int, object>();
        [NonSerialized] readonly List<Pending> pending = new List<Pending>();
        [NonSerialized] int state;
        [NonSerialized] float animSpeed = 1f;

        public float speed { get { return animSpeed; } set { animSpeed = value; } }
        public bool applyRootMotion { get; set; }

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            return (int)h;
        }

        /// <summary>Host: when `when` (a parameter name, or "Name=value") is set, send `receiver` after `delay` seconds.</summary>
        public void AddClipEvent(string when, float delay, string receiver) { events.Add(new ClipEvent { when = when, delay = delay, receiver = receiver }); }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { state = id; Fire(id, null, true, true); }
        public void SetBool(string name, bool value) { Set(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Set(id, value); }
        public void SetInteger(string name, int value) { Set(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Set(id, value); }
        public void SetFloat(string name, float value) { Set(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Set(id, value); }
        /// <summary>
        /// dampTime and deltaTime are ignored and the value is set at once, unlike Unity, where the
        /// damped overload moves the parameter toward the value over successive calls.
        /// </summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime) { Set(id, value); }
        public bool GetBool(string name) { return values.TryGetValue(StringToHash(name), out var v) && v is bool b && b; }
        public int GetInteger(string name) { return values.TryGetValue(StringToHash(name), out var v) ? Convert.ToInt32(v) : 0; }
        public float GetFloat(string name) { return values.TryGetValue(StringToHash(name), out var v) ? Convert.ToSingle(v) : 0f; }
        /// <summary>
        /// layerIndex is ignored and nameHash is the hash of the last trigger set, so IsName
        /// matches only a trigger's name; Unity reports the state the controller is actually in on
        /// that layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { nameHash = state }; }

        void Set(int id, object value)
        {
            values.TryGetValue(id, out var old);
            values[id] = value;
            if (!Equals(old, value)) Fire(id, old, value, false);
        }

        void Fire(int id, object old, object value, bool trigger)
        {
            foreach (var e in events)
            {
                int eq = e.when.IndexOf('=');
                if (StringToHash(eq < 0 ? e.when : e.when.Substring(0, eq)) != id) continue;
                if (eq < 0 || !trigger && Is(value, e.when.Substring(eq + 1)) && !Is(old, e.when.Substring(eq + 1)))
                    pending.Add(new Pending { receiver = e.receiver, left = e.delay });
            }
        }

        static bool Is(object v, string s)
        {
            if (v is bool b) return bool.TryParse(s, out var x) && x == b;
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) && f == Convert.ToSingle(v ?? 0f)
                || v == null && bool.TryParse(s, out var y) && !y;
        }

        internal void Tick(float dt)
        {
            float adt = dt * animSpeed;
            foreach (var p in pending.ToArray())
            {
                if (adt <= 0f && p.left > 0f) continue;
                p.left -= adt;
                if (p.left > 0f) continue;
                pending.Remove(p);
                if (Alive && go.activeInHierarchy) go.SendMessage(p.receiver);
            }
        }
    }
}
