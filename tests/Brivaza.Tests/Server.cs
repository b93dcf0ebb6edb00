using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brivaza.Tests
{
    /// <summary>
    /// Points the app at a fresh data folder and at the server stand-in, which it starts once for
    /// the whole run on a free port of this machine.
    /// </summary>
    public static class Server
    {
        public static readonly string Url;
        static Process process;

        static Server()
        {
            Url = FreeUrl();
        }

        static string FreeUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return url;
        }

        [ModuleInitializer]
        internal static void PointTheAppHere()
        {
            string data = Path.Combine(Path.GetTempPath(), "brivaza-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            Environment.SetEnvironmentVariable("BRIVAZA_API_URL", Url);
            Environment.SetEnvironmentVariable("CYVODOR_GATEWAY_URL", Url);
            Environment.SetEnvironmentVariable("BRIVAZA_LIVECLASS_URL", Url);
        }

        /// <summary>
        /// Starts the server with its seed data, once; later calls find it running.
        /// </summary>
        public static void Start()
        {
            lock (typeof(Server))
            {
                if (process != null)
                    return;
                process = Launch(Url, "");
            }
        }

        /// <summary>
        /// Starts another server on a free port with the given data file instead of the seed; returns its address.
        /// </summary>
        public static string Start(string dataFile)
        {
            string url = FreeUrl();
            Launch(url, $" --data \"{dataFile}\"");
            return url;
        }

        static Process Launch(string url, string args)
        {
            string dll = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "SchoolServer", "bin",
                new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "SchoolServer.dll");
            var process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {url}{args}") { RedirectStandardOutput = true });
            AppDomain.CurrentDomain.ProcessExit += (s, e) => process.Kill();
            process.OutputDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            using var client = new HttpClient();
            for (int i = 0; i < 300; i++)
            {
                try { client.GetAsync(url + "/mobilesdk/param").Result.EnsureSuccessStatusCode(); return process; }
                catch (Exception) { Thread.Sleep(100); }
            }
            throw new TimeoutException("the server stand-in did not start");
        }
    }
}
