/*
 * Connects the tutorial view to the show, hide and game-ended signals. A step goes to
 * view.RefreshTutorial, and the view calls refreshLastStep. The teacher is moved to the step's
 * position, and the arrival callback shows the localized text. Unlike the common tutorial
 * mediator, it runs no special methods and handles no next-step click. Both game end and the hide
 * signal hide the view.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using System;

namespace Alsanor.Hex4
{
    public class TutorialUIMediator : OrientatedMediator<ITutorialUIView>
    {
        [Inject]
        public ShowTutorialStepSignal showTutorialStep { get; set; }

        [Inject]
        public HideTutorialSignal hideTutorial { get; set; }
        
        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public GameEndedSignal gameEnded { get; set; }

        [Inject]
        public ILevel level { get; set; }

        private Action characterReachedPosition;

        public override void OnRegister(){

            showTutorialStep.AddListener(Show);
            hideTutorial.AddListener(HideTutorial);
            gameEnded.AddListener(OnGameEnded);
            
            characterReachedPosition += OnCharacterReachedPosition;


            base.OnRegister();
        }
    
        public override void OnRemove()
        {
            showTutorialStep.RemoveListener(Show);
            hideTutorial.RemoveListener(HideTutorial);
            gameEnded.RemoveListener(OnGameEnded);
            characterReachedPosition -= OnCharacterReachedPosition;

            base.OnRemove();
        }

        /// <summary>
        /// The view callback is attached in WireUp and detached in TearDown, the base class's hooks
        /// for binding the view, rather than in OnRegister.
        /// </summary>
        protected override void WireUp()
        {

            view.refreshLastStep += RefreshLastStep;


            base.WireUp();
        }
        
        protected override void TearDown()
        {
            view.refreshLastStep -= RefreshLastStep;


            base.TearDown();
        }

        private void OnGameEnded()
        {
            view.Hide();
        }
        
        private void Show(TutorialViewData data)
        {
            view.RefreshTutorial(data);
        }

        private void RefreshLastStep()
        {
            // characterReachedPosition is only built in OnRegister; while it is null, the view
            // schedules no arrival callback.
            view.ShowTeacherAtPosition(view.currentViewData.position, characterReachedPosition);
        }

        private void OnCharacterReachedPosition()
        {
            // Steps with null text only move the teacher.
            if(view.currentViewData != null && view.currentViewData.text != null)
            {
                string content = localizationService.GetText(view.currentViewData.text);
                view.Show(content, view.currentViewData.position);
            }
        }

        private void HideTutorial()
        {
            view.Hide();
        }



    }
}
