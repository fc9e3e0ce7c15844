/*
 * Shows one mail row with a date, avatar, text and action button, and raises a receive-reward
 * event when the button is clicked. UpdateItem stores the mail and chooses the images, and the
 * click handler sends that stored mail in the event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;
using calmefen;

public class MailItem_UGUI : MonoBehaviour {
    [Serializable]
    public class IconSprite {
        public UnityEngine.Sprite icon;
        public UnityEngine.Sprite background;
    }

    public Text textContent;
    public Text textTime;
    public Image imageAvatar;
    public Image imageButton;
    public Image imageButtonBackground;
    public MailData mailData;
    public IconSprite spriteGetHeart;
    public IconSprite spriteSendHeart;


    public void OnClickReceiveReward() {
        ModelInstance.Instance.audioService.Play(AudioId.MailGet, 0.26f, true);
        // The event is raised on this object through the main-thread queue and carries the mail
        // last given to UpdateItem.
        Loom.QueueOnMainThreadForDefaultButton(() => {
            GameDataEventArgs.ReceiveMailRewardArg args = new GameDataEventArgs.ReceiveMailRewardArg {
                mailDataTarget = mailData
            };
            gameObject.InvokeEvent(args);
        });
    }

    public void UpdateItem(MailData data) {
        mailData = data;
        // data.time is read as seconds since the Unix epoch; multiplying by 10,000,000 turns it
        // into 100-nanosecond ticks. A time of 86400 adds exactly one day to the epoch.
        long ticks = (long)data.time * 10000000;
        string icon = string.Empty;
        // A head icon reward shows that head, picked by the reward's param. Otherwise a sender
        // head above 0 shows the sender, and 0 or less shows the item image from data.icon.
        if (data.reward != null && data.reward.rewardType == RewardConfig.RewardType.HeadIcon) {
            icon = "Kikirara/HeadIcons/" + data.reward.param;
        } else {
            icon = data.senderHead <= 0 ? "Kikirara/ItemImage/" + data.icon : "Kikirara/HeadIcons/" + data.senderHead;
        }
        if (null != textTime) {
            textTime.text = new DateTime(new DateTime(1970, 1, 1).Ticks + ticks).ToString("yyyy/MM/dd");
        }
        if (null != imageAvatar) {
            imageAvatar.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>(icon);
        }
        if (null != textContent) {
            SetMailState(data);
        } else {
            Debug.LogError("mail id is " + mailData.mid + " icon is " + icon);
        }
    }

    void SetMailState(MailData data) {
        // Heart requests show the send-heart sprites, received hearts the get-heart sprites, and
        // other rewards their item icon. A mail matching none of these keeps the button's earlier
        // sprites, which matters when a row is reused.
        if (data.type == "ask_heart") {
            imageButton.sprite = spriteSendHeart.icon;
            imageButtonBackground.sprite = spriteSendHeart.background;
        } else if (data.type == "heart") {
            imageButton.sprite = spriteGetHeart.icon;
            imageButtonBackground.sprite = spriteGetHeart.background;
        } else if (data.reward != null) {
            imageButton.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + data.reward.icon);
            imageButtonBackground.sprite = spriteGetHeart.background;
        }
        textContent.text = mailData.desc;
    }
}
