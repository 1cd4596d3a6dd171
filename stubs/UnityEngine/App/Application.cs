// Stand-in for UnityEngine.Application and UnityEngine.Debug (Unity engine, not available here): paths and version set by the host; logs go to stderr only when verbose.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string version { get; set; } = "1.0";
        public static bool isQuitting;
        public static Action quitting;
        public static Action<string> urlOpened = url => Console.WriteLine("[url] " + url);

        private static string _persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".island-camping");
        public static string persistentDataPath
        {
            get
            {
                try { Directory.CreateDirectory(_persistentDataPath); } catch (Exception) { }
                return _persistentDataPath;
            }
            // Unity's persistentDataPath is read-only; here the host may point it at another
            // folder.
            set { _persistentDataPath = value; }
        }

        public static string dataPath { get; set; } = Directory.GetCurrentDirectory() + "/Assets";

        public static void Quit()
        {
            isQuitting = true;
            quitting?.Invoke();
        }

        public static void OpenURL(string url) { urlOpened?.Invoke(url); }
    }

    public static class Debug
    {
        public static bool verbose;
        public static bool enabled { get { return verbose; } set { verbose = value; } }
        public static int warningCount, errorCount;

        private static void Write(string prefix, object message)
        {
            // Messages are dropped unless verbose is set, whereas Unity's Debug.Log always writes
            // to the log.
            if (!verbose) return;
            Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { warningCount++; Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { errorCount++; Write("Error: ", message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { errorCount++; Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        /// <summary>
        /// These draw nothing here; Unity draws the lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }
}
