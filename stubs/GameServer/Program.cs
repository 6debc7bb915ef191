// Stand-in for the game's servers: its HTTP game API (Shop.aspx, login.aspx; also the licence
// server) and its patch file host, on localhost at what the code's `debug` settings name
// (NetManager.m_strGameURLs, PatchManager.RequestServerAddress). Stops on stdin EOF or SIGTERM.
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    internal sealed class Options
    {
        public const int ApiPort = 50417;
        public const int PatchPort = 58487;
        public int LatestVersion;
        public static readonly string UpdateUrl = "http://localhost:" + PatchPort + PatchService.Root + PatchService.UpdatePackage;
        public string GunIds = "AR_GUN|SuperAR|MINI_GUN|EAGLE";
        public string PatchDir = Path.Combine(AppContext.BaseDirectory, "PatchFiles");
        public bool ReadStdin = true;

        public const string Usage = "usage: GameServer [--latest-version N] [--gun-ids A|B|...] [--patch-dir DIR] [--no-stdin]";

        public static Options Parse(string[] args)
        {
            Options o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                string name = args[i];
                if (name == "--no-stdin")
                {
                    o.ReadStdin = false;
                    continue;
                }
                if (i + 1 >= args.Length)
                {
                    throw new ArgumentException("missing value or unknown option: " + name);
                }
                string value = args[++i];
                switch (name)
                {
                    case "--latest-version": o.LatestVersion = Number(name, value); break;
                    case "--gun-ids": o.GunIds = value; break;
                    case "--patch-dir": o.PatchDir = Path.GetFullPath(value); break;
                    default: throw new ArgumentException("unknown option: " + name);
                }
            }
            return o;
        }

        private static int Number(string name, string value)
        {
            int n;
            if (!int.TryParse(value, out n))
            {
                throw new ArgumentException(name + " takes a number, not " + value);
            }
            return n;
        }
    }

    internal static class Program
    {
        public static int Main(string[] args)
        {
            Options options;
            PatchService patches;
            try
            {
                options = Options.Parse(args);
                patches = new PatchService(options);
            }
            catch (Exception e) when (e is ArgumentException || e is IOException || e is FormatException)
            {
                Console.Error.WriteLine("[server] " + e.Message);
                Console.Error.WriteLine(Options.Usage);
                return 2;
            }
            HttpHost api = new HttpHost(Options.ApiPort, new GameApi(options).Handle);
            HttpHost patch = new HttpHost(Options.PatchPort, patches.Handle);
            try
            {
                api.Start();
                patch.Start();
            }
            catch (HttpListenerException e)
            {
                Console.Error.WriteLine("[server] cannot listen on ports " + Options.ApiPort + ", " + Options.PatchPort + ": " + e.Message);
                api.Stop();
                patch.Stop();
                return 1;
            }

            ManualResetEventSlim stop = new ManualResetEventSlim();
            Action<PosixSignalContext> onSignal = context =>
            {
                context.Cancel = true;
                stop.Set();
            };
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
            {
                if (options.ReadStdin)
                {
                    Thread reader = new Thread(() =>
                    {
                        while (Console.In.ReadLine() != null)
                        {
                        }
                        stop.Set();
                    });
                    reader.IsBackground = true;
                    reader.Start();
                }
                Console.WriteLine("[server] listening api=http://localhost:" + Options.ApiPort + GameApi.Root
                    + " patch=http://localhost:" + Options.PatchPort + PatchService.Root
                    + " latest-version=" + options.LatestVersion + " bundles=" + patches.BundleCount);
                stop.Wait();
            }
            api.Stop();
            patch.Stop();
            Console.WriteLine("[server] stopped");
            return 0;
        }
    }
}
