/*
 * Connects avatar selection to the avatar view. On a SetCurrentSelectAvatarArg it passes the
 * chosen item view to AvatarView_UGUI's SetSelectAvatar, then raises CompleteChangeAvatorArg if
 * something listens for it. OnRegister subscribes, and OnRemove drops all of this instance's
 * subscriptions.
 */
using UnityEngine;
using calmefen;
using calmefen.Base;
using UIEventArgs;

namespace Alsanor.Hex4{
	/// <summary>
	/// Avatar页面中处理此页面用户相关接口
	/// </summary>
	public class AvatarMediator_UGUI : IMediator_UGUI
	{
		[Inject]
		public SaveUserSignal save{get;set;}

		public void OnRegister()
		{
			EventManager.AddEvent<SetCurrentSelectAvatarArg>(this, this.OnSetCurrentSelectAvatarCallBack);
		}


		public void OnRemove()
		{
            EventManager.RemoveAllEvent(this);
		}

		private void OnSetCurrentSelectAvatarCallBack(object sender,BaseEventArg arg)
		{
			var e = arg as SetCurrentSelectAvatarArg;
			UIManager.GetUIComponent<AvatarView_UGUI>(false).SetSelectAvatar(e.avatarItemView);

			if (EventManager.HasEventID<CompleteChangeAvatorArg>())
			{
				//通知avatar changed
				EventManager.InvokeEvent(this, new CompleteChangeAvatorArg());
			}
		}
	}
}
