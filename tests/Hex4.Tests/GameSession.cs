using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Alsanor.Hex4;
using Alsanor.Utils;
using calmefen.Base;
using calmefen;
using Entitas;
using Hex4Example;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hex4.Tests
{
    /// <summary>
    /// Starts the game the way the example host does, in a fresh data folder, and drives it as the
    /// player would: to the home map, into a level, moves on the board.
    /// </summary>
    public static class GameSession
    {
        public static string DataPath { get; private set; }

        /// <summary>
        /// The messages Capture has noted in this session.
        /// </summary>
        public static List<string> Logged { get; } = new List<string>();

        /// <summary>
        /// The phases the board passed in the last Run.
        /// </summary>
        public static List<PhaseType> Phases { get; } = new List<PhaseType>();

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
            if (dataPath == null)
            {
                Logged.Clear();
            }
        }

        /// <summary>
        /// Runs the scenes up to the title screen, with the game's random and Unity's seeded as the
        /// example's --seed does.
        /// </summary>
        public static void Boot(int seed = 1)
        {
            SeededRandom.SetSeed(seed);
            UnityEngine.Random.InitState(seed);
            Setup();
            Host.Start();
            WaitForTitle();
        }

        /// <summary>
        /// Boots and goes from the title to the home map; beforeStart runs on the title screen.
        /// </summary>
        public static void BootToHomeMap(Action beforeStart = null)
        {
            Boot();
            ToHomeMap(beforeStart);
        }

        /// <summary>
        /// Runs frames until the title offers its start button, once this boot has loaded the
        /// player and its first sync is through. A player past level 2 or one the server knows
        /// first asks the resource server for updates, which answers in real time: past ten
        /// seconds of frames the wait goes on in real time, up to ten seconds.
        /// </summary>
        public static void WaitForTitle()
        {
            Func<bool> shown = () => UIManager.GetUIComponent<IntroView_UGUI>() != null && UIManager.GetUIComponent<IntroView_UGUI>().buttonStart.activeSelf;
            DateTime end = DateTime.Now.AddSeconds(10);
            for (float t = 0; !shown() && (t < 10f || DateTime.Now < end); t += Host.FrameTime)
            {
                Engine.Step(Host.FrameTime);
                if (t >= 10f)
                {
                    Thread.Sleep(10);
                }
            }
            Assert.True(shown(), "no title");
        }

        /// <summary>
        /// The way from the title to the home map, through the terms and the opening movie where
        /// they show (for a new player); beforeStart runs on the title screen, where the saved
        /// player has been loaded.
        /// </summary>
        public static void ToHomeMap(Action beforeStart = null)
        {
            if (beforeStart != null)
            {
                beforeStart();
            }
            Click("IntroView_UGUI.OnClickStart");
            Host.Wait(1f);
            if (UIManager.GetUIComponent<GameTermsView_UGUI>() != null)
            {
                Click("GameTermsView_UGUI.OnClickOk");
                Host.Wait(2f);
            }
            if (UIManager.GetUIComponent<ShowOpeningMovie_UGUI>() != null)
            {
                Click("ShowOpeningMovie_UGUI.CloseOP");
            }
            WaitFor(() => UIManager.GetUIComponent<MapScreenView_UGUI>(false) != null, 10f);
            Host.Wait(3f);
        }

        /// <summary>
        /// Starts the program again on the same data folder, up to the title; with quit the
        /// running one is told first that the application quits.
        /// </summary>
        public static void Restart(bool quit)
        {
            if (quit)
            {
                Engine.SendMessageToAll("OnApplicationQuit");
                Host.Wait(0.5f);
            }
            Setup(DataPath);
            Host.Start();
            WaitForTitle();
        }

        /// <summary>
        /// From now on notes in Logged the logged messages take accepts (all when it is null).
        /// </summary>
        public static void Capture(Func<LogType, string, bool> take = null)
        {
            Logged.Clear();
            Engine.logListener = (type, message) =>
            {
                if (take == null || take(type, message))
                {
                    Logged.Add(message);
                }
            };
        }

        public static bool Errors(LogType type, string message)
        {
            return type == LogType.Error || type == LogType.Exception || type == LogType.Assert;
        }

        public static bool Exceptions(LogType type, string message)
        {
            return type == LogType.Exception || (type == LogType.Error && message.Contains("Exception"));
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

        public static GameSkillView_UGUI SkillBar
        {
            get { return UIManager.GetUIComponent<GameSkillView_UGUI>(); }
        }

        /// <summary>
        /// Boots with the given seed, goes to the home map and starts the level there.
        /// </summary>
        public static GameMediator_UGUI StartLevel(int level, int seed = 1)
        {
            Boot(seed);
            ToHomeMap();
            return EnterLevel(level);
        }

        /// <summary>
        /// Opens the level's pre-level pop-up as its map node does, picks the given start-item
        /// slots, starts the level and waits until the board takes input. Exceptions from then
        /// on are failures.
        /// </summary>
        public static GameMediator_UGUI EnterLevel(int level, params int[] startSlots)
        {
            ModelInstance.Instance.levelListService.currentLevelIndex = level;
            UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs { level = level });
            Host.Wait(1f);
            foreach (int slot in startSlots)
            {
                Click("MapLevelStartView_UGUI.SlectProp", slot.ToString());
            }
            Capture(Exceptions);
            return EnterLevel();
        }

        /// <summary>
        /// Confirms the open pre-level pop-up and waits until the board takes input.
        /// </summary>
        public static GameMediator_UGUI EnterLevel()
        {
            Click("MapLevelStartView_UGUI.EnterLevelConfirm");
            GameMediator_UGUI game = GameMediator_UGUI.Instance;
            WaitFor(() => game.boardView != null && game.boardView.acceptingInput && game.gamePhases.currentType == PhaseType.ReceivingInput, 20f);
            return game;
        }

        /// <summary>
        /// Drags and runs frames until the board takes input again or the level has ended.
        /// </summary>
        public static void Drag(GameMediator_UGUI game, int a, int b)
        {
            StringWriter output = new StringWriter();
            Commands.Drag(a, b, output);
            Assert.Equal("", output.ToString());
            Run(game, () =>
            {
                PhaseType phase = game.gamePhases.currentType;
                return TakesInput(game) || phase == PhaseType.Losing || phase == PhaseType.Winning;
            });
        }

        public static void Tap(int index)
        {
            StringWriter output = new StringWriter();
            Commands.Tap(index, output);
            Assert.Equal("", output.ToString());
            Host.Wait(Host.FrameTime);
        }

        /// <summary>
        /// Runs frames until what was started has played out and the board takes input again.
        /// </summary>
        public static void WaitForInput(GameMediator_UGUI game)
        {
            Run(game, () => TakesInput(game));
            Assert.Equal(PhaseType.ReceivingInput, game.gamePhases.currentType);
        }

        /// <summary>
        /// The board takes input and no prop or skill waits for its target.
        /// </summary>
        static bool TakesInput(GameMediator_UGUI game)
        {
            return game.gamePhases.currentType == PhaseType.ReceivingInput && game.boardView.acceptingInput && !SkillBar.UseSkillMask.activeSelf;
        }

        /// <summary>
        /// Runs frames until done holds (after a few frames, so a phase change can start), at most
        /// 40 seconds, noting the phases passed. No exception may have been logged.
        /// </summary>
        public static void Run(GameMediator_UGUI game, Func<bool> done)
        {
            Phases.Clear();
            for (int i = 0; i < 1200; i++)
            {
                Engine.Step(Host.FrameTime);
                PhaseType phase = game.gamePhases.currentType;
                if (Phases.Count == 0 || Phases[Phases.Count - 1] != phase)
                {
                    Phases.Add(phase);
                }
                if (i > 3 && done())
                {
                    break;
                }
            }
            Assert.Empty(Logged);
        }

        /// <summary>
        /// Plays the possible move with the biggest combo, as often as given or until the level
        /// ends.
        /// </summary>
        public static void PlayBestMoves(GameMediator_UGUI game, int count)
        {
            for (int i = 0; i < count && game.gamePhases.currentType == PhaseType.ReceivingInput; i++)
            {
                PossibleMove best = null;
                foreach (PossibleMove move in PossibleMoves(game))
                {
                    if (best == null || Size(move) > Size(best))
                    {
                        best = move;
                    }
                }
                Drag(game, best.move.origin, best.move.target);
            }
        }

        static int Size(PossibleMove move)
        {
            int size = 0;
            foreach (Combo combo in move.resultingCombos)
            {
                size += combo.items.Count;
            }
            return size;
        }

        public static List<PossibleMove> PossibleMoves(GameMediator_UGUI game)
        {
            FindPossibleMovesHelper find = new FindPossibleMovesHelper
            {
                board = game.board,
                itemHelper = game.itemHelper,
                findCombosHelper = Prineza.LevelModelInstance.Instance.checkSwapping.findCombos
            };
            List<PossibleMove> moves = new List<PossibleMove>();
            find.Execute(moves, game.board.allIndices, false, true);
            return moves;
        }

        public static Entity ItemAt(GameMediator_UGUI game, int index)
        {
            return game.board.GetItemAt(LayerId.Items, index);
        }

        public static ItemTypeId TypeAt(GameMediator_UGUI game, int index)
        {
            return ItemAt(game, index).GetComponent<ItemType>(CId.ItemType).id;
        }

        public static ColorId ColorAt(GameMediator_UGUI game, int index)
        {
            ItemColor color = ItemAt(game, index).GetComponent<ItemColor>(CId.ItemColor);
            return color == null ? ColorId.None : color.id;
        }

        /// <summary>
        /// What the host's screen command shows.
        /// </summary>
        public static string Screen()
        {
            StringWriter output = new StringWriter();
            Commands.Screen(output);
            return output.ToString();
        }

        /// <summary>
        /// The home map's node of the level.
        /// </summary>
        public static LevelItemEvent LevelNode(int level)
        {
            foreach (LevelItemEvent node in UIManager.GetUIComponent<MapScreenView_UGUI>().GetComponentsInChildren<LevelItemEvent>())
            {
                if (node.name == level.ToString())
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// The settings screen, from the home map's menu.
        /// </summary>
        public static void OpenOptions()
        {
            Click("MapScreenView_UGUI.OnClickMenuBt");
            Host.Wait(0.5f);
            Click("GameMenuView_UGUI.OnClickSettingsBt");
            Host.Wait(0.5f);
        }
    }
}
