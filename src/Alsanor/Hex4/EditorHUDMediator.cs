/*
 * Connects the level editor's HUD view to the ILevelEditor model and to the app's signals. WireUp
 * subscribes the view and per-frame handlers, mutes audio through the audio service and shows the
 * HUD. TearDown removes the same handlers and dispatches false to turn editor input off.
 * RefreshView hides the HUD and arms _activateTime, so that OnFrameUpdate turns editor input on
 * half a second later, once. Brush and category handlers write categoryIndex and brushIndex on the
 * model, which resolves them into currentBrush. Play and Close dispatch the save or refresh
 * signals before removing the game.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class EditorHUDMediator : ManagedMediator<IEditorHUDView>
    {
        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public ActivateEditorInputSignal activateEditorInput { get; set; }   
        
        [Inject]
        public ITickService tickService { get; set; }
        
        [Inject]
        public ILevelEditor levelEditor { get; set; }

        [Inject]
        public RemoveGameSignal removeGame { get; set; }
        
        [Inject]
        public ILevelList levelList { get; set; }
        
        [Inject]
        public WriteLevelsToDiskSignal writeLevelsToDisk { get; set; }

        [Inject]
        public SaveLevelSettingsSignal saveLevelSettingsSignal { get; set; }

        [Inject]
        public UpdateItemObjectiveSettingsSignal updateItemObjectives { get; set; }

        [Inject]
        public IConfigService configService { get; set; }

        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        [Inject]
        public RefreshFromConfigSignal refreshConfig { get; set; }

        /// <summary>
        /// float.MaxValue means "not armed". Time.time never exceeds it, so OnFrameUpdate
        /// dispatches nothing until RefreshView sets a real deadline.
        /// </summary>
        private float _activateTime = float.MaxValue;

        protected override void WireUp()
        {
            view.onSelectBrush += SelectBrush;
            view.onPlay += Play;
            view.onClose += Close;
            view.onAdd += OnAdd;
            view.onSubtract += OnSubtract;
            view.onCycleBrush += CycleBrush;
            view.onCycleCategory += CycleCategory;
            view.onSetBrush += OnSetBrush;
            view.onSetCategory += OnSetCategory;
            tickService.onFrameUpdate += OnFrameUpdate;

            // The key list follows the order of levelEditor.brushCategories, so a key's position
            // in it is that category's index.
            view.categoryKeys = levelEditor.GetCategoryKeys();
            
            //disable game music etc.
            audioService.SetUserPreferences(false,false);

            view.isVisible = true;
        }

        /// <summary>
        /// Every handler added in WireUp is removed here. A handler added there without a matching
        /// removal would stay subscribed to the view or the tick service.
        /// </summary>
        protected override void TearDown()
        {
            view.onSelectBrush -= SelectBrush;
            view.onPlay -= Play;
            view.onClose -= Close;
            view.onAdd -= OnAdd;
            view.onSubtract -= OnSubtract;
            view.onCycleBrush -= CycleBrush;
            view.onCycleCategory -= CycleCategory;
            view.onSetBrush -= OnSetBrush;
            view.onSetCategory -= OnSetCategory;
            tickService.onFrameUpdate -= OnFrameUpdate;
            
            activateEditorInput.Dispatch(false);
        }

        public override void RefreshView()
        {
            // A non-empty editor_spriteId wins. A pipe_part brush has only editor_spriteId
            // "pipe_part_0", so that sprite is shown, while the purple gem sets only spriteId and
            // falls back to it. This line reads currentBrush before the CycleBrush(0) below, so
            // brushIndex must already lie inside the category here.
            var spr = string.IsNullOrEmpty(levelEditor.currentBrush.editor_spriteId) ? levelEditor.currentBrush.spriteId : levelEditor.currentBrush.editor_spriteId; 
            view.SetBrush(spr);
            view.isVisible = false;
            // If Time.time is 12.0, the deadline becomes 12.5, and the first frame after that
            // enables editor input.
            _activateTime = Time.time + 0.5f;
            CycleBrush(0);//make sure we have valid brush
        }

        /// <summary>
        /// Saves settings and objectives but dispatches no WriteLevelsToDiskSignal, unlike Close
        /// with saveChanges. The map screens open only after the game is removed. The level start
        /// view opens only when the current level's type is LevelType1.
        /// </summary>
        private void Play()
        {
            levelEditor.isActive = false;
            saveLevelSettingsSignal.Dispatch();
            updateItemObjectives.Dispatch();
            removeGame.Dispatch();
            managedViewEvent.Dispatch("!RestartCleanup");
            calmefen.UIManager.OpenUI<MapScreenView_UGUI>(null);
            calmefen.UIManager.OpenUI<MapScreenTopView_UGUI>();
            var levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
            if(levelType == LevelType.TypeID.LevelType1) {
                calmefen.UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs() { level = levelList.currentLevelIndex });
            }
        }
        
        private void SelectBrush()
        {
            managedViewEvent.Dispatch("!SelectBrush");
        }

        /// <summary>
        /// Both branches dispatch refreshConfig. Only saveChanges adds the settings, objectives and
        /// disk-write signals before it. Either way, the game is removed before the close event is
        /// sent.
        /// </summary>
        private void Close(bool saveChanges)
        {
            if(saveChanges)
            {
                saveLevelSettingsSignal.Dispatch();
                updateItemObjectives.Dispatch();
                writeLevelsToDisk.Dispatch();
                refreshConfig.Dispatch();
            }
            else
            {
                refreshConfig.Dispatch();
            }
            removeGame.Dispatch();
            managedViewEvent.Dispatch("!CloseEditor");
        }

        private void OnAdd()
        {
            CycleBrush(1);
        }

        private void OnSubtract()
        {
            CycleBrush(-1);
        }
        
        private void OnFrameUpdate(float time)
        {
            //pesky HUD tap consuming thing
            if (Time.time > _activateTime)
            {
                activateEditorInput.Dispatch(true);
                // Resetting to the sentinel makes the dispatch happen once per RefreshView.
                _activateTime = float.MaxValue;
            }
        }
        
        /// <summary>
        /// Wraps by one step. In a 6-entry category lastIndex is 5, so index 5 with dir 1 becomes 0
        /// and index 0 with dir -1 becomes 5. With dir 0, it only maps an out-of-range index back
        /// into range: below 0 goes to 5, above 5 goes to 0.
        /// </summary>
        private void CycleBrush(int dir)
        {
            var brushCategory = levelEditor.brushCategory;
            var lastIndex = brushCategory.types.Length - 1;
            levelEditor.brushIndex += dir;
            if(levelEditor.brushIndex < 0)
            {
                levelEditor.brushIndex = lastIndex;
            }
            else if(levelEditor.brushIndex > lastIndex)
            {
                levelEditor.brushIndex = 0;
            }
            string spr = string.IsNullOrEmpty(levelEditor.currentBrush.editor_spriteId) ? levelEditor.currentBrush.spriteId : levelEditor.currentBrush.editor_spriteId;
            view.SetBrush(spr);
        }
        
        private void OnSetBrush(int value)
        {
            var brushCategory = levelEditor.brushCategory;
            var lastIndex = brushCategory.types.Length - 1;
            // Clamps instead of wrapping: a value of 10 in a 4-entry category gives 3, and -2
            // gives 0. The view's brush sprite is not updated here.
            levelEditor.brushIndex = Mathf.Clamp(value, 0, lastIndex);
        }
        
        private void CycleCategory(int dir)
        {
            var lastIndex = levelEditor.brushCategories.Count - 1;
            // Clamps at both ends, so cycling past the first or last category stays put.
            // brushIndex is then reset to that category's startIndex even when categoryIndex did
            // not change.
            levelEditor.categoryIndex = Mathf.Clamp(levelEditor.categoryIndex + dir, 0, lastIndex);
            levelEditor.brushIndex = levelEditor.brushCategory.startIndex;
        }        
        
        private void OnSetCategory(int index)
        {
            // Picking the category that is already selected advances the brush by one, with
            // wrap-around, instead of resetting it.
            if(index != levelEditor.categoryIndex)
            {
                var lastIndex = levelEditor.brushCategories.Count - 1;
                levelEditor.categoryIndex = Mathf.Clamp(index, 0, lastIndex);
                levelEditor.brushIndex = levelEditor.brushCategory.startIndex;
            }
            else
            {
                CycleBrush(1);
            }
        }
    }
}
