/*
 * Mediatable tutorial view that shows text at a CharacterPosition or hides it. It holds the
 * current TutorialViewData, callbacks for the last and next steps and a delay, and finds a
 * Transform by path.
 */
using Alsanor.Strange.Mediators;
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
    public interface ICommonTutorialUIView : IMediatableView
    {
        TutorialViewData currentViewData { get; set; }

        void Show(string text, CharacterPosition position);
        void Hide();
        Action refreshLastStep { get; set; }
        Action toNextStep { get; set; }
        float delay { get; set; }

        void RefreshTutorial(TutorialViewData data);
		void ShowTeacherAtPosition(CharacterPosition position, Action callback);

        Transform FindTransform(string path);
    }
}
