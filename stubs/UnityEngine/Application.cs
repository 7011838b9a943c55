// A plain stand-in of UnityEngine.Application (levels, URLs, platform, log callback) for running the game's scripts on .NET.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback logCallback;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";

        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
        public static void LoadLevel(int index) { Engine.RequestLoad(index, null); }
        public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name), null); }
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            int index = Engine.SceneIndex(levelName);
            var op = new AsyncOperation();
            Engine.RequestLoad(index, op);
            return index < 0 ? null : op;
        }
        /// <summary>
        /// Nothing is opened: the URL is only recorded in Engine.OpenedURLs and logged.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.OpenedURLs.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }
    }
}
