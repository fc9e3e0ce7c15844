/*
 * Shows every configured avatar in a paged grid, with a detail panel for the selected one. Opening
 * and resuming rebuild the pages, select the avatar in use and jump to its page. Selecting an
 * owned avatar makes it current in user data, while an unowned one only shows its lock text.
 * Hiding and closing compare the current avatar with the one recorded at the last rebuild, and
 * dispatch a save if it changed.
 */
using System;
using System.Collections.Generic;
using calmefen;
using calmefen.Base;
using UnityEngine;
using Canvas = UnityEngine.Canvas;
using UnityEngine.UI;
using Alsanor.Hex4;


public class AvatarView_UGUI : MonoBehaviour
{
	public PageView pageView;
	public Image imageSelectFlag;
	public Image imageLeftPageArrow;
	public Image imageRightPageArrow;
	public Image imageAvatarBg;
	public Text textSelectAvatarName;
	public Text textSelectAvatarDescription;
	public Text textNotGotAvatarDescription;
	public Animation animationNotGotAvatar;
	public GameObject panelHasGotAvatarAnimation;
	public GameObject panelHasGotAvatar;
	public GameObject panelNotGotAvatar;

	/// <summary>
	/// 适配iPhoneX的UI
	/// </summary>
	public GameObject topUI;
	public GameObject bottomUI;
	public GameObject leftUI;
	public GameObject rightUI;

	/// <summary>
	/// 关闭按钮
	/// </summary>
	public GameObject closeBt;

	/// <summary>
	/// Current avatar id captured by the last RefreshAvatarPageView and compared in OnQuitView.
	/// </summary>
	private int _firstSelectedAvatarID;
	/// <summary>
	/// True from the start of the open animation until half a second after it ends. SetSelectAvatar
	/// does nothing while it is set.
	/// </summary>
	private bool _isOpeningUI;
	/// <summary>
	/// Resource path of the avatar prefab last shown, unloaded before the next one is loaded. It is
	/// empty when no prefab is held.
	/// </summary>
	private string _prevSelectedAvatarAssetbundlePath = string.Empty;

	// -- events --

	private void OnUIOpen(BaseEventArg arg)
	{
		RefreshView();
	}

	private void OnUIHide(BaseEventArg arg)
	{
		OnQuitView();
	}

	private void OnUIResume(BaseEventArg arg)
	{
		RefreshView();
	}

	private void OnUIClose(BaseEventArg arg)
	{
		// The change event is raised only if something has registered for it.
		if (EventManager.HasEventID<GameDataEventArgs.CurrentAvatarChangedArg>())
		{
			GameDataEventArgs.CurrentAvatarChangedArg sendArg = new GameDataEventArgs.CurrentAvatarChangedArg();
			this.InvokeEvent(sendArg);
		}

		OnQuitView();
	}

	public void WillUIPopup(BaseEventArg arg)
	{
		OnClickClose();
	}

	private void ForIPhoneX(){
		// Integer division: 2436/1125 gives 2, so tall screens resize the top and bottom areas,
		// while 1920/1080 gives 1 and leaves them.
		if(Screen.height/Screen.width>=2){
			topUI.GetComponent<RectTransform>().localPosition=new Vector3(0,1000,0);
			topUI.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,479);
			bottomUI.GetComponent<RectTransform>().localPosition=new Vector3(0,-655,0);
			bottomUI.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,1030);
		}
		//iPad适配
		if(1.0f*Screen.height/Screen.width<=1.4){
			// This check uses a float ratio: a 2048x1536 screen gives 1.33 and moves the side
			// areas apart.
			leftUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(-635,322);
			rightUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(635,322);
		}
	}

	private void ForIpad(){
		if(1.0f*Screen.height/Screen.width<=1.4f){
			closeBt.GetComponent<RectTransform>().anchoredPosition=new Vector3(660,899,0);
		}
	}

	private void RefreshView()
	{
		this.ForIPhoneX();
		ForIpad();
		// Hidden until SetSelectAvatar places it on an owned avatar.
		imageSelectFlag.gameObject.SetActive(false);
		RefreshAvatarPageView();
		RefreshPageArrow();

		// Set only after RefreshAvatarPageView, so the initial selection made there is not
		// blocked.
		_isOpeningUI = true;
		UnityHelper.CallOnAnimationEnd(GetComponent<Animator>(), () =>
		{
			InvokeS.Run(()=>
			{
				_isOpeningUI = false;
			}, 0.5f);
		});
	}

	private void OnQuitView()
	{
		int currentAvatarID = ModelInstance.Instance.user.GetCurrentAvatar();
		if (_firstSelectedAvatarID != currentAvatarID)
		{
			//保存发生变化的角色
			ModelInstance.Instance.saveUser.Dispatch(false);
		}
	}

	private void RefreshPageArrow()
	{
		int itemCountPerPage = pageView.GetItemsCountInPerPage();
		List<IAvatar> avatarList = AvatarConfig.Instance.GetAvatarList();

		// The arrows are hidden when every avatar fits on one page; nothing here shows them again.
		if (avatarList.Count <= itemCountPerPage)
		{
			imageLeftPageArrow.gameObject.SetActive(false);
			imageRightPageArrow.gameObject.SetActive(false);
		}
	}

	private void RefreshAvatarPageView()
	{
		List<int> hasGotAvatarList = ModelInstance.Instance.user.GetAvatarList();
		List<IAvatar> avatarList = AvatarConfig.Instance.GetAvatarList();
		int currentAvatarID = ModelInstance.Instance.user.GetCurrentAvatar();
		int currentAvatarIndex = -1;
		_firstSelectedAvatarID = currentAvatarID;

		pageView.ClearItem();
		pageView.canvasUI = GameObject.FindGameObjectWithTag("UICanvas").GetComponent<Canvas>();
		for (int i = 0; i < avatarList.Count; i++)
		{
			GameObject itemObj = pageView.GetModelItem();
			IAvatar avatarInfo = avatarList[i];
			if (currentAvatarID == avatarInfo.id)
			{
				currentAvatarIndex = i;
			}
			pageView.AddItem(itemObj);

			// Entries with id -1 keep their slot in the grid but are invisible, cannot be clicked
			// and are never filled.
			if (avatarInfo.id == -1)	//yuanban avatar
			{
				itemObj.AddComponent<CanvasGroup>().alpha = 0;
				itemObj.GetComponent<Button>().interactable = false;
				itemObj.GetComponent<AvatarItemView_UGUI>().enabled = false;
			}
			else
			{
				itemObj.GetComponent<AvatarItemView_UGUI>().RefreshItem(avatarInfo);
			}
		}

		// If the current id is missing from the configuration, the detail panel stays as it was
		// and only an error is logged.
		if (currentAvatarIndex >= 0)
		{
			AvatarItemView_UGUI itemView = pageView.GetItem(currentAvatarIndex).GetComponent<AvatarItemView_UGUI>();
			SetSelectAvatar(itemView);
		}
		else
		{
			Log.Error("AvatarView_UGUI RefreshAvatarPageView error: not found current avatar id=" + currentAvatarID);
		}

		//定位到当前正在使用的角色
		int pageIndex = GetCurrentUseAvatarPageIndex();		//注意: pageView.LocationWithPageIndex 必须要先执行，不然会发生一下pageView.TurnBehindPage();  这个的pageView滑动异常
		pageView.LocationWithPageIndex(pageIndex);
	}

	/// <summary>
	/// 获取当前正在使用的角色所在的page index
	/// </summary>
	/// <returns></returns>
	private int GetCurrentUseAvatarPageIndex()
	{
		int currentAvatarID = ModelInstance.Instance.user.GetCurrentAvatar();
		List<IAvatar> avatarList = AvatarConfig.Instance.GetAvatarList();
		int avatarItemIndex = -1;
		int pageIndex = 0;
		for (int i = 0; i < avatarList.Count; i++)
		{
			IAvatar itemAvatarInfo = avatarList[i];
			if (itemAvatarInfo.id == currentAvatarID)
			{
				avatarItemIndex = i;
				break;
			}
		}
		// Integer division maps an item index to its page: index 9 with 4 per page gives page 2.
		// If the id is not found, -1 divided by a per-page count above one truncates to page 0.
		pageIndex = avatarItemIndex / pageView.GetItemsCountInPerPage();
		return pageIndex;
	}

	public void OnClickClose()
	{
		ModelInstance.Instance.audioService.Play(AudioId.PositiveButton);
		Loom.QueueOnMainThreadForCloseButton(()=>
		{
			GlobalGameFunction.PlayLargeViewCloseAnimation(gameObject);
		});
	}

	public void OnClickLeftPageArrow()
	{
		pageView.TurnBehindPage();
	}

	public void OnClictRightPageArrow()
	{
		pageView.TurnFrontPage();
	}

	/// <summary>
	/// Animation呼叫
	/// </summary>
	public void LargeViewClose()
	{
		UIManager.CloseUI<AvatarView_UGUI>();
	}

	public void SetSelectAvatar(AvatarItemView_UGUI itemView)
	{
		if (_isOpeningUI)
		{
			return;
		}

		int currentAvatarID = ModelInstance.Instance.user.GetCurrentAvatar();
		bool isGot = ModelInstance.Instance.user.HasGotAvatar(itemView.avatarInfo.id);

		panelHasGotAvatar.SetActive(isGot);
		panelNotGotAvatar.SetActive(!isGot);

		UnityHelper.RemoveChildren(panelHasGotAvatarAnimation);
		// The previous avatar's instance is removed and its resources unloaded before anything new
		// is loaded, whether or not the new avatar is owned.
		if (!string.IsNullOrEmpty(_prevSelectedAvatarAssetbundlePath))
		{
			this.UnloadAssetBundle(_prevSelectedAvatarAssetbundlePath);
			_prevSelectedAvatarAssetbundlePath = string.Empty;
		}

		if (isGot)
		{
			// The selection flag is moved onto the tile and aligned to its top-left corner.
			UnityHelper.ChangeParentLocalPosition(imageSelectFlag.gameObject, itemView.gameObject);
			Vector3 posSelect = UnityHelper.GetWorldPositionByPivot(itemView.gameObject, Pivot.LeftTop);
			UnityHelper.SetWorldPositionByPivot(imageSelectFlag.gameObject, posSelect, Pivot.LeftTop);
			imageSelectFlag.gameObject.SetActive(true);

			this._prevSelectedAvatarAssetbundlePath = "Kikirara/Avatar/AvatarPrefable/" + itemView.avatarInfo.animtorName;
			GameObject avatarPrefab = ResourcesEx.LoadResourcesOrLocal<GameObject>(_prevSelectedAvatarAssetbundlePath);
			GameObject avatarObj = GameObject.Instantiate(avatarPrefab);

			imageAvatarBg.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Avatar/AvatarBackground/" + itemView.avatarInfo.animationBg);
			UnityHelper.ChangeParentLocalPosition(avatarObj, panelHasGotAvatarAnimation);
			textSelectAvatarName.text = Localization.GetText(itemView.avatarInfo.name);
			textSelectAvatarDescription.text = Localization.GetText(itemView.avatarInfo.infor);
			// OnQuitView later detects this change of current avatar when deciding whether to
			// save.
			ModelInstance.Instance.user.SetCurrentAvatar(itemView.avatarInfo.id);
		}
		else
		{
			// For an unowned avatar, the current avatar and the flag position stay unchanged.
			animationNotGotAvatar.Play();
			textNotGotAvatarDescription.text = Localization.GetText(itemView.avatarInfo.lockInfor);
		}
	}
}
