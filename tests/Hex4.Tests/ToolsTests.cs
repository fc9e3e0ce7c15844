using System;
using System.Collections.Generic;
using System.IO;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using calmefen;
using Hex4AI;
using Hex4Example;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// The tools' scenes of the example: the level editor (scene "Editor", writing the level units
    /// into a copy of the resources) and the AI auto-player (scene "AI").
    /// </summary>
    public class ToolsTests : IDisposable
    {
        public void Dispose()
        {
            EditorLoader.isActive = false;
            AIManager.isAIRun = false;
        }

        static IInjectionBinder AppBinder()
        {
            return ((CrossContext)Context.firstContext).injectionBinder;
        }

        static bool IsShown(string view)
        {
            return Commands.FindComponent(view) != null;
        }

        /// <summary>
        /// The rows the level list shows.
        /// </summary>
        static List<string> Rows()
        {
            List<string> rows = new List<string>();
            Component list = Commands.FindComponent("LevelListView");
            if (list != null)
            {
                foreach (UnityEngine.UI.Text row in list.GetComponentsInChildren<UnityEngine.UI.Text>())
                {
                    rows.Add(row.text);
                }
            }
            return rows;
        }

        /// <summary>
        /// The levels as WriteLevelsToDisk writes them: all but the list's entry 0, by number.
        /// </summary>
        static Dictionary<int, string> Serialized(IList<ILevel> levels)
        {
            Dictionary<int, string> result = new Dictionary<int, string>();
            for (int i = 1; i < levels.Count; i++)
            {
                result.Add(levels[i].levelNum, JSON.Serialize(levels[i].Serialize()));
            }
            return result;
        }

        static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                CopyDirectory(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }

        [Fact]
        public void EditorAddsALevelPaintsACellAndWritesUnitsThatReadBackAsTheSameLevels()
        {
            GameSession.Setup();
            // Application.dataPath + "/Resources/..." is where the editor writes: a copy here.
            string assets = Path.Combine(GameSession.DataPath, "Assets");
            CopyDirectory(Path.Combine(Host.RepositoryRoot, "src", "Resources"), Path.Combine(assets, "Resources"));
            Engine.dataPath = assets;
            Engine.resourcesPath = Path.Combine(assets, "Resources");
            Host.Start("Editor");
            GameSession.WaitFor(() => Rows().Count > 0, 20f);
            ILevelList levels = AppBinder().GetInstance<ILevelList>();
            Assert.Equal(levels.levels.Count - 1, Rows().Count);
            Assert.Equal("7 level_7", Rows()[6]);
            Assert.Equal("3001 treasure_level_1", Rows()[7]);
            Assert.False(IsShown("EditorHUDView"));

            GameSession.Click("LevelListView.OnClickItem", "7");
            GameSession.Click("LevelListView.OnClickNew");
            ILevel added = levels.GetLevelData(8);
            Assert.Equal(32, added.id.Length);
            Assert.Equal(new[] { "> 7 level_7", "8 ", "3001 treasure_level_1" }, Rows().GetRange(6, 3));
            GameSession.Click("LevelListView.OnClickItem", "8");
            GameSession.Click("LevelListView.OnClickItem", "8");
            GameMediator_UGUI game = GameMediator_UGUI.Instance;
            GameSession.WaitFor(() => game.boardView != null && game.boardView.acceptingInput && game.gamePhases.currentType == PhaseType.LevelEditor, 10f);
            Assert.False(IsShown("LevelListView"));
            Assert.Same(added, game.level);

            GameSession.Click("EditorHUDView.OnClickSelectBrush");
            GameSession.Click("SelectBrushView.OnClickSelect", "5");
            Assert.False(IsShown("SelectBrushView"));
            StringWriter output = new StringWriter();
            Commands.Tap(10, output);
            Assert.Equal("", output.ToString());
            Assert.Equal(ItemTypeId.RoundBomb, game.board.GetItemAt(LayerId.Items, 10).GetComponent<ItemType>(CId.ItemType).id);
            Assert.Equal("b", added.GetFromLayer("items", "types", 3, 1));

            Dictionary<int, string> written = null;
            AppBinder().GetInstance<WriteLevelsToDiskSignal>().AddListener(() => written = Serialized(levels.levels));
            DateTime before = DateTime.UtcNow;
            GameSession.Click("EditorHUDView.OnClickSave");
            Assert.True(IsShown("LevelListView"));
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));

            // Main, event (treasure levels too) and test levels each go to their own unit.
            string folder = Path.Combine(assets, "Resources", "Configuration");
            List<string> units = new List<string>();
            foreach (string file in Directory.GetFiles(folder, "*_level_*.json"))
            {
                if (File.GetLastWriteTimeUtc(file) >= before)
                {
                    units.Add(Path.GetFileNameWithoutExtension(file));
                }
            }
            units.Sort();
            Assert.Equal(new[] { "event_level_1", "normal_level_1", "test_level_1" }, units);

            LevelList reread = new LevelList
            {
                settings = AppBinder().GetInstance<ISettings>(),
                colors = AppBinder().GetInstance<IColors>(),
                gameConfig = AppBinder().GetInstance<IGameConfig>()
            };
            reread.Update(JSON.Deserialize(File.ReadAllText(Path.Combine(folder, "normal_level_1.json"))));
            reread.UpdateLevelUnit(JSON.Deserialize(File.ReadAllText(Path.Combine(folder, "event_level_1.json"))));
            reread.UpdateLevelUnit(JSON.Deserialize(File.ReadAllText(Path.Combine(folder, "test_level_1.json"))));
            Assert.Equal(written, Serialized(reread.levels));
            Assert.Equal("b", reread.GetLevelData(8).GetFromLayer("items", "types", 3, 1));
            Assert.Equal(added.id, reread.GetLevelData(8).id);
        }

        [Fact]
        public void AIPlaysARoundAndWritesItsRowToTheTrackFileInTheDataFolder()
        {
            GameSession.Setup();
            Host.Start("AI");
            GameSession.WaitFor(() =>
            {
                IntroView_UGUI intro = UIManager.GetUIComponent<IntroView_UGUI>();
                return intro != null && intro.buttonStart.activeSelf;
            }, 10f);
            GameSession.Click("IntroView_UGUI.OnClickStart");
            Host.Wait(1f);
            GameSession.Click("GameTermsView_UGUI.OnClickOk");
            Host.Wait(2f);
            GameSession.Click("ShowOpeningMovie_UGUI.CloseOP");
            GameSession.WaitFor(() => UIManager.GetUIComponent<MapScreenView_UGUI>(false) != null, 10f);
            AIManager ai = (AIManager)Commands.FindComponent("AIManager");
            ai.startLevel = 2;
            ai.endLevel = 2;
            ai.repeatTimes = 1;

            GameSession.Click("AIManager.StartAI");
            Assert.True(AIManager.isAIRun);
            GameSession.WaitFor(() => !AIManager.isAIRun, 300f);

            string[] files = Directory.GetFiles(GameSession.DataPath, "TestResult_*.xls");
            Assert.Single(files);
            string[] lines = File.ReadAllLines(files[0]);
            Assert.Equal(2, lines.Length);
            string[] row = lines[1].Split('\t');
            Assert.Equal("1", row[0]);
            Assert.Equal("2", row[1]);
            int moves = int.Parse(row[5]);
            Assert.True(moves > 0);
            Assert.Equal(25, moves + int.Parse(row[6]));
            LevelData saved = ModelInstance.Instance.user.GetLevelData(2);
            Assert.Equal(row[2] == "是", saved.star > 0);
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));
        }
    }
}
