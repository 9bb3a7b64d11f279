using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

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
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PelviTo.exe"), Path.Combine(Folder, "PelviTo.exe"));
                Updater.UnpackUpdateZip(served.Launcher("update_full.upd"), Folder);
            }
        }

        /// <summary>Starts PelviTo.exe from the folder, as a user would; the settings point at this install.</summary>
        public void Start(string folder, string args = "")
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "PelviTo.exe") + "\" " + args) { UseShellExecute = false, WorkingDirectory = folder };
            start.EnvironmentVariables["HOME"] = Home;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["PELVITO_INSTALL_FOLDER"] = Folder;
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
            for (var watch = Stopwatch.StartNew(); !done(); Thread.Sleep(200))
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException();
            }
        }

        /// <summary>Clicks the Updater's button in the launcher's window, scaled as the window is.</summary>
        public static void Click(string button)
        {
            Point center;
            Size design;
            using (var form = new Updater(new string[0]))
            {
                Control control = form.Controls.Find(button, true)[0];
                center = new Point(control.Width / 2, control.Height / 2);
                for (; control != form; control = control.Parent)
                    center.Offset(control.Location);
                design = form.ClientSize;
            }
            string window = Xdotool("search --sync --onlyvisible --name \"TT Launcher\"").Split('\n')[0];
            Thread.Sleep(1000); // the buttons are shown once the window is
            Match size = Regex.Match(Xdotool("getwindowgeometry " + window), @"(\d+)x(\d+)");
            int x = center.X * int.Parse(size.Groups[1].Value) / design.Width;
            int y = center.Y * int.Parse(size.Groups[2].Value) / design.Height;
            Xdotool("mousemove --window " + window + " " + x + " " + y + " click 1");
            Thread.Sleep(500);
        }

        static string Xdotool(string args)
        {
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
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(pid => pid.All(char.IsDigit)).Where(pid =>
            {
                try { return File.ReadAllText("/proc/" + pid + "/cmdline").Contains(Base); }
                catch { return false; }
            }).Select(int.Parse).ToArray();
        }

        public void Dispose()
        {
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
