// Test support: the player run as a process on commands, the server stand-in as a process, and a clean engine for tests that run in process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Runs the player (player.dll beside the tests) fed the given commands, in its own data folder.</summary>
    public sealed class PlayerRun
    {
        public string Output;
        public string Errors;
        public int ExitCode;

        public static string NewDataFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static PlayerRun Start(string commands, string dataFolder = null)
        {
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "player.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            info.Environment["PERSISTENT_DATA_PATH"] = dataFolder ?? NewDataFolder();
            using (var p = Process.Start(info))
            {
                var err = p.StandardError.ReadToEndAsync();
                p.StandardInput.Write(commands.Replace("\r", ""));
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(120000), "player did not end");
                return new PlayerRun { Output = output, Errors = err.Result, ExitCode = p.ExitCode };
            }
        }

        /// <summary>The text of the n-th `screen` printout (0-based).</summary>
        public string Screen(int n)
        {
            var screens = Output.Split("--- screen ---\n").Skip(1).Select(s => s.Substring(0, s.IndexOf("---\n", StringComparison.Ordinal))).ToArray();
            Assert.True(n < screens.Length, "only " + screens.Length + " screens printed:\n" + Output + Errors);
            return screens[n];
        }
    }

    /// <summary>The server stand-in (stubs/GameServer) on its fixed ports, run with the given options; waits while another run holds them.</summary>
    public sealed class Server : IDisposable
    {
        Process m_Process;
        readonly List<string> m_Lines = new List<string>();

        public Server(params string[] args)
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                var info = new ProcessStartInfo("dotnet")
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                };
                foreach (string a in args.Prepend(Path.Combine(AppContext.BaseDirectory, "GameServer.dll")))
                {
                    info.ArgumentList.Add(a);
                }
                m_Process = Process.Start(info);
                m_Process.OutputDataReceived += (s, e) => { lock (m_Lines) { if (e.Data != null) { m_Lines.Add(e.Data); } } };
                m_Process.BeginOutputReadLine();
                m_Process.BeginErrorReadLine();
                while (!m_Process.HasExited && !Log.Contains("[server] listening"))
                {
                    Thread.Sleep(50);
                }
                if (!m_Process.HasExited)
                {
                    return;
                }
                Assert.True(clock.Elapsed.TotalSeconds < 120, "the server ports stay busy");
                Thread.Sleep(1000);
            }
        }

        public string Log
        {
            get { lock (m_Lines) { return string.Join("\n", m_Lines); } }
        }

        public void Dispose()
        {
            m_Process.Kill();
            m_Process.WaitForExit();
        }
    }

    /// <summary>In-process tests: each starts on a clean engine and forgets the game's one-per-game objects.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", PlayerRun.NewDataFolder());
            Reset();
            StandInPlayer.Paced = false;
        }

        public void Dispose() => Reset();

        static void Reset()
        {
            EngineLoop.Reset();
            var module = typeof(AppManager).Assembly.ManifestModule;
            // The game's types and the generic instances it uses (its TypeSpec table).
            var types = module.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
            for (int token = 0x1B000001; ; token++)
            {
                try
                {
                    types.Add(module.ResolveType(token));
                }
                catch (ArgumentOutOfRangeException)
                {
                    break;
                }
                catch (ArgumentException)
                {
                    // A spec with a generic parameter (e.g. List<T>) resolves only in its context.
                }
            }
            foreach (var type in types.Where(t => !t.ContainsGenericParameters))
            {
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Singleton<>))
                    {
                        t.GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    }
                }
            }
            GameConfig.OpenSFX = GameConfig.OpenVibrate = GameConfig.OpenHuandan = true;
            GameConfig.OpenLangView = false;
            typeof(UGUIViewManager).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>What the screen shows at the last path ending with path (the latest toast), e.g. `label "得分 0"`; null if nothing.</summary>
        protected static string Shown(string path)
        {
            string line = StandInPlayer.Screen().Split('\n').LastOrDefault(l => l.Contains(path + ": "));
            return line?.Substring(line.IndexOf(path + ": ") + path.Length + 2);
        }

        protected static void WaitFor(Func<bool> done, float seconds)
        {
            for (float t = 0; !done(); t += 0.1f)
            {
                Assert.True(t < seconds, "not within " + seconds + " s:\n" + StandInPlayer.Screen());
                Run("wait 0.1");
            }
        }

        /// <summary>Runs paced frames (servers answer in real time) until done, at most the given seconds.</summary>
        protected static bool Until(Func<bool> done, float seconds = 15)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && !Application.QuitRequested && clock.Elapsed.TotalSeconds < seconds)
            {
                EngineLoop.Run(0.1f, true);
            }
            return done();
        }

        /// <summary>A free UDP port: a room broadcast on it stays apart from other players' rooms on this machine.</summary>
        protected static int FreeUdpPort()
        {
            using (var udp = new System.Net.Sockets.UdpClient(0))
            {
                return ((System.Net.IPEndPoint)udp.Client.LocalEndPoint).Port;
            }
        }

        /// <summary>A broadcast as a discovery's client hears it from another phone (by the stand-in's delivery).</summary>
        protected static void Hear(UnityEngine.Networking.NetworkDiscovery discovery, string from, string data)
        {
            discovery.broadcastsReceived["::ffff:" + from] = new UnityEngine.Networking.NetworkBroadcastResult { serverAddress = "::ffff:" + from, broadcastData = System.Text.Encoding.Unicode.GetBytes(data) };
            EngineLoop.Post(() => discovery.OnReceivedBroadcast("::ffff:" + from, data));
            Run("wait 0.1");
        }

        /// <summary>Holds the phone upright (on a phone with a gyroscope) and connects a gun (the search is internal to ArGunImpl).</summary>
        protected static void ConnectGun(bool gyro = true)
        {
            Run(gyro ? "gyro 90 0 0" : "wait 0", "gun add AR_GUN1");
            typeof(ArGunImpl).GetMethod("StartSearchBLE", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ArGunImpl.Instance, null);
            Run("wait 5");
            Assert.NotNull(ArGunImpl.Instance.ConnectedArGun);
        }

        /// <summary>Makes the boot object as the player does.</summary>
        protected static void Boot() => new GameObject("AppManager").AddComponent<AppManager>();

        /// <summary>Boots and runs frames until the menu shows, as the start's patch request fails or answers in real time.</summary>
        protected static void BootToMenu()
        {
            Boot();
            WaitFor(() => StandInPlayer.Find("UI Root/MainView(Clone)") != null, 10);
        }

        protected static void Run(params string[] commands)
        {
            foreach (var c in commands)
            {
                StandInPlayer.Execute(c);
            }
        }
    }
}
