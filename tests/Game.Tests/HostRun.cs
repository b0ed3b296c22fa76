using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Host;
using Stubs.Server;
using UnityEngine;

namespace Game.Tests
{
    static class TestData
    {
        /// <summary>Each test run saves under a folder of its own.</summary>
        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        }
    }

    /// <summary>
    /// The program run as the host runs it: a scene loaded through the frame loop, script lines fed, the output kept.
    /// With a server, the game's addresses point at an in-process server stand-in on a free port.
    /// </summary>
    public sealed class HostRun : IDisposable
    {
        readonly StringWriter m_Out = new StringWriter();
        public readonly GameHost Host;
        public readonly StubServer Server;

        public HostRun(string scene, bool server = true)
        {
            if (server)
            {
                Server = new StubServer();
                Server.Start(0);
            }
            foreach (string name in new[] { "WebServerUrl", "OperationalInfoUrl", "ServiceUrl" })
                LBase.ListAll<EConfig>().First(c => c.Name == name).Value = server ? Server.BaseUrl : "http://127.0.0.1:9/";
            Host = new GameHost(m_Out);
            Host.Start(scene);
            // Damage rolls, criticals and drops draw from the engine's Random: the same draws each run.
            UnityEngine.Random.InitState(1);
        }

        public string Output
        {
            get { return m_Out.ToString(); }
        }

        /// <summary>Runs script lines (see GameHost.Run).</summary>
        public HostRun Do(params string[] lines)
        {
            foreach (string line in lines)
                Host.Do(line);
            return this;
        }

        /// <summary>Types a line into the debug console (hold P, press F1) and runs it with Return.</summary>
        public HostRun Console(string line)
        {
            InputFeed.Press(KeyCode.P);
            Do("key F1");
            InputFeed.Release(KeyCode.P);
            return Do("type CommandInput " + line, "key Return");
        }

        /// <summary>Runs frames until the output holds text (true) or maxFrames pass (false).</summary>
        public bool RunUntilShown(string text, int maxFrames = 600)
        {
            return EngineLoop.RunUntil(() => Output.Contains(text), maxFrames);
        }

        /// <summary>Runs frames (each up to 1/60 s of real time) until the server printed a line holding text.</summary>
        public bool RunUntilServerSaw(string text, int maxFrames = 300)
        {
            return EngineLoop.RunUntil(() =>
            {
                System.Threading.Thread.Sleep(5);
                return Server.Lines.Any(l => l.Contains(text));
            }, maxFrames);
        }

        public void Dispose()
        {
            if (Server != null)
                Server.Dispose();
            EngineLoop.Reset();
        }
    }
}
