// The engine's part: runs the frame loop, loads the placeholder scenes, feeds input from a script and prints what a
// player would see (scenes loaded, pages and windows shown, texts changed, Debug.Log lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public class GameHost
    {
        readonly TextWriter m_Out;
        readonly HashSet<Component> m_Shown = new HashSet<Component>();
        Type[] m_Shows;

        public GameHost(TextWriter output)
        {
            m_Out = output;
        }

        /// <summary>
        /// Resets the engine, sets the host hooks and loads the first scene. As the engine does, the program runs in the
        /// folder that holds the Assets it reads (where the game's table editing writes).
        /// </summary>
        public void Start(string scene)
        {
            Directory.SetCurrentDirectory(Path.GetDirectoryName(EngineHost.AssetsPath));
            EngineLoop.Reset();
            Scenes.Install();
            m_Shows = new[] { Placeholders.GameType("WindowBase"), Placeholders.GameType("PageBase") };
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneLoaded += OnSceneLoaded;
            Text.TextChanged -= OnTextChanged;
            Text.TextChanged += OnTextChanged;
            Application.logMessageReceived -= OnLog;
            Application.logMessageReceived += OnLog;
            EngineLoop.FrameEnded -= OnFrameEnded;
            EngineLoop.FrameEnded += OnFrameEnded;
            SceneManager.LoadScene(scene);
            EngineLoop.Step();
        }

        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            m_Out.WriteLine("[scene] " + scene.name);
        }

        /// <summary>Stack traces of errors and exceptions go to standard error (what a player's log file holds).</summary>
        static void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error || Environment.GetEnvironmentVariable("HOST_TRACE") != null)
                Console.Error.WriteLine("  at " + condition + Environment.NewLine + (stackTrace ?? Environment.StackTrace));
        }

        void OnTextChanged(Text text)
        {
            m_Out.WriteLine("[text] " + Placeholders.PathOf(text.transform) + ": " + text.text);
        }

        /// <summary>Prints each page or window that became visible this frame.</summary>
        void OnFrameEnded()
        {
            HashSet<Component> now = new HashSet<Component>(m_Shows.SelectMany(t => UnityEngine.Object.FindObjectsOfType(t)).Cast<Component>());
            foreach (Component c in now)
                if (!m_Shown.Contains(c))
                    m_Out.WriteLine("[show] " + c.name);
            m_Shown.Clear();
            m_Shown.UnionWith(now);
        }

        /// <summary>
        /// Runs a script, one command a line: "wait N" (frames), "key KEY [N]" (held N frames, default 1),
        /// "button NAME [N]", "axis NAME VALUE", "type PATH TEXT" (into the object's InputField),
        /// "click PATH", "quit". Lines starting with # are skipped. Returns when the script ends or the game quits.
        /// </summary>
        public void Run(TextReader script)
        {
            string line;
            while (!EngineLoop.HasQuit && (line = script.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Do(line);
            }
        }

        public void Do(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = parts.Length > 1 ? parts[1] : "";
            int n = parts.Length > 2 && int.TryParse(parts[2], out int v) ? v : 1;
            switch (parts[0])
            {
                case "wait":
                    EngineLoop.RunFrames(int.Parse(arg));
                    break;
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                    InputFeed.Press(key);
                    EngineLoop.RunFrames(n);
                    InputFeed.Release(key);
                    EngineLoop.Step();
                    break;
                case "button":
                    InputFeed.PressButton(arg);
                    EngineLoop.RunFrames(n);
                    InputFeed.ReleaseButton(arg);
                    EngineLoop.Step();
                    break;
                case "axis":
                    InputFeed.SetAxis(arg, float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "type":
                    GameObject field = Placeholders.Find(arg);
                    field.GetComponent<InputField>().text = parts.Length > 2 ? parts[2] : "";
                    EngineLoop.Step();
                    break;
                case "click":
                    Click(Placeholders.Find(arg));
                    EngineLoop.Step();
                    break;
                case "quit":
                    Application.Quit();
                    EngineLoop.Step();
                    break;
                default:
                    m_Out.WriteLine("[host] unknown command: " + line);
                    break;
            }
        }

        /// <summary>A click on an object, as the event system would send it.</summary>
        public static void Click(GameObject go)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            foreach (IPointerClickHandler h in go.GetComponents<Component>().OfType<IPointerClickHandler>().ToArray())
                h.OnPointerClick(data);
        }
    }
}
