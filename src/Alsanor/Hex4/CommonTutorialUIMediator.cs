/*
 * Connects the common tutorial view to its signals. Step data from the show signal goes to the
 * view, which calls refreshLastStep to have the teacher moved to the step's position. When the
 * teacher arrives, the localized text is shown and the step's specialMethod runs. A click that
 * advances the step dispatches CommonTutorialSignal with an empty string, and the hide signal
 * hides the view.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class CommonTutorialUIMediator : Mediator<ICommonTutorialUIView>
	{
		[Inject]
		public ShowCommonTutorialStepSignal showTutorialStep { get; set; }

		[Inject]
		public HideCommonTutorialSignal hideTutorial { get; set; }

		[Inject]
		public ILocalizationService localizationService { get; set; }

		[Inject]
		public CommonTutorialSignal commonTutorialSignal{ get; set; }

		[Inject]
		public IUser user { get; set; }


		/// <summary>
		/// Passed to the view as the arrival callback. It is only built in OnRegister; before that
		/// it is null, so the view schedules no callback.
		/// </summary>
		private Action characterReachedPosition;

		public override void OnRegister(){
			base.OnRegister();

			showTutorialStep.AddListener(Show);
			hideTutorial.AddListener(HideTutorial);

			characterReachedPosition += OnCharacterReachedPosition;

			view.refreshLastStep += RefreshLastStep;
			view.toNextStep += ToNextStep;
		}

		public override void OnRemove()
		{
			base.OnRemove();

			showTutorialStep.RemoveListener(Show);
			hideTutorial.RemoveListener(HideTutorial);

			characterReachedPosition -= OnCharacterReachedPosition;
            
			view.refreshLastStep -= RefreshLastStep;
			view.toNextStep -= ToNextStep;
		}

		private void OnGameEnded()
		{
			view.Hide();
		}
		
		private void Show(TutorialViewData data)
		{
			view.RefreshTutorial(data);
		}

		/// <summary>
		/// AvatarCoin does nothing. The two drag cases turn the UIDragScrollView on that avatar
		/// grid item off or on, but only when the item is found. Any other name, null included,
		/// falls to default and is logged as a warning.
		/// </summary>
		private void ExcuteSpecialMethod(string method)
		{
			switch(method) {
                case "AvatarCoin":
                break;
                case "DisableDrag":
                    Transform t = view.FindTransform("AvatarScreen(Clone)/AvatarScreenPortrait(Clone)/Foreground/scale/StateController/AvatarHorizontal/AvatarScrollView/AvatarGrid/4001");
                    if (t != null) { 
                        t.gameObject.GetComponent<UIDragScrollView>().enabled = false;
                    }
                break;   
                case "EnableDrag":
                    Transform t2 = view.FindTransform("AvatarScreen(Clone)/AvatarScreenPortrait(Clone)/Foreground/scale/StateController/AvatarHorizontal/AvatarScrollView/AvatarGrid/4001");
                    if (t2 != null) { 
                        t2.gameObject.GetComponent<UIDragScrollView>().enabled = true;
                    }
                break; 
                default:
                    UnityLogHandler.Log("[Warning] undefined special method ： " + method);
                break;
			}
		}

		private void ToNextStep()
		{
			commonTutorialSignal.Dispatch(string.Empty);
		}
		
		private void RefreshLastStep()
		{
			// The view stores the new step in currentViewData before it calls refreshLastStep, so
			// this position belongs to the new step.
			view.ShowTeacherAtPosition(view.currentViewData.position, characterReachedPosition);
		}

		private void OnCharacterReachedPosition()
		{
			if(view.currentViewData != null && view.currentViewData.text != null)
			{
				string content = localizationService.GetText(view.currentViewData.text);
				view.Show(content, view.currentViewData.position);
				if(view.currentViewData != null)
				{
					ExcuteSpecialMethod(view.currentViewData.specialMethod);
				}
			}
		}

		private void HideTutorial()
		{
			view.Hide();
		}



	}
}
