/*
 * Groups the tutorial event payloads as nested classes of TutorialEventArgs, so senders and
 * handlers refer to them as TutorialEventArgs members. Only CheckGameUITutorialArg carries data.
 */
using GamingEventArgs;

public class TutorialEventArgs
{
	public class DoTutorialStepArg : calmefen.Base.BaseEventArg
	{
	}

	public class ShieldInputArg : calmefen.Base.BaseEventArg{
	}

	public class ShowHudHighlightArg : calmefen.Base.BaseEventArg
	{
	}

	public class ShowSkillCompleteChargingAnimationArg : calmefen.Base.BaseEventArg
	{
	}

	public class ShowSkillHighlightArg : calmefen.Base.BaseEventArg
	{
	}

	public class AvatarViewTutorial:calmefen.Base.BaseEventArg
	{
	}

	public class TaskViewTutorial:calmefen.Base.BaseEventArg
	{
	}

	public class ForceGotoNextGameTutorialStepArg : calmefen.Base.BaseEventArg
	{
	}

	public class CheckGameUITutorialArg:calmefen.Base.BaseEventArg
	{
		/// <summary>
		/// Starts at -1 and keeps that value unless the sender sets an id.
		/// </summary>
		public int tutorialID= -1;
	}

	public class CompleteTutorialArg:calmefen.Base.BaseEventArg
	{
	}

	public class InnerPropTutorialArg:calmefen.Base.BaseEventArg
	{
	}
}
