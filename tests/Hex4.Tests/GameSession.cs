using System;
using System.IO;
using calmefen;
using Hex4Example;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hex4.Tests
{
    /// <summary>
    /// Starts the game the way the example host does, in a fresh data folder.
    /// </summary>
    public static class GameSession
    {
        public static string DataPath { get; private set; }

        public static void Setup()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "hex4-tests", Guid.NewGuid().ToString("N"));
            Context.firstContext = null;
            // The app starts once per process; a test process starts it again, so statics that
            // a start fills are emptied first.
            ((System.Collections.IDictionary)typeof(Alsanor.Hex4.TaskMediator_UGUI).GetField("funcDic", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Clear();
            Engine.logToConsole = false;
            Host.Setup(DataPath);
        }

        /// <summary>
        /// Runs the scenes up to the title screen.
        /// </summary>
        public static void Boot()
        {
            Setup();
            Host.Start();
            WaitFor(() => UIManager.GetUIComponent<IntroView_UGUI>() != null && UIManager.GetUIComponent<IntroView_UGUI>().buttonStart.activeSelf, 10f);
        }

        public static void WaitFor(Func<bool> condition, float seconds)
        {
            for (float t = 0; t < seconds && !condition(); t += Host.FrameTime)
            {
                Engine.Step(Host.FrameTime);
            }
            Assert.True(condition(), "timed out");
        }

        public static void Click(string target, params string[] args)
        {
            string[] words = new string[args.Length + 2];
            words[0] = "click";
            words[1] = target;
            args.CopyTo(words, 2);
            StringWriter output = new StringWriter();
            Commands.Click(target, words, output);
            Assert.Equal("", output.ToString());
            Host.Wait(Host.FrameTime);
        }
    }
}
