/*
 * Binds each game signal type as a singleton, so every class that injects one gets the same
 * instance and dispatchers and listeners meet on it.
 */
using strange.extensions.injector.api;
using strange.extensions.command.impl;


namespace Alsanor.Hex4
{
	public class BindGameSignals : Command
	{
		public BindGameSignals()
		{
		}
		
		override public void Execute()
		{
			BindSignal<EmptySignal>();

			BindSignal<AddViewComponentSignal>();
			BindSignal<AddTouchColliderSignal>();

			BindSignal<ShowTutorialStepSignal>();
			BindSignal<HideTutorialSignal>();
			BindSignal<ShowCompanionCharacterSignal>();
			BindSignal<SetCompanionCharacterStateSignal>();

			BindSignal<ShowBoostsBarSignal>();

			BindSignal<LockBoardTapAndDrag>();

			BindSignal<InitGameViews>();
		}
		
		/// <summary>
		/// Returns the binding so a caller can refine it further.
		/// </summary>
		private IInjectionBinding BindSignal<T>()
		{
			return injectionBinder.Bind<T>().ToSingleton();
		}
		
	}
}
