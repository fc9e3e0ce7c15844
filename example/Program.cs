using System;
using System.IO;
using UnityEngine;

namespace Hex4Example
{
    /// <summary>
    /// dotnet run --project example [script] [--data DIR] [--scene NAME] [--seed N]
    /// Starts the game at its first scene (or at the tools' scene "Editor" or "AI") and reads the
    /// player's actions, one a line, from the script file or from standard input. A seed makes the
    /// boards of a run repeat.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string script = null;
            string data = Path.Combine(Path.GetTempPath(), "hex4-example");
            string scene = Host.FirstScene;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
                else if (args[i] == "--scene" && i + 1 < args.Length)
                {
                    scene = args[++i];
                }
                else if (args[i] == "--seed" && i + 1 < args.Length)
                {
                    int seed = int.Parse(args[++i]);
                    Alsanor.Utils.SeededRandom.SetSeed(seed);
                    UnityEngine.Random.InitState(seed);
                }
                else
                {
                    script = Path.GetFullPath(args[i]);
                }
            }

            Host.Setup(data);
            Host.Start(scene);
            Host.Wait(Host.FrameTime);

            TextReader input = script != null ? new StreamReader(script) : Console.In;
            string line;
            while (!Engine.quitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (!Commands.Run(line, Console.Out))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
