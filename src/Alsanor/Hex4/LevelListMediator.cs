/*
 * Connects the level list view to the level list and editor models: each view event edits the
 * levels or the selection, then ShowList rebuilds the view from scratch. editor.selectedLevelNum
 * is used as a position in levels.levels, while Delete, CloneLevel and MoveBy are given the stored
 * levelNum of the entry at that position. Handlers are subscribed in WireUp and removed in
 * TearDown. A bulk action rewrites item objectives in every level and then asks for the levels to
 * be saved.
 */
using UnityEngine;
using System;

namespace Alsanor.Hex4
{
    public class LevelListMediator : ManagedMediator<ILevelListView>
    {
        [Inject] public ILevelList levels { get; set; }
        [Inject] public ILevelEditor editor { get; set; }
        [Inject] public AddNewLevelSignal addNewLevel { get; set; }
        [Inject] public CloneLevelSignal cloneLevel { get; set; }
        [Inject] public WriteLevelsToDiskSignal writeLevelsToDisk { get; set; }
        [Inject] public EditorModeChangedSignal levelEditorStart { get; set; }


        protected override void WireUp()
        {
            view.onSelected += OnSelected;
            view.onDelete += OnDelete;
            view.onNew += OnNew;
            view.onClone += OnClone;
            view.onUp += OnUp;
            view.onDown += OnDown;
            view.onTriggerLevelAction += OnCustomTrigger;
            view.onGoTo += OnGoto;

        }

        /// <summary>
        /// Must remove exactly the handlers WireUp added, or the view keeps calling into a
        /// torn-down mediator.
        /// </summary>
        protected override void TearDown()
        {
            view.onSelected -= OnSelected;
            view.onDelete -= OnDelete;
            view.onNew -= OnNew;
            view.onClone -= OnClone;
            view.onUp -= OnUp;
            view.onDown -= OnDown;
            view.onTriggerLevelAction -= OnCustomTrigger;
            view.onGoTo -= OnGoto;
        }

        public override void RefreshView()
        {
            ShowList();
        }

        /// <summary>
        /// Applies five fixed objective rewrites to every level in order: Layered under items with
        /// '=', Caged under covers with '#', Tape also under covers with 'J', Creator under fields
        /// with 'C', and BackgroundField under fields with 'X'. Only the last passes
        /// onlyUpdateIfExisting as true. The edited levels are then written to disk once.
        /// </summary>
        void OnCustomTrigger()
        {
            var target = ItemTypeId.Layered;
            var param = "items";
            var symbol = "=";
            var onlyUpdateIfExisting = false;

            var target2 = ItemTypeId.Caged;
            var param2 = "covers";
            var symbol2 = "#";

            var target3 = ItemTypeId.Tape;
            var symbol3 = "J";

            var target4 = ItemTypeId.Creator;
            var param4 = "fields";
            var symbol4 = "C";

            var target5 = ItemTypeId.BackgroundField;
            var param5 = "fields";
            var symbol5 = "X";
            var onlyUpdateIfExisting5 = true;

            var levels = this.levels.levels;

            foreach (ILevel level in levels)
            {
                UpdateItemObjectiveSettings.UpdateExplicitObjective(level, target, param, symbol, onlyUpdateIfExisting);
                UpdateItemObjectiveSettings.UpdateExplicitObjective(level, target2, param2, symbol2, onlyUpdateIfExisting);
                UpdateItemObjectiveSettings.UpdateExplicitObjective(level, target3, param2, symbol3, onlyUpdateIfExisting);
                UpdateItemObjectiveSettings.UpdateExplicitObjective(level, target4, param4, symbol4, onlyUpdateIfExisting);
                UpdateItemObjectiveSettings.UpdateExplicitObjective(level, target5, param5, symbol5, onlyUpdateIfExisting5);
            }
            Log.Info(levels.Count + " Levels got Updated !");
            writeLevelsToDisk.Dispatch(); 
        }

        void ShowList()
        {
            view.CleanUp();

            var levels = this.levels.levels;
            // Clamps the selection to the last position after deletions; an empty list yields -1,
            // which skips the selection below.
            editor.selectedLevelNum = Math.Min(levels.Count - 1, editor.selectedLevelNum);

            // Counting from 1 leaves the entry at position 0 out of the view.
            for (int i = 1, cnt = levels.Count; i < cnt; i++)
            {
                var level = levels[i];
                // Only main levels are renumbered to their list position; event levels keep their
                // stored number.
                if (level.levelNum < LevelType.TREASURE_BASE_LEVEL)
                {
                    //redo the listing since sometimes the level data acutaly does not match the required levelnum
                    level.levelNum = i;
                }
                view.AddItem(level.name, level.levelNum);
            }

            if (editor.selectedLevelNum >= 0)
            {
                view.SetSelectedItem(editor.selectedLevelNum, true);
            }
        }

        void OnSelected(int index)
        {
            // Choosing the row that is already selected starts that level, so the first choice
            // only selects and a second choice of the same row starts it.
            if (index == editor.selectedLevelNum)
            {
                var level = levels.levels[index];
                // currentLevelIndex is given the level's stored number, not its position.
                levels.currentLevelIndex = level.levelNum;

                managedViewEvent.Dispatch("!StartLevel");
            }
            else
            {
                // The previous row is deselected first so only one row stays highlighted.
                if (editor.selectedLevelNum >= 0)
                {
                    view.SetSelectedItem(editor.selectedLevelNum, false);
                }

                editor.selectedLevelNum = index;
                view.SetSelectedItem(editor.selectedLevelNum, true);

            }
        }

        void OnDelete()
        {
            // Deletion is by stored level number; ShowList then clamps the selection if it now
            // points past the end.
            levels.Delete(levels.levels[editor.selectedLevelNum].levelNum);
            ShowList();
        }

        void OnNew()
        {
            // The new level is requested at the position after the selection, e.g. selection 4
            // asks for 5.
            addNewLevel.Dispatch(editor.selectedLevelNum + 1);
            ShowList();
        }


        void OnClone()
        {
            int levelNum = levels.levels[editor.selectedLevelNum].levelNum;
            // The clone is requested at the number after the source, e.g. level 12 is cloned to
            // 13.
            cloneLevel.Dispatch(levelNum, levelNum + 1);
            ShowList();
        }

        void OnUp()
        {
            MoveLevel(-1);
        }

        void OnDown()
        {
            MoveLevel(1);
        }

        private void MoveLevel(int dir)
        {
            // MoveBy returns a main level's new index, so the selection follows the moved level; an
            // event level does not move and keeps the selection.
            int levelNum = levels.levels[editor.selectedLevelNum].levelNum;
            int index = levels.MoveBy(levelNum, dir);
            if (levelNum < LevelType.TREASURE_BASE_LEVEL)
            {
                editor.selectedLevelNum = index;
            }
            ShowList();
        }

        void OnGoto(int level)
        {
            // Numbers of 10 or less are ignored.
            if (level <= 10)
                return;

            int indexGoto = -1;

            // Linear search for the first entry whose stored number equals the request; if none
            // matches, the selection does not change.
            for (int i = 0; i < levels.levels.Count; i++)
            {
                var oLevel = levels.levels[i];
                if (oLevel.levelNum == level)
                {
                    indexGoto = i;
                    break;
                }
            }

            if (indexGoto >= 0 && indexGoto < levels.levels.Count)
            {
                view.SetSelectedItem(indexGoto, true);

                editor.selectedLevelNum = indexGoto;
            }


        }

    }
}
