// The start: does the engine's part and no more. It registers the build scenes (built in code,
// since engine scenes are not written), loads scene 0 or the index given, runs the frame loop and
// feeds the commands read from standard input, one a line (see README).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int scene = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    Directory.CreateDirectory(args[++i]);
                    EngineHost.DataFolder = args[i];
                }
                else
                {
                    scene = int.Parse(args[i], CultureInfo.InvariantCulture);
                }
            }
            Scenes.StartAt(scene);
            var commands = new Commands(Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    commands.Execute(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + line + ": " + e.Message);
                }
            }
            return 0;
        }
    }
}
