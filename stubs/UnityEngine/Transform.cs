// A plain stand-in of UnityEngine.Transform and RectTransform for running the game's scripts on .NET.
// Left-handed, Y up, Z forward; rotations come from the stand-in's Quaternion.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();

        internal Transform() { }

        public Transform parent
        {
            get { return par; }
            set
            {
                if (ReferenceEquals(value, par)) return;
                for (var t = value; t != null; t = t.par) if (ReferenceEquals(t, this)) { Debug.LogError("Cannot parent a transform under itself"); return; }
                Vector3 wp = position, wsc = lossyScale;
                Quaternion wr = rotation;
                if (par != null) par.kids.Remove(this);
                par = value;
                if (par != null) par.kids.Add(this);
                position = wp;
                rotation = wr;
                ls = par == null ? wsc : Div(wsc, par.lossyScale);
                Engine.Refresh(go);
            }
        }
        public Transform root { get { return par == null ? this : par.root; } }
        public int childCount { get { return kids.Count; } }
        public Transform GetChild(int index) { return kids[index]; }
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                t = t.kids.Find(k => k.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
        public IEnumerator GetEnumerator() { return new List<Transform>(kids).GetEnumerator(); }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 position
        {
            get { return par == null ? lp : par.TransformPoint(lp); }
            set { lp = par == null ? value : par.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return par == null ? lr : par.rotation * lr; }
            set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return par == null ? ls : Mul(par.lossyScale, ls); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
        }
        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            var q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
        }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
        public Vector3 TransformPoint(Vector3 p)
        {
            var v = lp + lr * Mul(ls, p);
            return par == null ? v : par.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = par == null ? p : par.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(lr) * (q - lp), ls);
        }

        internal bool IsUnder(Transform t) { for (var x = this; x != null; x = x.par) if (ReferenceEquals(x, t)) return true; return false; }
        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }
    }

    /// <summary>UI layout: screen space, so the world position is the rect's centre in screen pixels.</summary>
    public class RectTransform : Transform
    {
        /// <summary>
        /// Only a size is kept, whereas Unity's RectTransform also has anchors, a pivot and
        /// anchoredPosition, and sizeDelta there is measured relative to the anchors.
        /// </summary>
        public Vector2 sizeDelta;
        internal RectTransform() { }
    }
}
