/*
 * A single friend row. It shows the head, name and stars, and enables the give-heart button only
 * while CanGiveHeart allows it. Giving and deleting go out as events carrying the friend's uid.
 * After giving, the button state is read again from the user's data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using Alsanor.Hex4;

/// <summary>
/// Friend row of the friend screen. A heart can be given once a day per friend; the day of the
/// last gift is kept in the user's friend_send_cd.
/// </summary>
public class FriendViewItem_UGUI : MonoBehaviour
{
    public Image headIcon;
    public Text textName;
    public Text textStars;
    public Button buttonGiveHeart;

    private FriendData friendData;

    public void SetData(FriendData friendData)
    {
        this.friendData = friendData;
        headIcon.sprite = friendData.head;
        textName.text = friendData.name;
        textStars.text = friendData.stars.ToString();
        buttonGiveHeart.interactable = CanGiveHeart();
    }

    public void OnClickGiveHeart()
    {
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            if (!CanGiveHeart())
            {
                return;
            }
            gameObject.InvokeEvent(new GameDataEventArgs.GiveFriendEnergyArg() { friendID = friendData.uid });
            // Checked again straight after the event. The button turns off only if the handler has
            // already recorded today's gift in friend_send_cd.
            buttonGiveHeart.interactable = CanGiveHeart();
        });
    }

    public void OnClickDelete()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            gameObject.InvokeEvent(new GameDataEventArgs.PrepareDeleteFriendArg() { friendID = friendData.uid });
        });
    }

    bool CanGiveHeart()
    {
        string lastSend;
        // A friend with no entry counts as never given.
        if (!ModelInstance.Instance.user.friend_send_cd.TryGetValue(friendData.uid, out lastSend))
        {
            return true;
        }
        DateTime lastTime;
        // A date that cannot be parsed also counts as never given, so the button stays usable.
        if (!DateTime.TryParse(lastSend, out lastTime))
        {
            return true;
        }
        // Compared by calendar day, not by 24 hours: a gift at 23:50 allows another at 00:10 the
        // next day.
        return lastTime.Date < GlobalUtility.TimeNow.Date;
    }
}
