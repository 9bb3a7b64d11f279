// Stand-in for the Windows Script Host shell (a COM class that Mono cannot load).
// Only what Updater.OnLaunch calls: the desktop folder (made when missing, as Windows
// has one), and a shortcut that Save() writes at FullName as plain text (target path,
// working directory, description).
using System;
using System.IO;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        public WshSpecialFolders SpecialFolders { get; } = new WshSpecialFolders();

        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    public class WshSpecialFolders
    {
        public object Item(ref object index)
        {
            return (string)index == "Desktop" ? Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)).FullName : null;
        }
    }

    class WshShortcut : IWshShortcut
    {
        public WshShortcut(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
        public string Description { get; set; }
        public string Hotkey { get; set; }
        public string TargetPath { get; set; }
        public string WorkingDirectory { get; set; }

        public void Save()
        {
            File.WriteAllLines(FullName, new[] { TargetPath, WorkingDirectory, Description });
        }
    }
}
