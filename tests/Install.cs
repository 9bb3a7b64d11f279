/*
 * Gives each launcher test a throwaway install folder and home under one Base folder, starts the
 * built PelviTo.exe there under mono, and reads what the started programs log. Static helpers poll
 * for conditions and find and click the launcher's X windows through xdotool. Running and Dispose
 * find this install's processes by scanning /proc for command lines that contain Base. Dispose
 * waits, kills and then deletes Base.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace PelviTo.Tests
{
    /// <summary>An install folder and a home of its own, where the built PelviTo.exe runs as its own process.</summary>
    public sealed class Install : IDisposable
    {
        public readonly string Base = Served.NewFolder();
        public readonly string Folder, Home, Plugin;

        public Install(Served served, bool populated)
        {
            Folder = Directory.CreateDirectory(Path.Combine(Base, "install")).FullName;
            Home = Directory.CreateDirectory(Path.Combine(Base, "home")).FullName;
            Plugin = Path.Combine(Folder, "Plugins", "[7cf9e6a1-3ece-4c3f-b526-628f62f19055]", "Files");
            if (populated)
            {
                // A populated install holds the built launcher plus the full update, as if already
                // installed.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PelviTo.exe"), Path.Combine(Folder, "PelviTo.exe"));
                Updater.UnpackUpdateZip(served.Launcher("update_full.upd"), Folder);
            }
        }

        /// <summary>Starts PelviTo.exe from the folder, as a user would; the settings point at this install.</summary>
        public void Start(string folder, string args = "", string httpBase = null)
        {
            // The exe path is quoted so that folder names with spaces still form one argument.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "PelviTo.exe") + "\" " + args) { UseShellExecute = false, WorkingDirectory = folder };
            // HOME redirects the desktop shortcut and Mono's registry into Home, where tests read
            // them.
            start.EnvironmentVariables["HOME"] = Home;
            // Mono maps paths case-insensitively and accepts backslashes, so the launcher's
            // Windows-style paths resolve.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["PELVITO_INSTALL_FOLDER"] = Folder;
            if (httpBase != null)
                start.EnvironmentVariables["PELVITO_HTTP_BASE"] = httpBase;
            // The handle is released at once; tests follow the process through /proc and its log
            // instead of waiting on it.
            Process.Start(start).Dispose();
        }

        /// <summary>The lines that the client stand-in wrote beside itself in that folder.</summary>
        public string[] Started(string folder)
        {
            string log = Path.Combine(folder, "started.log");
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        public static void WaitFor(Func<bool> done, int seconds = 60)
        {
            // Polls every 200 ms and throws TimeoutException once more than the given seconds pass
            // without done() holding.
            for (var watch = Stopwatch.StartNew(); !done(); Thread.Sleep(200))
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException();
            }
        }

        /// <summary>The launcher's visible control with that text, once it shows (Mono names each control's X window after its text).</summary>
        public static string Shown(string text)
        {
            string window = null;
            // Each visible window id is named by a second call; xdotool ends its output with a
            // newline, hence text plus "\n".
            WaitFor(() => (window = Xdotool("search --onlyvisible --name .").Split('\n')
                .FirstOrDefault(id => id != "" && Xdotool("getwindowname " + id) == text + "\n")) != null, 30);
            return window;
        }

        public static void Click(string text)
        {
            string window = Shown(text);
            Thread.Sleep(500);
            // Moving to 0 0 first makes the move onto the window a real pointer event before
            // clicking 10 px inside it.
            Xdotool("mousemove 0 0 mousemove --window " + window + " 10 10 click 1");
            Thread.Sleep(500);
        }

        static string Xdotool(string args)
        {
            // timeout caps each xdotool call at 30 s so a stuck display cannot hang the tests.
            using (var xdotool = Process.Start(new ProcessStartInfo("timeout", "30 xdotool " + args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                return output;
            }
        }

        /// <summary>Whether a launcher or a program it started still runs from this install.</summary>
        public bool Running()
        {
            return Ours().Any();
        }

        int[] Ours()
        {
            // Only numeric /proc entries are processes; one that exits mid-scan makes the read
            // throw and is skipped.
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(pid => pid.All(char.IsDigit)).Where(pid =>
            {
                try { return File.ReadAllText("/proc/" + pid + "/cmdline").Contains(Base); }
                catch { return false; }
            }).Select(int.Parse).ToArray();
        }

        public void Dispose()
        {
            // Gives processes up to 30 s to end on their own before killing the rest, so Base can
            // be deleted.
            try { WaitFor(() => !Running(), 30); }
            catch (TimeoutException) { }
            foreach (int pid in Ours())
            {
                try { Process.GetProcessById(pid).Kill(); }
                catch { }
            }
            Directory.Delete(Base, true);
        }
    }
}
