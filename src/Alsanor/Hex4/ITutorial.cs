/*
 * Declares tutorial step data for each level and the views that show it. Callers read stepIndex
 * and stepCount, fetch GetCurrentStep, advance with IncrementStep, which reports through a bool,
 * and can Reset. ITutorialList finds a tutorial by level name. ITutorialUIView shows text at a
 * character position. ITutorialView animates a helping hand along a list of waypoints.
 */
using System;
using System.Collections.Generic;
using Alsanor.Utils.Math;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// tutorial template data
	public interface ITutorial : IUpdateable
	{
		bool isActive { get; }
		bool hasSteps { get; }
		bool touchToContinue { get; }
		int stepIndex { get; }
		int stepCount { get; }
		TutorialStep GetCurrentStep();
		bool IncrementStep();
		void Reset();
		bool IsTutorialEnd();

		// Specific data
		int currentMoveNum { get; set; }
	}
	
	public interface ITutorialList : IUpdateable
	{
		ITutorial GetTutorial(string levelName);
	}

	// internal tutorial interfaces
	public interface ITutorialUIView : IWireableView
	{
		TutorialViewData currentViewData { get; set; }
		void Show(string text, CharacterPosition position);
		void Hide();
		/// <summary>
		/// refreshLastStep is a settable Action, so the view holds a callback that is supplied from
		/// outside.
		/// </summary>
		Action refreshLastStep { get; set; }
		float delay{ get; set; }
		void RefreshTutorial(TutorialViewData data);
		/// <summary>
		/// The callback parameter lets the caller pass follow-up work to be run by the view.
		/// </summary>
		void ShowTeacherAtPosition(CharacterPosition position, Action callback);
	}

	// external tutorial interfaces
	public interface ITutorialView : Alsanor.Strange.Mediators.IMediatableView
	{
		void AnimateHelpingHand(IList<Vector2F> waypoints);
		void HideHelpingHand();
	}
}
