/*
 * Mediator for the game container view; on registration it looks up the view's screen id from the
 * UI flow before base registration.
 */
namespace Alsanor.Hex4 {
	using Alsanor.Strange.Mediators;
	using UnityEngine;

	public class GameContainerMediator : Mediator<IGameContainerView> {
		[Inject]
		public RemoveGameSignal removeGame { get; set;}

		[Inject]
		public IUIFlow uiFlow { get; set; }

		private string _screenId;

		public override void OnRegister() { 
			_screenId = uiFlow.GetScreenId (view.viewId);
			base.OnRegister ();
		}

		public override void OnRemove() {
			base.OnRemove ();
		}
	}
} //namespace
