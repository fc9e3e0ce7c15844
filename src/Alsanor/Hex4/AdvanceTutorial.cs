/*
 * Command that moves the level's in-game tutorial forward by one step, or finishes it, and sends
 * funnel analytics. Execute always records progress first. It then returns with hints re-enabled
 * when the tutorial has no steps, is inactive, the editor loader is active, or this level's
 * tutorial is already in user.tutorials. Otherwise InitNextStep increments the step and shows it:
 * it locks the pause and prop buttons, raises shield or highlight events and tops up the
 * companion. When no step remains, it hides the tutorial, records the level name and saves the
 * user. Either way, InitializeOverlayItems then rebuilds or clears the board's Tutorial layer.
 */
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using calmefen;
using UnityEngine;
using calmefen.Base;
using Entitas;
using Alsanor.Hex4;
using Alsanor.Utils;
using Alsanor.Utils.Math;
using strange.extensions.command.api;
using strange.extensions.context.api;
using UnityEngine.UI;

namespace Alsanor.Hex4
{
    public class AdvanceTutorial : Command
    {
        [Inject]
        public ITutorial tutorial { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IEntityCache repo { get; set; }

        [Inject]
        public ResetItemSignal resetItem { get; set; }

        [Inject]
        public ShowTutorialStepSignal showTutorialStep { get; set; }

        [Inject]
        public HideTutorialSignal hideTutorial { get; set; }

        [Inject]
        public ResetHintHelper resetHint { get; set; }

        [Inject]
        public TrackFunnelSignal trackFunnel { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public ICompanion companion { get; set; }

        [Inject]
        public ShowBoostsBarSignal showBoostBar { get; set; }

        [Inject]
        public ILevelList levelListService { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public PrepareHintSignal prepareHint { get; set; }

        public override void Execute()
        {
            // TrackProgress runs before the early-return checks, so funnel events are still sent
            // when no step is advanced.
            TrackProgress();

            // Completion is keyed by the level name in user.tutorials; InitNextStep adds that name
            // once the last step is passed.
            bool isCompleted = user.tutorials.Contains(levelListService.level.name);
            if (!tutorial.hasSteps
                || !tutorial.isActive
                || EditorLoader.isActive
                || isCompleted)
            {
                // With no step to show, hints are switched back on; InitNextStep turns them off
                // while a step is on screen.
                round.showHint = true;
                return;
            }
            InitNextStep();
        }

        /// <summary>
        /// Only levels with index 36 or lower are tracked. While steps remain, the current move
        /// count is stored so that the moves after the tutorial can be found by difference. Event
        /// ids are the one-based level number times 100 plus 21 or 22; index 4 gives level 5 and
        /// ids 521 and 522. Levels without steps compare the raw move count instead.
        /// </summary>
        void TrackProgress()
        {
            if (levelList.currentLevelIndex > 36)
            {
                return;
            }

            if (tutorial.hasSteps && !tutorial.IsTutorialEnd())
            {
                var currentStep = tutorial.GetCurrentStep();
                // Track the move that completes the tutorial step
                tutorial.currentMoveNum = round.moves;
                // A trackId of zero or less means the step has no funnel event.
                if (currentStep != null && currentStep.trackId > 0)
                {
                    trackFunnel.Dispatch(currentStep.trackId, currentStep.trackName);
                }
            }
            else if (tutorial.hasSteps && tutorial.IsTutorialEnd())
            {
                // Example: if currentMoveNum was last stored as 7, move 8 sends the first-move
                // event and move 9 sends the second.
                if (round.moves - tutorial.currentMoveNum == 1)
                {
                    int levelNum = (levelList.currentLevelIndex + 1);
                    int eventId = levelNum * 100 + 21;
                    var name = "first move after tutorial of level " + levelNum;
                    trackFunnel.Dispatch(eventId, name);
                }
                if (round.moves - tutorial.currentMoveNum == 2)
                {
                    int levelNum = (levelList.currentLevelIndex + 1);
                    int eventId = levelNum * 100 + 22;
                    var name = "second move after tutorial of level " + levelNum;
                    trackFunnel.Dispatch(eventId, name);
                }
            }
            else if (!tutorial.hasSteps && round.moves == 1)
            {
                int levelNum = (levelList.currentLevelIndex + 1);
                int eventId = levelNum * 100 + 21;
                var name = "first move after tutorial of level " + levelNum;
                trackFunnel.Dispatch(eventId, name);
            }
            else if (!tutorial.hasSteps && round.moves == 2)
            {
                int levelNum = (levelList.currentLevelIndex + 1);
                int eventId = levelNum * 100 + 22;
                var name = "second move after tutorial of level " + levelNum;
                trackFunnel.Dispatch(eventId, name);
            }
        }

        /// <summary>
        /// The step is incremented before it is read, and a null result is treated as the end of
        /// the tutorial.
        /// </summary>
        void InitNextStep()
        {
            tutorial.IncrementStep();
            TutorialStep step = tutorial.GetCurrentStep();

            if (step != null)
            {
                Log.Info("TUTORIAL : INITIALIZING NEXT STEP");
                // The pause and prop buttons are disabled while a step is shown; the prop buttons
                // are enabled again in the completion branch below.
                var buttonGamePause = calmefen.UIManager.GetUIComponent<GameSkillView_UGUI>().buttonGamePause;
                buttonGamePause.interactable = false;
                var buttons = calmefen.UIManager.GetUIComponent<GameSkillView_UGUI>().propButtons;
                foreach (var item in buttons)
                {
                    item.interactable = false;
                }

                step.Reset();

                var tutorialViewData = new TutorialViewData
                {
                    text = step.textKey,
                    helpingHand = ToScreenPositions(step.helpingHand),
                    position = step.companionPosition,
                    characterState = step.characterState,
                };

                showTutorialStep.Dispatch(tutorialViewData);
                this.InvokeEvent(new TutorialEventArgs.DoTutorialStepArg());
                // A numeric text key is also treated as an in-game UI tutorial id and sent in a
                // separate event.
                if (!String.IsNullOrEmpty(step.textKey) && calmefen.Base.FileHelper.isNumber(step.textKey))
                {
                    int ID_InGameTutorial = step.textKey.ToInt();
                    this.InvokeEvent(new TutorialEventArgs.CheckGameUITutorialArg { tutorialID = ID_InGameTutorial });
                }

                // Any pending hint is cleared, and hints stay suppressed while the step is
                // visible.
                resetHint.Execute();
                round.showHint = false;
                // These step flags are floats compared with exactly 1, so only the value 1 turns
                // each effect on.
                if (step.shieldInput == 1f)
                {
                    this.InvokeEvent(new TutorialEventArgs.ShieldInputArg());
                }
                if (step.hudHighlight == 1f)
                {
                    this.InvokeEvent(new TutorialEventArgs.ShowHudHighlightArg());
                }
                if (step.skillHighlight == 1f)
                {
                    this.InvokeEvent(new TutorialEventArgs.ShowSkillHighlightArg());
                }

                // companionCharge is a target fraction, and only the shortfall is charged.
                // Example: target 0.25, current 0 and requiredCharge 40 give floor(10) = 10
                // points, which plays the charging-complete animation. A shortfall under one point
                // charges 0 and shows no animation.
                float chargePercentageDone = step.companionCharge - companion.chargeLevel;
                if (chargePercentageDone > 0f)
                {
                    int todoChargeAmount = Mathf.FloorToInt(companion.requiredCharge * chargePercentageDone);
                    companion.state = CompanionState.Charging;
                    companion.Charge(todoChargeAmount);
                    if (todoChargeAmount >= 1f)
                    {
                        this.InvokeEvent(new TutorialEventArgs.ShowSkillCompleteChargingAnimationArg());
                    }
                }

                // A negative companionSwapColor leaves the color as it is; otherwise the number is
                // parsed through its string form into a ColorId.
                if (step.companionSwapColor >= 0)
                {
                    companion.currentColor = Alsanor.Utils.EnumUtils.ParseEnum<ColorId>(step.companionSwapColor.ToString());
                }

                showBoostBar.Dispatch(step.showBoostBar);
            }
            else
            {
                // Past the last step: the tutorial is hidden, and the boost bar and hints are
                // restored.
                hideTutorial.Dispatch();
                showBoostBar.Dispatch(true);
                round.showHint = true;
                string name = levelListService.level.name;
                // isCompleted is true only when the level name is non-empty and not yet in
                // user.tutorials, so the recording and save below run at most once per name.
                bool isCompleted = !string.IsNullOrEmpty(name) && !user.tutorials.Contains(name);
                if (isCompleted)
                {
                    prepareHint.Dispatch();
                    user.tutorials.Add(name);
                    calmefen.UIManager.GetUIComponent<TutorialGameView_UGUI>() .CheckDelaySaveTutorialSteps();
                    calmefen.UIManager.HideUI<TutorialGameView_UGUI>();
                    var buttons = calmefen.UIManager.GetUIComponent<GameSkillView_UGUI>().propButtons;
                    foreach (var item in buttons)
                    {
                        item.interactable = true;
                    }
                    this.InvokeEvent(new TutorialEventArgs.DoTutorialStepArg { });
                    ModelInstance.Instance.saveUser.Dispatch(false);
                }
            }

            // This runs after both branches: a non-null step rebuilds the overlay, and null
            // removes it.
            InitializeOverlayItems(step);
        }

        /// <summary>
        /// Visits every board index. With a step, each cell gets a Tutorial-layer entity or keeps
        /// its existing one; without a step, existing entities are reset and removed.
        /// </summary>
        void InitializeOverlayItems(TutorialStep step)
        {
            for (var i = 0; i < board.count; i++)
            {
                var item = board.GetItemAt(LayerId.Tutorial, i);

                if (step != null)
                {
                    SetTutorialItem(i, step, item);
                } 
                else if (item != null)
                {
                    RemoveTutorialItem(i, item);
                }
            }
        }

        /// <summary>
        /// Creates and places an entity when the cell has none, then has the item factory set it up
        /// with the type the step assigns to that cell. Invisible cells always get "-". The row
        /// looked up in the step adds board.scrollOffset to the grid y.
        /// </summary>
        void SetTutorialItem(int index, TutorialStep step, Entity item)
        {
            if (item == null)
            {
                item = repo.CreateEntity();
                board.SetItemAt(LayerId.Tutorial, item, index);
            }

            var isVisible = !board.IsInvisible(index);
            int x = board.GetGridX(index);
            int y = board.GetGridY(index) + board.scrollOffset;
            string typeId = isVisible ? step.GetItemType(x, y) : "-";

            itemFactory.InitTutorial(item, typeId, index);
        }

        void RemoveTutorialItem(int index, Entity item)
        {
            // The reset signal is sent while the entity is still on the board, and it is removed
            // afterwards.
            resetItem.Dispatch(item);
            board.RemoveItem(LayerId.Tutorial, index);
        }

        /// <summary>
        /// GetScreenY also takes the column, so a cell's screen y depends on both its row and its
        /// column.
        /// </summary>
        IList<Vector2F> ToScreenPositions(IList<Vector2<int>> helpingHand)
        {
            var screenPositions = new List<Vector2F>();
            for (int i = 0, cnt = helpingHand.Count; i < cnt; i++)
            {
                var pos = helpingHand[i];
                var vec = new Vector2F
                {
                    x = board.GetScreenX(pos.x),
                    y = board.GetScreenY(pos.y, pos.x)
                };
                screenPositions.Add(vec);
            }
            return screenPositions;
        }
    }
}
