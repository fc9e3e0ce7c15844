/*
 * Reacts to UI state changes. When a view opens, every UIScreenAnchor under it is repositioned. On
 * open or resume, the notice list is requested when the first login bonus is pending, the unlock
 * level is reached and the view is the defeat or victory screen. Close and hide events are
 * subscribed with empty handlers.
 */
using calmefen;
using calmefen.Base;
using Prineza;

namespace Alsanor.Hex4
{
	/// <summary>
	///     UIPreconditionMediator : UGUIMediator
	/// </summary>
	public class UIPreconditionMediator_UGUI : IMediator_UGUI
	{
		[Inject]
		public IUser user {get;set;}

		[Inject]
		public IActivityConfig activityConfig {get;set;}

		[Inject]
		public ISettings settings {get;set;}

		/// <summary>
		///     On view register
		/// </summary>
		public void OnRegister()
		{
			this.AddEvent<UIStateChangedArgs.OnUIOpenArg>(OnRepositionAnchor);
			this.AddEvent<UIStateChangedArgs.OnUICloseArg>(OnUICloseArgCallBack);
			this.AddEvent<UIStateChangedArgs.OnUIHideArg>(OnUIHideArgCallBack);
			this.AddEvent<UIStateChangedArgs.OnUIResumeArg>(OnUIResumeArgCallBack);
		}

		void OnRepositionAnchor(object sender , BaseEventArg arg)
		{
			UIStateChangedArgs.OnUIOpenArg eventArg = arg as UIStateChangedArgs.OnUIOpenArg;
			var children = eventArg.uiTarget.GetComponentsInChildren<UIScreenAnchor> ();
			for (int i = 0; i < children.Length; i++) 
			{
				children [i].SetScreenAnchorPosition ();
			}
			GetNoticeList (arg);
		}

		void OnUIResumeArgCallBack(object sender , BaseEventArg arg)
		{
			GetNoticeList (arg);
		}

		void GetNoticeList(BaseEventArg arg)
		{
			// Both the open and resume args are read through their shared base type; uiKey is
			// compared with the type strings of DefeatView_UGUI and VictoryView_UGUI.
			UIStateChangedArgs.OnUIStateChangedBaseArg eventArg = arg as UIStateChangedArgs.OnUIStateChangedBaseArg;
			if ((this.user.isFirstLoginBonus && this.user.GetMaxClearedMainLevel() >= this.settings.loginBonusUnlockLevel) 
				&& (eventArg.uiKey == typeof(DefeatView_UGUI).ToTypeString () || eventArg.uiKey == typeof(VictoryView_UGUI).ToTypeString ()))
			{
				ModelInstance.Instance.pitayaService.RequestNoticeList ();
			}
		}

		void OnUICloseArgCallBack(object sender , BaseEventArg arg)
		{
			
		}

		void OnUIHideArgCallBack(object sender , BaseEventArg arg)
		{

		}

		/// <summary>
		///     On view remove
		/// </summary>
		public void OnRemove()
		{
			this.RemoveAllEvent();
		}
	}
}
