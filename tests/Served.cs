using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace PelviTo.Tests
{
    // One collection: the tests share the server, the display and Updater's static state, so they run one by one.
    [CollectionDefinition("launcher")]
    public class LauncherCollection : ICollectionFixture<Served> { }

    /// <summary>The update-server stand-in (stubs/update-server/serve) on 127.0.0.1, for the whole run.</summary>
    public sealed class Served : IDisposable
    {
        public static readonly string Top = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
        public readonly string Root = NewFolder();
        readonly Process server;
        readonly List<string> requests = new List<string>();
        int mark;

        public Served()
        {
            server = Process.Start(new ProcessStartInfo("bash", "\"" + Top + "/stubs/update-server/serve\" \"" + Root + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            server.ErrorDataReceived += (s, e) => { lock (requests) requests.Add(e.Data); };
            server.BeginErrorReadLine();
            string port = Regex.Match(server.StandardOutput.ReadLine(), @"port (\d+)").Groups[1].Value;
            // Read by Updater's static fields, so it is set before any test touches Updater.
            Environment.SetEnvironmentVariable("PELVITO_HTTP_BASE", "http://127.0.0.1:" + port);
        }

        static readonly string Run = Path.Combine(Path.GetTempPath(), "pelvito-" + Guid.NewGuid().ToString("N"));

        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Run, Guid.NewGuid().ToString("N"))).FullName;
        }

        public string Launcher(string file)
        {
            return Path.Combine(Root, "launcher", file);
        }

        /// <summary>The served config as the stand-in ships it, with the given elements changed; requests are counted from here.</summary>
        public void Reset(params string[] elementValuePairs)
        {
            XElement config = XElement.Load(Path.Combine(Top, "stubs", "update-server", "launch_config.xml"));
            for (int i = 0; i < elementValuePairs.Length; i += 2)
                config.Element(elementValuePairs[i]).Value = elementValuePairs[i + 1];
            config.Save(Launcher("launch_config.xml"));
            lock (requests) mark = requests.Count;
        }

        public void Set(string element, string value)
        {
            XElement config = XElement.Load(Launcher("launch_config.xml"));
            config.Element(element).Value = value;
            config.Save(Launcher("launch_config.xml"));
        }

        /// <summary>How many times a file under launcher/ was asked for since Reset.</summary>
        public int Asked(string file)
        {
            lock (requests) return requests.Skip(mark).Count(line => line != null && line.Contains("GET /launcher/" + file + " "));
        }

        public void Dispose()
        {
            server.Kill();
            Directory.Delete(Run, true);
        }
    }
}
