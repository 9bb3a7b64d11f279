// Stand-in for the client program that the launcher starts (under each of its names):
// it appends its own file name, its arguments and its working folder to started.log
// beside itself, and exits.
using System;
using System.IO;
using System.Reflection;

static class Program
{
    static void Main(string[] args)
    {
        string self = Assembly.GetEntryAssembly().Location;
        File.AppendAllText(Path.Combine(Path.GetDirectoryName(self), "started.log"),
            Path.GetFileName(self) + "\t" + string.Join(" ", args) + "\t" + Environment.CurrentDirectory + Environment.NewLine);
    }
}
