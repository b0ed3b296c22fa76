// Stand-in for UnityEngine's Application (engine not available): paths from settings, Quit ends the loop, log event.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Player-wide settings and events.</summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        private static string s_DataPath;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var main = logMessageReceived;
            if (main != null) main(condition, stackTrace, type);
        }

        /// <summary>GAME_DATA_PATH, else a folder under the temp dir; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    s_DataPath = Path.GetFullPath(string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "game-data") : env)
                        .Replace('\\', '/').TrimEnd('/');
                }
                Directory.CreateDirectory(s_DataPath);
                return s_DataPath;
            }
            set { s_DataPath = value == null ? null : value.Replace('\\', '/').TrimEnd('/'); }
        }

        public static string dataPath { get { return EngineHost.AssetsPath.Replace('\\', '/'); } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }

        public static void Quit() { Quit(0); }

        /// <summary>Ends the loop at the end of the current frame.</summary>
        public static void Quit(int exitCode)
        {
            EngineLoop.ExitCode = exitCode;
            if (EngineLoop.s_QuitRequested) return;
            EngineLoop.s_QuitRequested = true;
        }
    }
}
