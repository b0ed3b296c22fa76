// Stand-in for the engine's player loop (engine not available): the frame driver and the hooks the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Drives frames for the host and tests: scene loads, time, input, Start, fixed steps (FixedUpdate, EngineFixedUpdate,
    /// Physics), Update, coroutines, invokes, EngineUpdate, LateUpdate, end of frame, deferred Destroy, quit.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>Unscaled length of one frame (1/60 s).</summary>
        public static float FrameDelta = 1f / 60f;

        /// <summary>Exceptions thrown by script code and caught (and logged) by the loop.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>When true, script exceptions propagate out of Step instead of only being logged.</summary>
        public static bool RethrowExceptions;

        public static event Action FrameEnded;

        internal static bool s_QuitRequested;

        /// <summary>True once Application.Quit has been processed (OnApplicationQuit sent, PlayerPrefs saved).</summary>
        public static bool HasQuit { get; private set; }

        public static int ExitCode { get; internal set; }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            if (HasQuit) return;
            SceneManager.ProcessPending();
            Time.BeginFrame(FrameDelta);
            Input.BeginFrame();
            RunStarts();
            int steps = 0;
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-7 && steps++ < 20)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                try
                {
                    RunMessage("FixedUpdate");
                    RunEngine(true);
                    Physics.EngineFixedStep();
                    Scheduler.Tick(Scheduler.Phase.Fixed);
                }
                finally { Time.s_InFixed = false; }
            }
            if (steps > 20) Time.s_FixedTime = Time.s_Time;
            RunStarts();
            RunMessage("Update");
            Scheduler.Tick(Scheduler.Phase.Update);
            Scheduler.TickInvokes();
            RunEngine(false);
            RunMessage("LateUpdate");
            Scheduler.Tick(Scheduler.Phase.EndOfFrame);
            Engine.ProcessDestroys();
            Engine.Compact();
            if (s_QuitRequested) Quit();
            var ended = FrameEnded;
            if (ended != null) ended();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !HasQuit; i++) Step();
        }

        /// <summary>Steps until the condition holds (checked before each frame); returns whether it did.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !HasQuit; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>Forgets every object, scene, coroutine, input and cached asset; time starts again at 0.</summary>
        public static void Reset()
        {
            Engine.Clear();
            Scheduler.Clear();
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            PlayerPrefs.Reload();
            SceneManager.Reset();
            Exceptions.Clear();
            s_QuitRequested = false;
            HasQuit = false;
            ExitCode = 0;
        }

        private static void RunStarts()
        {
            foreach (Component c in Engine.LiveComponents())
            {
                if (!(c is MonoBehaviour) || c.m_Started || !c.m_EnabledState || c.m_Destroyed) continue;
                c.m_Started = true;
                Engine.Message(c, "Start");
            }
        }

        /// <summary>The message pass running (or last run): a behaviour enabled during a pass gets that message from the next.</summary>
        internal static int s_Pass;

        private static void RunMessage(string name)
        {
            s_Pass++;
            foreach (Component c in Ordered(Engine.LiveComponents()))
                if (c is MonoBehaviour && c.m_Started && c.m_EnabledState && !c.m_Destroyed && c.m_EnabledPass != s_Pass) Engine.Message(c, name);
        }

        /// <summary>The project's script execution order: lower orders first, creation order within one order.</summary>
        private static IEnumerable<Component> Ordered(Component[] components)
        {
            Func<Type, int> order = EngineHost.ExecutionOrder;
            if (order == null) return components;
            return System.Linq.Enumerable.OrderBy(components, c => order(c.GetType()));
        }

        private static void RunEngine(bool fixedStep)
        {
            foreach (Component c in Engine.LiveComponents())
            {
                if (c.m_Destroyed || !c.m_Awoken || !c.EngineEnabled || !c.m_GameObject.activeInHierarchy) continue;
                try
                {
                    if (fixedStep) c.EngineFixedUpdate();
                    else c.EngineUpdate();
                }
                catch (Exception e) { Engine.Report(e); }
            }
        }

        private static void Quit()
        {
            foreach (Component c in Engine.LiveComponents())
                if (c.m_Awoken && !c.m_Destroyed) Engine.Message(c, "OnApplicationQuit");
            PlayerPrefs.Save();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.transform.m_Parent == null) Engine.DestroyNow(go);
            Engine.Compact();
            HasQuit = true;
        }
    }

    /// <summary>Hooks the host sets: scene content, prefabs, other assets, the assets folder, the system language.</summary>
    public static class EngineHost
    {
        /// <summary>Builds the root objects of the named scene; false = no such scene.</summary>
        public static Func<string, bool> SceneBuilder;

        /// <summary>Scene names by build index.</summary>
        public static List<string> BuildScenes = new List<string>();

        /// <summary>The prefab at a Resources path (made in asset mode), or null.</summary>
        public static Func<string, GameObject> PrefabProvider;

        /// <summary>Any other asset at a Resources path for the asked type (typeof(Object) when untyped), or null.</summary>
        public static Func<string, Type, Object> AssetProvider;

        /// <summary>The project's script execution order: a script type's order (0 = default; lower runs first), or null.</summary>
        public static Func<Type, int> ExecutionOrder;

        /// <summary>What Application.systemLanguage answers.</summary>
        public static SystemLanguage SystemLanguage = SystemLanguage.English;

        private static string s_AssetsPath;

        /// <summary>The game's Assets folder: GAME_ASSETS_PATH, else src/Assets found upwards from the current directory.</summary>
        public static string AssetsPath
        {
            get
            {
                if (s_AssetsPath != null) return s_AssetsPath;
                string env = Environment.GetEnvironmentVariable("GAME_ASSETS_PATH");
                if (!string.IsNullOrEmpty(env)) return s_AssetsPath = Path.GetFullPath(env);
                for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
                {
                    string p = Path.Combine(dir.FullName, "src", "Assets");
                    if (Directory.Exists(p)) return s_AssetsPath = p;
                }
                return s_AssetsPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
            }
            set { s_AssetsPath = value; }
        }

        /// <summary>Runs build in asset mode: objects it creates are prefab assets (no scene, no messages).</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            Engine.s_AssetMode++;
            try { return build(); }
            finally { Engine.s_AssetMode--; }
        }
    }
}
