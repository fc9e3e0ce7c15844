/*
 * Mediator with empty register and remove hooks, holding injected level-list and user references
 * and a flag.
 */
using Alsanor.Foundation;

namespace Alsanor.Hex4 {
	public class DefeatMediator_UGUI : IMediator_UGUI {
		private bool isFirstEventClear = false;
		[Inject] public ILevelList levels { set; get; }
		[Inject] public IUser user { set; get; }
		[Inject] public ILevelList levelList { set; get; }

		#region IMediator

		public void OnRegister() {
		}

		public void OnRemove() {
		}

		#endregion
	}
}
