// A plain stand-in of UnityEngine.Input, Time and Screen for running the game's scripts on .NET.
// The host feeds key presses and touches (Engine.PressKey, Engine.Touch); they are current for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keys and touches the host queues become current at BeginFrame and are dropped at EndFrame,
    /// so each is seen for one frame. KeyCode lists only four keys, and Screen starts at 800 by
    /// 480.
    /// </summary>
    public enum KeyCode { M = 109, R = 114, S = 115, Y = 121 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        internal static readonly List<Touch> pendingTouches = new List<Touch>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Touch[] current = new Touch[0];

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index) { return current[index]; }

        internal static void BeginFrame()
        {
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
            current = pendingTouches.ToArray();
            pendingTouches.Clear();
        }
        internal static void EndFrame() { keys.Clear(); current = new Touch[0]; }
        internal static void Clear() { EndFrame(); pendingKeys.Clear(); pendingTouches.Clear(); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)Engine.now; } }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 800;
        public static int height { get; set; } = 480;
    }
}
