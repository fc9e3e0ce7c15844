/*
 * Draws one avatar tile, picking the icon by whether the user owns the avatar. A click plays a
 * sound and raises SetCurrentSelectAvatarArg with this tile itself.
 */
using calmefen;
using calmefen.Base;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;


public class AvatarItemView_UGUI : MonoBehaviour
{
	public Image imageIcon;
	public Image imageIconBg;
	public Text textName;

	public IAvatar avatarInfo;

	public void RefreshItem(IAvatar avatarInfo)
	{
		this.avatarInfo = avatarInfo;
		if (ModelInstance.Instance.user.HasGotAvatar(avatarInfo.id))
		{
			// An empty icon name skips the load and keeps the current sprite; the locked branch
			// does the same.
			if(!string.IsNullOrEmpty(avatarInfo.icon))
				imageIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Avatar/AvatarIcon/" + avatarInfo.icon);
		}
		else
		{
			if(!string.IsNullOrEmpty(avatarInfo.lockIcon))
				imageIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Avatar/AvatarIcon/" + avatarInfo.lockIcon);
		}

		textName.text = Localization.GetText(avatarInfo.name);
		imageIconBg.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Avatar/AvatarBackground/" + avatarInfo.iconBg);
	}
	
	public void OnClick()
	{
		ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);
		this.InvokeEvent(new UIEventArgs.SetCurrentSelectAvatarArg { avatarItemView = this });
	}
}
