/*
 * Drives the tutorial overlay: a speech bubble and a teacher figure that slides vertically between
 * fixed heights. RefreshTutorial stores the new step data and then calls the refreshLastStep
 * callback, first hiding the bubble briefly when the position changes. Show and
 * ShowTeacherAtPosition place the bubble and the teacher for a position. Hide resets all state and
 * moves the teacher off screen. Teacher motion runs in a single coroutine that each new move
 * replaces.
 */
using System;
using System.Collections;
using UnityEngine;
using Alsanor.Utils;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class TutorialUIView : WireableView, ITutorialUIView
	{
		public TutorialSpeechBubble speechBubble;
		public GameObject teacher;

		#region public getter/setter

		public float delay
		{
			get;
			set;
		}

		public TutorialViewData currentViewData
		{ 
			get; 
			set; 
		}

		public Action refreshLastStep
		{
			get;
			set;
		}

		#endregion

		#region privat attributes and constant

		private const float MAX_DISTANCE = 1000f;
		private const float MAX_DURATION = 1.5f;
		private const float MIN_DURATION = 0.5f;

		private CharacterPosition lastPosition;
		private string currentText = string.Empty;
		private Coroutine animateRoutine;
		#endregion

		public TutorialUIView ()
		{
		}	
		 
		public void Show (string text, CharacterPosition position)
		{
			// Empty text hides the bubble instead. The show animation runs only when the text
			// differs from the previous call, so repeating the same text just repositions the
			// bubble.
			if (text != string.Empty) {
				speechBubble.SetText (text);
				if (text != currentText) {
					speechBubble.Show ();
				}
				Vector3 bubblePos = speechBubble.transform.localPosition;
				bubblePos.y = this.GetBubblePositionFromCharacter (position);
				speechBubble.transform.localPosition = bubblePos;
			} else {
				speechBubble.JustOut ();
			}
			currentText = text;
		}

		public void Hide ()
		{
			this.StopAllCoroutines ();
			currentViewData = null;
			currentText = string.Empty;
			speechBubble.JustOut ();
			ShowTeacherAtPosition (CharacterPosition.off, null);
		}

		public void RefreshTutorial (TutorialViewData data)
		{
			// Unity cannot start coroutines on an inactive object, so an inactive view ignores the
			// step.
			if (!this.gameObject.activeInHierarchy) {
				return;
			}
			this.StartCoroutine (TimedTutorialStep (data));
		}

		public void ShowTeacherAtPosition (CharacterPosition position, System.Action callback)
		{
			float bubblePosition = this.GetBubblePositionFromCharacter (position);
			// Example: with the teacher at -1300 (off), moving to bottom (-580) gives a distance
			// of 720 and a duration of 720/1000*1.5 = 1.08 s. A change of position is never faster
			// than 0.5 s, while the same position keeps the computed value.
			float distance = Mathf.Abs (Mathf.Abs (teacher.transform.localPosition.y) - Mathf.Abs (bubblePosition));
			float duration = Mathf.Abs (distance / MAX_DISTANCE * MAX_DURATION);
			if (lastPosition != position) {
				duration = Math.Max (MIN_DURATION, duration);
			} 
			lastPosition = position;
			if (callback != null) {
				// The callback waits for the same duration as the move, on its own coroutine.
				this.StartCoroutine (this.DelayCallback (callback, duration));
			}
			this.SetCharactersVerticalPosition (duration, bubblePosition);

		}

		private void SetCharactersVerticalPosition (float time, float targetPosition)
		{
			if (!this.gameObject.activeInHierarchy) {
				return;
			}
			// Stops the earlier animation so only one drives the teacher's height.
			if (animateRoutine != null) {
				this.StopCoroutine (animateRoutine);
			}
			animateRoutine = this.StartCoroutine (this.AnimateContainer (time, targetPosition));
		}

		private IEnumerator AnimateContainer (float duration, float endValue)
		{
			EquationDelegate equation = Equations.QuadEaseInOut;
			float startValue = teacher.transform.localPosition.y;
			if (startValue == endValue) {
				yield break;
			}
			float diff = endValue - startValue;
			float t = 0;
			Vector3 pos = teacher.transform.localPosition;
			// Time advances by the frame delta, but each step waits for the fixed update. After
			// the loop, the height snaps to the exact end value.
			while (t < duration) {
				pos.y = startValue + equation (t, duration, 0, diff);
				teacher.transform.localPosition = pos;
				t += Time.deltaTime;
				yield return new WaitForFixedUpdate ();
			}
			pos.y = endValue;
			teacher.transform.localPosition = pos;
		}

		private IEnumerator DelayCallback (Action callback, float delay)
		{
			yield return new WaitForSeconds (delay);
			callback.Invoke ();
		}

		private IEnumerator TimedTutorialStep (TutorialViewData data)
		{
			// delay becomes 1 when there was no previous step or the position changed, and 0
			// otherwise. A position change also hides the bubble and waits 0.4 s before the data
			// is stored.
			delay = 0f;
			if (this.currentViewData != null) {
				if (this.currentViewData.position != data.position) {
					delay = 1f;
					this.speechBubble.JustOut ();
					yield return new WaitForSeconds (0.4f);
				}
			} else {
				delay = 1f;
			}
			this.currentViewData = data;
			this.refreshLastStep ();
		}

		private float GetBubblePositionFromCharacter (CharacterPosition position)
		{
			switch (position) {
			case CharacterPosition.bottom:
				return -580f;
			case CharacterPosition.middle:
				return -580f;
			case CharacterPosition.top:
				return 580f;
			case CharacterPosition.off:
				return -1300f;
			}
			return -700f;
		}
	}
}
