// Stand-in for UnityEngine.SceneManagement (engine not available): scenes are built by the host's EngineHost.SceneBuilder;
// loads happen at the next frame boundary; a single load unloads the other scenes except DontDestroyOnLoad objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>Record of one loaded scene.</summary>
    internal sealed class SceneData
    {
        private static int s_NextHandle;
        internal readonly int Handle = ++s_NextHandle;
        internal string Name;
        internal int BuildIndex = -1;
        internal bool Loaded;
    }

    /// <summary>A handle to a scene.</summary>
    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        public int handle { get { return m_Data == null ? 0 : m_Data.Handle; } }
        public string name { get { return m_Data == null ? null : m_Data.Name; } }

        /// <summary>
        /// This gathers roots for any handle, including one whose scene was unloaded or never
        /// loaded. Unity throws an ArgumentException when GetRootGameObjects is called on a scene
        /// that is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            SceneData d = m_Data;
            return GameObject.AllLive().Where(g => g.m_Scene == d && g.transform.m_Parent == null).ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Data == rhs.m_Data; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Data != rhs.m_Data; }
        public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
        public override int GetHashCode() { return handle; }
    }

    /// <summary>Loads and unloads scenes; content comes from EngineHost.SceneBuilder.</summary>
    public static class SceneManager
    {
        private sealed class Request
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Op;
            public SceneData Unload;
        }

        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static readonly List<Request> s_Pending = new List<Request>();
        private static SceneData s_Active, s_Building, s_DontDestroy;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Building = null;
            s_DontDestroy = new SceneData { Name = "DontDestroyOnLoad", Loaded = true };
            s_Active = new SceneData { Name = "Untitled", Loaded = true };
            s_Loaded.Add(s_Active);
        }

        /// <summary>The scene that new objects join: the one being built, else the active one.</summary>
        internal static SceneData CreationScene { get { return s_Building ?? s_Active; } }

        internal static SceneData DontDestroyScene { get { return s_DontDestroy; } }

        private static void SetActive(SceneData d)
        {
            if (d == s_Active) return;
            Scene old = new Scene(s_Active);
            s_Active = d;
            var e = activeSceneChanged;
            if (e != null) e(old, new Scene(d));
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (sceneName != null) s_Pending.Add(new Request { Name = sceneName, Mode = mode });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null) return null;
            var op = new AsyncOperation();
            s_Pending.Add(new Request { Name = sceneName, Mode = mode, Op = op });
            return op;
        }

        /// <summary>Runs the queued loads and unloads (EngineLoop calls this at the start of each frame).</summary>
        internal static void ProcessPending()
        {
            while (s_Pending.Count > 0)
            {
                Request r = s_Pending[0];
                if (r.Op != null && !r.Op.allowSceneActivation)
                {
                    r.Op.m_Progress = 0.9f;
                    return;
                }
                s_Pending.RemoveAt(0);
                if (r.Unload != null) Unload(r.Unload);
                else Load(r.Name, r.Mode);
                if (r.Op != null) r.Op.Complete();
            }
        }

        private static void Unload(SceneData d)
        {
            if (!s_Loaded.Remove(d)) return;
            foreach (GameObject go in new Scene(d).GetRootGameObjects()) Engine.DestroyNow(go);
            d.Loaded = false;
            if (s_Active == d && s_Loaded.Count > 0) SetActive(s_Loaded[0]);
            var e = sceneUnloaded;
            if (e != null) e(new Scene(d));
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            var d = new SceneData { Name = name, BuildIndex = EngineHost.BuildScenes.IndexOf(name) };
            var builder = EngineHost.SceneBuilder;
            bool ok;
            Engine.Suspend();
            try
            {
                s_Building = d;
                try { ok = builder != null && builder(name); }
                catch (Exception ex) { Engine.Report(ex); ok = true; }
                finally { s_Building = null; }
                if (!ok)
                {
                    foreach (GameObject go in new Scene(d).GetRootGameObjects()) Engine.DestroyNow(go);
                    Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                    return;
                }
                d.Loaded = true;
                if (mode == LoadSceneMode.Single)
                {
                    foreach (SceneData old in s_Loaded.ToArray()) Unload(old);
                    s_Loaded.Add(d);
                    SetActive(d);
                    Time.LevelLoaded();
                }
                else s_Loaded.Add(d);
            }
            finally { Engine.Resume(); }
            var e = sceneLoaded;
            if (e != null) e(new Scene(d), mode);
        }
    }
}
