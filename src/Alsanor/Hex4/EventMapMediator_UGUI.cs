/*
 * Mediator with no registration work; removal clears handlers tied to this instance.
 */
using Alsanor.Foundation;

namespace Alsanor.Hex4 {
	public class EventMapMediator_UGUI : IMediator_UGUI {

        public void OnRegister() {
		}

		public void OnRemove() {
            EventManagerExtensionsClass.RemoveAllEvent(this);
        }

	}
}
