// A plain stand-in of UnityEngine.Component, Behaviour and MonoBehaviour for running the game's scripts on .NET.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal override bool Alive { get { return !destroyed && go != null && !go.destroyed; } }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tf; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public Renderer renderer { get { return go.renderer; } }
        public AudioSource audio { get { return go.audio; } }
        public GUITexture guiTexture { get { return go.guiTexture; } }

        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour b) Engine.RefreshOne(b);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCo(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCo(methodName, false, null); }
        public Coroutine StartCoroutine(string methodName, object value) { return StartCo(methodName, true, value); }
        Coroutine StartCo(string methodName, bool hasArg, object value)
        {
            var m = Engine.Method(GetType(), methodName, hasArg ? 1 : 0) ?? Engine.Method(GetType(), methodName, hasArg ? 0 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
                return null;
            }
            var e = (IEnumerator)Engine.Invoke(m, this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return e == null ? null : Engine.StartCo(this, e, methodName);
        }
        /// <summary>
        /// Only the by-name overload is present; Unity also has overloads that stop a coroutine by
        /// its IEnumerator or its Coroutine.
        /// </summary>
        public void StopCoroutine(string methodName) { Engine.StopCo(c => ReferenceEquals(c.owner, this) && c.name == methodName); }
        public void StopAllCoroutines() { Engine.StopCo(c => ReferenceEquals(c.owner, this)); }
    }
}
