/*
 * Command that runs one step of a named tutorial outside level play. A non-empty tutorialName is
 * added to the user's seen tutorials immediately. The tutorial is then looked up and ITutorial is
 * rebound to it, so later injections get that instance; an empty name reuses the tutorial already
 * bound. Each call shows the next step with its highlight, hand and timing data and sends its
 * funnel event. Once the steps run out, it re-enables world-map dragging and hides the tutorial.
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
    public class CommonTutorial : Command
    {
        private ITutorial currTutorial;

        [Inject]
        public string tutorialName { get; set; }

        [Inject]
        public ITutorial tutorial { get; set; }

        [Inject]
        public ITutorialList tutorials { get; set; }

        [Inject]
        public ShowCommonTutorialStepSignal showTutorialStep { get; set; }

        [Inject]
        public HideCommonTutorialSignal hideTutorial { get; set; }

        [Inject]
        public TrackFunnelSignal trackFunnel { get; set; }

        [Inject]
        public ForceWorldMapDragSignal forceWorldMapDragSignal { get; set; }

        [Inject]
        public IUser user { get; set; }

        public override void Execute()
        {
            bool needBindTut = false;
            // Because the name is recorded before any step is shown, a named tutorial starts at
            // most once per user.
            if (tutorialName != String.Empty)
            {
                if (user.tutorials.Contains(tutorialName))
                {
                    return;
                }
                user.tutorials.Add(tutorialName);
                currTutorial = tutorials.GetTutorial(tutorialName);
                //special tutorials
                if (currTutorial == tutorial)
                {
                    // When the lookup returns the instance that is already bound, nothing else
                    // runs for this call.
                    return;
                }
                // Rebinding makes the looked-up tutorial the ITutorial that later commands are
                // injected with.
                injectionBinder.Unbind<ITutorial>();
                injectionBinder.Bind<ITutorial>().To(currTutorial);
                needBindTut = true;
            }
            else
            {
                currTutorial = tutorial;
            }

            if (!currTutorial.hasSteps || !currTutorial.isActive)
            {
                return;
            }

            TrackProgress();
            // World-map dragging is disabled only on the call that bound a tutorial; InitNextStep
            // re-enables it once the steps run out.
            if (needBindTut)
            {
                forceWorldMapDragSignal.Dispatch(false, "CommonTutorial");
            }
            InitNextStep();
        }

        void TrackProgress()
        {
        }

        void InitNextStep()
        {
            currTutorial.IncrementStep();
            TutorialStep step = currTutorial.GetCurrentStep();
            if (step != null)
            {
                Log.Info("TUTORIAL : INITIALIZING NEXT STEP");
                step.Reset();

                var tutorialViewData = new TutorialViewData
                {
                    text = step.textKey,
                    helpingHand = ToScreenPositions(step.helpingHand),
                    position = step.companionPosition,
                    characterState = step.characterState,
                    highlightButton = step.highlightButton,
                    highlightPanel = step.highlightPanel,
                    specialMethod = step.specialMethod,
                    handIndex = step.handIndex,
                    delay = step.delay,
                    transparent = step.transparent,
                };
                showTutorialStep.Dispatch(tutorialViewData);
                // Unlike the level tutorial, every step sends its funnel event, even when trackId
                // is 0 or less.
                trackFunnel.Dispatch(step.trackId, step.trackName);

            }
            else
            {
                forceWorldMapDragSignal.Dispatch(true, "CommonTutorial");
                hideTutorial.Dispatch();
            }
        }

        /// <summary>
        /// Coordinates are used as they are, except values above 1000, which become 1000 minus the
        /// value; 1200 becomes -200.
        /// </summary>
        IList<Vector2F> ToScreenPositions(IList<Vector2<int>> helpingHand)
        {
            var screenPositions = new List<Vector2F>();
            for (int i = 0, cnt = helpingHand.Count; i < cnt; i++)
            {
                var pos = helpingHand[i];
                var vec = new Vector2F
                {
                    x = pos.x > 1000 ? 1000 - pos.x : pos.x,
                    y = pos.y > 1000 ? 1000 - pos.y : pos.y
                };
                screenPositions.Add(vec);
            }
            return screenPositions;
        }
    }
}
