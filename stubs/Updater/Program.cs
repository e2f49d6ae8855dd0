// Stand-in for Updater.exe, the program that Storm.UI starts with "version" "url" to update itself
// before it exits. It downloads and replaces nothing: it writes the arguments it was given, one a
// line, to updater-args.txt beside itself, and exits.
using System;
using System.IO;

namespace Updater
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "updater-args.txt"), args);
        }
    }
}
