using System;
using System.IO;
using UnityEngine;

namespace Hex4Example
{
    /// <summary>
    /// Plays Unity's part for the game: paths, the asset table, the scenes and the frame loop.
    /// The tests drive the game through the same calls.
    /// </summary>
    public static class Host
    {
        public const string FirstScene = "SplashLoading";
        public const float FrameTime = 1f / 30f;

        public static string RepositoryRoot { get; private set; }

        public static void Setup(string persistentDataPath)
        {
            RepositoryRoot = FindRepositoryRoot();
            Engine.Reset();
            Engine.resourcesPath = Path.Combine(RepositoryRoot, "src", "Resources");
            Engine.dataPath = Path.Combine(RepositoryRoot, "src");
            persistentDataPath = Path.GetFullPath(persistentDataPath);
            Directory.CreateDirectory(persistentDataPath);
            Engine.persistentDataPath = persistentDataPath;
            // Files the game names by a relative path (the AI's track file) go to the data folder,
            // as Unity puts them in the project folder.
            Directory.SetCurrentDirectory(persistentDataPath);
            Engine.sceneLoader = Scenes.Build;
            // The servers the game names are reached on this machine.
            Engine.serverAddress = "http://127.0.0.1:8080";
            Scenes.RegisterPrefabs();
        }

        public static void Start(string scene = FirstScene)
        {
            Engine.LoadScene(scene);
        }

        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !Engine.quitRequested; i++)
            {
                Engine.Step(FrameTime);
            }
        }

        static string FindRepositoryRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (dir != null)
            {
                if (File.Exists(Path.Combine(dir, "Hex4.sln")) && Directory.Exists(Path.Combine(dir, "src")))
                {
                    return dir;
                }
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return Directory.GetCurrentDirectory();
        }
    }
}
