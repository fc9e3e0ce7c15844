/*
 * Offers to switch to the existing account found in a social ID conflict and, when accepted,
 * adopts it locally. OnUIInit keeps the conflict data and fills the description with the social
 * name and the level value. OnClickBtn rewrites the stored user ID, loads the other account's
 * data, saves, and raises achievement, login and resolution events before closing. Closing always
 * goes through the close animation queued on Loom.
 */
using UnityEngine;
using calmefen;
using UnityEngine.UI;
using calmefen.Base;
using Alsanor.Utils;

using Alsanor.Hex4;
using Pitaya.Services;

public class ChangeAccount_UGUI : MonoBehaviour 
{
	public Text desc;

	private SocialConflictData socialConflictData;

	public void OnUIInit(BaseEventArg arg) 
	{
		GameDataEventArgs.SocialIDConflictArg socialConflictArg = arg as GameDataEventArgs.SocialIDConflictArg;

		// Show data
		socialConflictData = socialConflictArg.socialConflictData;
		desc.text = Localization.GetTextFormat("ui_identityconflict_switch_to_existing", new object[] {
			socialConflictData.conflictSocialData.SocialName,
			socialConflictData.conflictUserData.maxWillClearLevelID
		});
	}

	/// <summary>
	/// Another popup arriving closes this view the same way the close button does.
	/// </summary>
	public void WillUIPopup(BaseEventArg arg) 
	{
		OnCloseView ();
	}

	public void OnCloseView()
	{
		ModelInstance.Instance.audioService.Play (AudioId.PositiveButton, 0.26f, true);
		CloseUI();
	}
		
	private void CloseUI()
	{
		Loom.QueueOnMainThreadForCloseButton (() =>{
			GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
		});
	}

	private void SmallViewClose()
	{
		UIManager.CloseUI<ChangeAccount_UGUI> ();
	}

	public void OnClickBtn()
	{
		ModelInstance.Instance.audioService.Play (AudioId.NeutralButton, 0.26f, true);
		// Set new user id
		PitayaUserIDData userIDData = PitayaService.Instance.GetPitayaUserIDData ();
		userIDData.user_id = socialConflictData.conflictUserId;

		// Bind social account
		if ("google_play" == socialConflictData.conflictSocialData.ProviderID) {
			userIDData.google_play_id = socialConflictData.conflictSocialData.SocialID;
		} else if ("game_center" == socialConflictData.conflictSocialData.ProviderID) {
			userIDData.game_center_id = socialConflictData.conflictSocialData.SocialID;
		}

		// The new user ID is saved before the user model is rebuilt from the conflicting account's
		// data.
		PitayaService.Instance.SaveUserIDPersistentData ();

		// Update User Data
		var user = ModelInstance.Instance.user;
		// The model is reset and its data reinitialised before the conflicting account's local
		// export is applied over it. Then saveVer is bumped and the merge flag set before the save
		// is dispatched.
		user.Init ();
		user.InitKikiraraData ();
		user.UpdateLocal (socialConflictData.conflictUserData.ExportLocal());
		user.saveVer++;
		user.isMergered = true;

		user.hasSound = true;
		user.hasMusic = true;
		ModelInstance.Instance.saveUser.Dispatch (true);

		// Each event below is raised only if a listener is registered; with no listener that step
		// is skipped silently.
		if ("google_play" == socialConflictData.conflictSocialData.ProviderID) {
			if (calmefen.Base.EventManager.HasEventID<GameDataEventArgs.AchievementDataRefresh> ()) {
				this.InvokeEvent (new GameDataEventArgs.AchievementDataRefresh (Achievement.Achievement_Type.Achievement_Type_Bind_GooglePlay, 1));
			}

			if (calmefen.Base.EventManager.HasEventID<GameDataEventArgs.AchievementSaveArg> ()) {
				this.InvokeEvent (new GameDataEventArgs.AchievementSaveArg ());
			}
		} else if ("game_center" == socialConflictData.conflictSocialData.ProviderID) {
			if (calmefen.Base.EventManager.HasEventID<GameDataEventArgs.AchievementDataRefresh> ()) {
				this.InvokeEvent (new GameDataEventArgs.AchievementDataRefresh (Achievement.Achievement_Type.Achievement_Type_Bind_GameCenter, 1));
			}

			if (calmefen.Base.EventManager.HasEventID<GameDataEventArgs.AchievementSaveArg> ()) {
				this.InvokeEvent (new GameDataEventArgs.AchievementSaveArg ());
			}
		}

		if (calmefen.Base.EventManager.HasEventID<GameDataEventArgs.SocialAccountLoginArg> ()) {
			var restLoginArg = new GameDataEventArgs.SocialAccountLoginArg ();
			this.InvokeEvent (restLoginArg);
		}

		if (calmefen.Base.EventManager.HasEventID<GameDataEventArgs.SocialIDResolvedConflictArg> ()) {
			var solveConflictArg = new GameDataEventArgs.SocialIDResolvedConflictArg ();
			this.InvokeEvent (solveConflictArg);
		}
		CloseUI ();
	}
}
