// A plain stand-in of Unity's coroutines (yield instructions and the scheduler) for running the game's scripts on .NET.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal object wait;
        internal double resumeAt;
        internal int lastFrame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 to 1 when the load finishes, unlike Unity, which reports
        /// intermediate values while a scene loads asynchronously.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public static partial class Engine
    {
        static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static Coroutine StartCo(MonoBehaviour b, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!b.Alive || !b.go.activeInHierarchy || !b.go.InScene)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!", b);
                return null;
            }
            var c = new Coroutine { owner = b, routine = routine, name = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCo(Predicate<Coroutine> which)
        {
            foreach (var c in coroutines) if (which(c)) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception x) { Report(x, c.owner.GetType().Name + " coroutine " + (c.name ?? c.routine.GetType().Name)); more = false; }
            if (!more) { c.done = true; return; }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.resumeAt = now + w.seconds;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return now >= c.resumeAt - 1e-6;
                case Coroutine k: return k.done;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.lastFrame == Time.frameCount) continue;
                if (!c.owner.Alive || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
