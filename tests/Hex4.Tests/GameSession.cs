using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Alsanor.Hex4;
using calmefen.Base;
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

        /// <summary>
        /// A fresh data folder, or the given one for a second run of the program.
        /// </summary>
        public static void Setup(string dataPath = null)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "hex4-tests", Guid.NewGuid().ToString("N"));
            Context.firstContext = null;
            // The game starts once a process, but the tests start it again and again: handlers an
            // earlier start left on the static event bus (its mediators, bound to services now gone)
            // the static handler table TaskMediator_UGUI fills at each start and the model holder
            // are dropped first.
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            ((IDictionary)typeof(EventManager).GetField("_mapListeners", flags).GetValue(null)).Clear();
            ((IDictionary)typeof(TaskMediator_UGUI).GetField("funcDic", flags).GetValue(null)).Clear();
            typeof(ModelInstance).GetField("_instance", flags).SetValue(null, null);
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
            WaitFor(() =>
            {
                IntroView_UGUI intro = UIManager.GetUIComponent<IntroView_UGUI>();
                return intro != null && intro.buttonStart.activeSelf;
            }, 10f);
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
