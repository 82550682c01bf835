using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Evmenia.DranoNo.Windows;

namespace Tests
{
    // Starts the backend stand-in (stubs/Server) on a free port with a data folder of its own and points the
    // program at it (Utility.HttpServerAddress); disposing stops it and removes the folder.
    public sealed class TestServer : IDisposable
    {
        readonly Process process;
        readonly string dir = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N"));

        // Each web request leaves Mono a 100 s Task.Delay timer, and its timer thread sorts them all under its lock; aborted
        // mid-sort as the test domain unloads, it throws, and the runner hangs in its Environment.Exit. So the unload
        // empties that list first, under the same lock.
        static TestServer()
        {
            AppDomain.CurrentDomain.DomainUnload += delegate
            {
                Type scheduler = typeof(System.Threading.Timer).GetNestedType("Scheduler", BindingFlags.NonPublic);
                object instance = scheduler.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                lock (instance)
                {
                    ((System.Collections.IList)scheduler.GetField("list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(instance)).Clear();
                }
            };
        }

        public TestServer() : this(null)
        {
        }

        // A server given at start the data the program only reads (Server.exe's seed file, e.g. recharge records).
        internal TestServer(string seed)
        {
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/Server/bin/Debug/Server.exe"));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string args = port + " \"" + dir + "\"";
            if (seed != null)
            {
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "seed.json"), seed);
                args += " \"\" \"" + Path.Combine(dir, "seed.json") + "\"";
            }
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false, RedirectStandardOutput = true });
            // Its one line on stdout says it listens.
            process.StandardOutput.ReadLine();
            Utility.HttpServerAddress = "http://127.0.0.1:" + port + "/do.aspx";
        }

        public void Dispose()
        {
            Utility.Ticket = null;
            Utility.HttpServerAddress = null;
            process.Kill();
            process.WaitForExit();
            Directory.Delete(dir, true);
        }
    }
}
