// A plain stand-in of Unity's physics (colliders as world boxes, triggers, raycasts, the character controller)
// for running the game's scripts on .NET.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Centre and half extents in local space.
        internal virtual void Local(out Vector3 centre, out Vector3 half) { centre = Vector3.zero; half = Vector3.zero; }

        // The radius of a round collider (sphere, capsule), which does not grow its box when it turns.
        internal virtual float Radius { get { return 0f; } }

        internal void MinMax(out Vector3 min, out Vector3 max)
        {
            Local(out var c, out var h);
            float r = Radius;
            h = new Vector3(h.x - r, h.y - r, h.z - r);
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                var p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            var s = transform.lossyScale;
            r *= Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            min = new Vector3(min.x - r, min.y - r, min.z - r);
            max = new Vector3(max.x + r, max.y + r, max.z + r);
        }

        public Bounds bounds { get { MinMax(out var a, out var b); return new Bounds((a + b) * 0.5f, b - a); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void Local(out Vector3 c, out Vector3 h) { c = center; h = size * 0.5f; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override void Local(out Vector3 c, out Vector3 h) { c = center; h = new Vector3(radius, radius, radius); }
        internal override float Radius { get { return radius; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override void Local(out Vector3 c, out Vector3 h) { c = center; h = new Vector3(radius, Math.Max(radius, height / 2), radius); }
        internal override float Radius { get { return radius; } }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override void Local(out Vector3 c, out Vector3 h) { c = center; h = new Vector3(radius, Math.Max(radius, height / 2), radius); }
        internal override float Radius { get { return radius; } }

        // Moves the transform; a downward move stops on top of a solid collider below (CollidedBelow).
        public CollisionFlags Move(Vector3 motion)
        {
            // Sideways and upward motion pass through every collider here, whereas Unity's
            // controller stops at walls and ceilings, slides along them, reports Sides and Above,
            // and applies its slope and step limits.
            if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
            transform.position = transform.position + new Vector3(motion.x, 0f, motion.z);
            if (motion.y >= 0f)
            {
                transform.position = transform.position + new Vector3(0f, motion.y, 0f);
                return CollisionFlags.None;
            }
            MinMax(out var mn, out var mx);
            float bottom = mn.y, target = bottom + motion.y, best = float.NegativeInfinity;
            foreach (var c in Engine.Live<Collider>())
            {
                if (!c.enabled || c.isTrigger || c.transform.IsUnder(transform)) continue;
                c.MinMax(out var a, out var b);
                if (b.x < mn.x || a.x > mx.x || b.z < mn.z || a.z > mx.z) continue;
                if (b.y <= bottom + 0.05f && b.y >= target && b.y > best) best = b.y;
            }
            bool ground = !float.IsNegativeInfinity(best);
            transform.position = transform.position + new Vector3(0f, ground ? best - bottom : motion.y, 0f);
            return ground ? CollisionFlags.CollidedBelow : CollisionFlags.None;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        internal static readonly Dictionary<(int, int), (Collider, Collider)> pairs = new Dictionary<(int, int), (Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Cast(ray.origin, ray.direction, float.PositiveInfinity, out hitInfo); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Cast(ray.origin, ray.direction, maxDistance, out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Cast(origin, direction, float.PositiveInfinity, out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Cast(origin, direction, maxDistance, out hitInfo); }

        // The nearest collider whose world box the ray enters; one the origin starts inside is ignored.
        static bool Cast(Vector3 o, Vector3 d, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            if (d.magnitude < 1e-6f) return false;
            d = d.normalized;
            float best = maxDistance;
            // Each enabled collider, triggers included, is tested as its world-aligned box. A
            // sphere, capsule or rotated box is therefore hit on that box's faces, with a face
            // normal, whereas Unity tests the collider's true shape.
            foreach (var c in Engine.Live<Collider>())
            {
                if (!c.enabled) continue;
                c.MinMax(out var mn, out var mx);
                float tmin = 0f, tmax = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float oi = C(o, i), di = C(d, i), lo = C(mn, i), hi = C(mx, i);
                    if (Math.Abs(di) < 1e-9f) { miss = oi < lo || oi > hi; continue; }
                    float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                    if (t1 > t2) { var sw = t1; t1 = t2; t2 = sw; }
                    if (t1 > tmin) { tmin = t1; axis = i; }
                    tmax = Math.Min(tmax, t2);
                    miss = tmin > tmax;
                }
                if (miss || axis < 0 || tmin > best) continue;
                best = tmin;
                float s = C(d, axis) > 0 ? -1f : 1f;
                var n = new Vector3(axis == 0 ? s : 0f, axis == 1 ? s : 0f, axis == 2 ? s : 0f);
                hit = new RaycastHit { point = o + d * tmin, normal = n, distance = tmin, collider = c };
            }
            return hit.collider != null;
        }

        static float C(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        // Each frame: trigger enter/stay/exit for overlapping pairs where at least one collider is a trigger.
        internal static void Simulate()
        {
            var cols = Engine.Live<Collider>().FindAll(c => c.enabled);
            var boxes = new List<(Vector3, Vector3)>();
            foreach (var c in cols) { c.MinMax(out var a, out var b); boxes.Add((a, b)); }
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Here any overlapping pair with a trigger fires, whereas Unity also needs a
                    // Rigidbody or CharacterController on one of the two objects.
                    if (!a.isTrigger && !b.isTrigger || ReferenceEquals(a.go, b.go)) continue;
                    var (amin, amax) = boxes[i];
                    var (bmin, bmax) = boxes[j];
                    if (amax.x < bmin.x || bmax.x < amin.x || amax.y < bmin.y || bmax.y < amin.y || amax.z < bmin.z || bmax.z < amin.z) continue;
                    if (!a.Alive || !b.Alive || !a.go.activeInHierarchy || !b.go.activeInHierarchy) continue;
                    var key = (a.GetInstanceID(), b.GetInstanceID());
                    now[key] = (a, b);
                    string msg = pairs.ContainsKey(key) ? "OnTriggerStay" : "OnTriggerEnter";
                    Engine.Send(a.go, msg, true, b, false);
                    Engine.Send(b.go, msg, true, a, false);
                }
            foreach (var p in pairs)
            {
                var (a, b) = p.Value;
                if (now.ContainsKey(p.Key) || !a.Alive || !b.Alive || !a.enabled || !b.enabled || !a.go.activeInHierarchy || !b.go.activeInHierarchy) continue;
                Engine.Send(a.go, "OnTriggerExit", true, b, false);
                Engine.Send(b.go, "OnTriggerExit", true, a, false);
            }
            pairs.Clear();
            foreach (var p in now) pairs[p.Key] = p.Value;
        }
    }
}
