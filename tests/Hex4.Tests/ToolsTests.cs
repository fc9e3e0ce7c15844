/*
 * Drives the example's editor and AI scenes through the GameSession and Host harness, clicking
 * views by name and checking the results. Each editor test starts the "Editor" scene over a fresh
 * copy of the repository's resources, sometimes after rewriting the normal level unit. It then
 * checks the injected ILevelList, the rows the level list shows and the unit files written into
 * that copy. The AI test plays one round and reads back the tab-separated track file it writes.
 * Dispose clears two static flags after every test so that the next test does not inherit them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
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
        /// <summary>
        /// xUnit calls this after each test on that test's own instance. The flags are static, so
        /// without this reset a flag set by one test would still be set when the next test starts.
        /// </summary>
        public void Dispose()
        {
            EditorLoader.isActive = false;
            AIManager.isAIRun = false;
        }

        /// <summary>
        /// Reaches the injection binder of the first context, which the scene fills. This lets a
        /// test read the same ILevelList, settings and signals the running views use.
        /// </summary>
        static IInjectionBinder AppBinder()
        {
            return ((CrossContext)Context.firstContext).injectionBinder;
        }

        /// <summary>
        /// A view counts as shown only while a component with that name can be found.
        /// </summary>
        static bool IsShown(string view)
        {
            return Commands.FindComponent(view) != null;
        }

        /// <summary>
        /// The rows the level list shows.
        /// </summary>
        static List<string> Rows()
        {
            // The list is empty when no LevelListView exists yet. StartEditor relies on this,
            // waiting until at least one row appears.
            List<string> rows = new List<string>();
            Component list = Commands.FindComponent("LevelListView");
            if (list != null)
            {
                // Rows come back in the order the Text children are found. Each row reads as the
                // level number, a space and the name, and the selected row has a "> " prefix.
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
            // Starting at 1 skips the list's entry 0. Keying by levelNum makes Add throw if two
            // levels share a number, so a duplicate after a save or a re-read fails the test.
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
                // File.Copy without the overwrite flag throws if the target file already exists,
                // so the target folder must not already hold these files.
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                CopyDirectory(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }

        /// <summary>
        /// Starts the editor scene on a copy of the resources (Application.dataPath +
        /// "/Resources/..." is where the editor writes), its level units changed first if asked,
        /// and waits for the level list. Returns the copy's folder.
        /// </summary>
        static string StartEditor(Action<JsonNode> changeNormalLevels = null)
        {
            GameSession.Setup();
            string assets = Path.Combine(GameSession.DataPath, "Assets");
            CopyDirectory(Path.Combine(Host.RepositoryRoot, "src", "Resources"), Path.Combine(assets, "Resources"));
            // The engine's data and resources paths point at the copy, so the editor's saves land
            // there and not in the repository's src/Resources.
            Engine.dataPath = assets;
            Engine.resourcesPath = Path.Combine(assets, "Resources");
            if (changeNormalLevels != null)
            {
                // Only normal_level_1.json is rewritten. The callback changes the parsed "content"
                // node in place, and the whole document is written back before the scene starts,
                // so the editor loads the changed unit.
                string unit = Path.Combine(assets, "Resources", "Configuration", "normal_level_1.json");
                JsonNode content = JsonNode.Parse(File.ReadAllText(unit));
                changeNormalLevels(content["content"]);
                File.WriteAllText(unit, content.ToJsonString());
            }
            Host.Start("Editor");
            // Waits up to 20 for the first row. This is the point where the level list has been
            // read.
            GameSession.WaitFor(() => Rows().Count > 0, 20f);
            return assets;
        }

        /// <summary>
        /// Selects the level's row, clicks it again to edit it and waits for the editor's input.
        /// </summary>
        static GameMediator_UGUI EditLevel(int index)
        {
            // The first click selects the row. If the list is still shown, a second click on the
            // now selected row opens it for editing.
            GameSession.Click("LevelListView.OnClickItem", index.ToString());
            if (IsShown("LevelListView"))
            {
                GameSession.Click("LevelListView.OnClickItem", index.ToString());
            }
            GameMediator_UGUI game = GameMediator_UGUI.Instance;
            // The editor is ready only when a board view exists, accepts input and the phase is
            // LevelEditor.
            GameSession.WaitFor(() => game.boardView != null && game.boardView.acceptingInput && game.gamePhases.currentType == PhaseType.LevelEditor, 10f);
            return game;
        }

        [Fact]
        public void EditorAddsALevelPaintsACellAndWritesUnitsThatReadBackAsTheSameLevels()
        {
            string assets = StartEditor();
            ILevelList levels = AppBinder().GetInstance<ILevelList>();
            // There is one row for each level except entry 0. For example, list index 7 is row 6,
            // "7 level_7".
            Assert.Equal(levels.levels.Count - 1, Rows().Count);
            Assert.Equal("7 level_7", Rows()[6]);
            Assert.Equal("3001 treasure_level_1", Rows()[7]);
            Assert.False(IsShown("EditorHUDView"));

            GameSession.Click("LevelListView.OnClickItem", "7");
            // "New" inserts after the selected row (index 7) a level numbered 8 with an empty name
            // and a 32-character id. The event row 3001 moves from row 7 down to row 8.
            GameSession.Click("LevelListView.OnClickNew");
            ILevel added = levels.GetLevelData(8);
            Assert.Equal(32, added.id.Length);
            Assert.Equal(new[] { "> 7 level_7", "8 ", "3001 treasure_level_1" }, Rows().GetRange(6, 3));
            GameMediator_UGUI game = EditLevel(8);
            Assert.False(IsShown("LevelListView"));
            Assert.Same(added, game.level);

            // The picker lists the brush categories; the sixth is the super gems'.
            GameSession.Click("EditorHUDView.OnClickSelectBrush");
            // The picker's sixth entry, "brush5", reads "5 bomb". Selecting index 5 closes the
            // picker.
            Assert.Equal("5 bomb", Commands.FindComponent("SelectBrushView").transform.Find("brush5").GetComponent<UnityEngine.UI.Text>().text);
            GameSession.Click("SelectBrushView.OnClickSelect", "5");
            Assert.False(IsShown("SelectBrushView"));
            StringWriter output = new StringWriter();
            // Nothing written to the output means the tap raised no message. The tap on cell 10
            // must place a RoundBomb on the board and write "b" into the level's items layer at
            // (3, 1).
            Commands.Tap(10, output);
            Assert.Equal("", output.ToString());
            Assert.Equal(ItemTypeId.RoundBomb, game.board.GetItemAt(LayerId.Items, 10).GetComponent<ItemType>(CId.ItemType).id);
            Assert.Equal("b", added.GetFromLayer("items", "types", 3, 1));

            Dictionary<int, string> written = null;
            // The listener takes a snapshot of the in-memory list at the moment the save signal
            // fires. This is the state the files should hold.
            AppBinder().GetInstance<WriteLevelsToDiskSignal>().AddListener(() => written = Serialized(levels.levels));
            // The file system stamps a write with a coarse clock, a few milliseconds behind.
            DateTime before = DateTime.UtcNow.AddSeconds(-1);
            GameSession.Click("EditorHUDView.OnClickSave");
            Assert.True(IsShown("LevelListView"));
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));

            // Main, event (treasure levels too) and test levels each go to their own unit.
            string folder = Path.Combine(assets, "Resources", "Configuration");
            List<string> units = new List<string>();
            // Only unit files modified since the cutoff count. Sorting makes the comparison
            // independent of the order the directory listing returns.
            foreach (string file in Directory.GetFiles(folder, "*_level_*.json"))
            {
                if (File.GetLastWriteTimeUtc(file) >= before)
                {
                    units.Add(Path.GetFileNameWithoutExtension(file));
                }
            }
            units.Sort();
            Assert.Equal(new[] { "event_level_1", "normal_level_1", "test_level_1" }, units);

            // A fresh LevelList gets the same settings, colours and game config as the scene. It
            // reads the normal unit with Update and the other two units with UpdateLevelUnit.
            LevelList reread = new LevelList
            {
                settings = AppBinder().GetInstance<ISettings>(),
                colors = AppBinder().GetInstance<IColors>(),
                gameConfig = AppBinder().GetInstance<IGameConfig>()
            };
            reread.Update(JSON.Deserialize(File.ReadAllText(Path.Combine(folder, "normal_level_1.json"))));
            reread.UpdateLevelUnit(JSON.Deserialize(File.ReadAllText(Path.Combine(folder, "event_level_1.json"))));
            reread.UpdateLevelUnit(JSON.Deserialize(File.ReadAllText(Path.Combine(folder, "test_level_1.json"))));
            // The re-read list must serialize to exactly the snapshot, and the new level must keep
            // its painted cell and its id.
            Assert.Equal(written, Serialized(reread.levels));
            Assert.Equal("b", reread.GetLevelData(8).GetFromLayer("items", "types", 3, 1));
            Assert.Equal(added.id, reread.GetLevelData(8).id);
        }

        /// <summary>
        /// The list read back after a save holds what was written, so a second save keeps the
        /// first one's level.
        /// </summary>
        [Fact]
        public void EditorSecondSaveKeepsTheLevelTheFirstSaveAdded()
        {
            string assets = StartEditor();
            ILevelList levels = AppBinder().GetInstance<ILevelList>();
            GameSession.Click("LevelListView.OnClickItem", "7");
            GameSession.Click("LevelListView.OnClickNew");
            // The first save writes level 8. Editing level 2 and saving again must not drop it.
            EditLevel(8);
            GameSession.Click("EditorHUDView.OnClickSave");
            EditLevel(2);
            GameSession.Click("EditorHUDView.OnClickSettings");
            GameSession.Click("LevelSettingsView_UGUI.set_moves", "33");
            GameSession.Click("EditorHUDView.OnClickSave");

            // After the second save, list index 8 (row 7) is still the added level, shown without
            // the selection marker.
            Assert.Equal("8 ", Rows()[7]);
            Assert.Equal(33, levels.GetLevelData(2).maxMoves);
            JsonNode content = JsonNode.Parse(File.ReadAllText(Path.Combine(assets, "Resources", "Configuration", "normal_level_1.json")))["content"];
            Assert.NotNull(content["8"]);
            // The unit's content is keyed by level number as a string.
            Assert.Equal(33, (int)content["2"]["maxMoves"]);
        }

        /// <summary>
        /// An event level's row does not move; deleting one removes that level by its number, and
        /// a save keeps it deleted.
        /// </summary>
        [Fact]
        public void EditorKeepsEventRowsInPlaceAndDeletesTheEventLevelOfTheSelectedRow()
        {
            StartEditor();
            ILevelList levels = AppBinder().GetInstance<ILevelList>();
            int count = levels.levels.Count;
            // List index 8 is the first event level, 3001. "Up" on it must leave every row
            // unchanged.
            GameSession.Click("LevelListView.OnClickItem", "8");
            List<string> rows = Rows();
            GameSession.Click("LevelListView.OnClickUp");
            Assert.Equal(rows, Rows());

            // List index 9 is 3002. After the delete, the list is one shorter, and the selection
            // moves to 3003, which takes row 8.
            GameSession.Click("LevelListView.OnClickItem", "9");
            GameSession.Click("LevelListView.OnClickDelete");
            Assert.Equal(count - 1, levels.levels.Count);
            Assert.False(levels.IsDuplicateLevelID(3002));
            Assert.Equal(new[] { "3001 treasure_level_1", "> 3003 treasure_level_3" }, Rows().GetRange(7, 2));
            // A level is opened only so that a save can be made, and the deleted number must still
            // be absent afterwards.
            EditLevel(1);
            GameSession.Click("EditorHUDView.OnClickSave");
            Assert.False(levels.IsDuplicateLevelID(3002));
            Assert.DoesNotContain("3002 treasure_level_2", Rows());
        }

        /// <summary>
        /// A setting changed in the HUD's panel reaches the level played from the editor; leaving
        /// that level brings back the level list, and its level can be edited again.
        /// </summary>
        [Fact]
        public void EditorPlaysTheEditedLevelWithItsSettingsAndComesBackToTheList()
        {
            StartEditor();
            ILevelList levels = AppBinder().GetInstance<ILevelList>();
            EditLevel(1);
            GameSession.Click("EditorHUDView.OnClickSettings");
            GameSession.Click("LevelSettingsView_UGUI.set_moves", "12");

            // Playing hides the HUD. The level start view is confirmed after a one-unit wait.
            GameSession.Click("EditorHUDView.OnClickPlay");
            Assert.False(IsShown("EditorHUDView"));
            Host.Wait(1f);
            GameSession.Click("MapLevelStartView_UGUI.EnterLevelConfirm");
            GameMediator_UGUI game = GameMediator_UGUI.Instance;
            // The ReceivingInput phase means the level is being played, not edited.
            GameSession.WaitFor(() => game.boardView != null && game.boardView.acceptingInput && game.gamePhases.currentType == PhaseType.ReceivingInput, 20f);
            Assert.Equal(12, levels.GetLevelData(1).maxMoves);
            // The HUD's step counter shows the 12 moves set in the panel.
            Assert.Equal("12", UIManager.GetUIComponent<GameHudView_UGUI>().stepTx.text);

            GameSession.Click("GameSkillView_UGUI.GamePause");
            Host.Wait(1f);
            // Quitting through the pause view must return to the level list with no game HUD, no
            // map and no object tagged "Game" left.
            GameSession.Click("GamePauseView_UGUI.QuiteGame");
            Host.Wait(2f);
            Assert.True(IsShown("LevelListView"));
            Assert.Null(UIManager.GetUIComponent<GameHudView_UGUI>(false));
            Assert.Null(UIManager.GetUIComponent<MapScreenView_UGUI>(false));
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));
            // The level edited again is the same instance the list holds, not a copy.
            Assert.Same(levels.GetLevelData(1), EditLevel(1).level);
        }

        /// <summary>
        /// The settings panel shows a level's settings and writes them back unchanged, its goal of
        /// several colours included; no boss is written as "0".
        /// </summary>
        [Fact]
        public void EditorSettingsPanelKeepsTheSettingsItDoesNotChange()
        {
            StartEditor();
            ILevelList levels = AppBinder().GetInstance<ILevelList>();
            ILevel level = levels.GetLevelData(100016);
            // The expected string is the level's own serialization, except that an empty bossName
            // becomes "0".
            string before = JSON.Serialize(level.Serialize()).Replace("\"bossName\":\"\"", "\"bossName\":\"0\"");
            // EditLevel takes a list index, so the level numbered 100016 is first found by
            // IndexOf.
            EditLevel(levels.levels.IndexOf(level));
            GameSession.Click("EditorHUDView.OnClickSettings");
            // The panel must show this level's 5 moves with combined colours turned on.
            Assert.Equal(5, LevelSettingsView_UGUI.Instance.moves);
            Assert.True(LevelSettingsView_UGUI.Instance.combinedColors);

            // The comparison is made after Play, when the panel's values have been applied to the
            // level.
            GameSession.Click("EditorHUDView.OnClickPlay");
            Assert.Equal(before, JSON.Serialize(level.Serialize()));
        }

        /// <summary>
        /// A level naming a boss and a spawning set game.json lacks is repaired when the editor
        /// starts; a level without a boss keeps none.
        /// </summary>
        [Fact]
        public void EditorRepairsLevelsWithUnknownBossOrSpawningSet()
        {
            StartEditor(content =>
            {
                // Level "2" of the normal unit gets names that game.json does not contain.
                content["2"]["bossName"] = "gone";
                content["2"]["spawningSetName"] = "gone";
            });
            ILevelList levels = AppBinder().GetInstance<ILevelList>();
            // Both unknown names come back as "default". Level 1, which names no boss, keeps an
            // empty bossName.
            Assert.Equal("default", levels.GetLevelData(2).bossName);
            Assert.Equal("default", levels.GetLevelData(2).spawningSetName);
            Assert.Equal("", levels.GetLevelData(1).bossName);
        }

        /// <summary>
        /// An event level renumbered to a free main number past the list is refused and kept.
        /// </summary>
        [Fact]
        public void EditorRefusesToRenumberAnEventLevelPastTheMainLevels()
        {
            StartEditor();
            ILevelList levels = AppBinder().GetInstance<ILevelList>();
            // The level numbered 3001 is opened by its list index.
            EditLevel(levels.levels.IndexOf(levels.GetLevelData(3001)));
            GameSession.Click("EditorHUDView.OnClickSettings");
            // 50 is the number asked for in the settings panel.
            GameSession.Click("LevelSettingsView_UGUI.set_levelNum", "50");
            GameSession.Click("EditorHUDView.OnClickSave");

            // The save shows a popup, 3001 still exists and its row stays selected at row 7.
            Assert.NotNull(UIManager.GetUIComponent<PopupMessageView_UGUI>(false));
            Assert.True(levels.IsDuplicateLevelID(3001));
            Assert.Equal("> 3001 treasure_level_1", Rows()[7]);
        }

        [Fact]
        public void AIPlaysARoundAndWritesItsRowToTheTrackFileInTheDataFolder()
        {
            GameSession.Setup();
            Host.Start("AI");
            // The intro view's start button is used only once it is active, within 10.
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
            // The AI is limited to one repetition of level 2, from startLevel through endLevel.
            AIManager ai = (AIManager)Commands.FindComponent("AIManager");
            ai.startLevel = 2;
            ai.endLevel = 2;
            ai.repeatTimes = 1;

            GameSession.Click("AIManager.StartAI");
            Assert.True(AIManager.isAIRun);
            // isAIRun is set as soon as StartAI is clicked, and the round counts as finished when
            // it clears, within 300.
            GameSession.WaitFor(() => !AIManager.isAIRun, 300f);

            // Exactly one track file is expected in the data folder. It holds a header line and
            // one row.
            string[] files = Directory.GetFiles(GameSession.DataPath, "TestResult_*.xls");
            Assert.Single(files);
            string[] lines = File.ReadAllLines(files[0]);
            Assert.Equal(2, lines.Length);
            string[] row = lines[1].Split('\t');
            // Column 0 is "1" and column 1 is the level number, 2. Column 5 must be positive, and
            // columns 5 and 6 must add up to 25.
            Assert.Equal("1", row[0]);
            Assert.Equal("2", row[1]);
            int moves = int.Parse(row[5]);
            Assert.True(moves > 0);
            Assert.Equal(25, moves + int.Parse(row[6]));
            LevelData saved = ModelInstance.Instance.user.GetLevelData(2);
            // Column 2 holding the given literal must agree with whether the saved user data gives
            // level 2 any star.
            Assert.Equal(row[2] == "是", saved.star > 0);
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));
        }
    }
}
