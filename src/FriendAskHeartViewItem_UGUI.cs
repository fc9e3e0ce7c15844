/*
 * Shows one friend row in the ask-for-hearts list, with a selectable toggle. If the user has a
 * request cooldown entry for this friend, a once-per-second timer hides the toggle and shows the
 * time left until midnight after the stored request day. Once that day has passed, the timer
 * brings the toggle back and stops. Toggle changes are passed to the callback along with the
 * friend's uid.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

public class FriendAskHeartViewItem_UGUI : MonoBehaviour
{
    public Image headIcon;
    public Text name;
    public Text askHeartCountDown;
    public Toggle askHeart;

    private FriendData friendData;
    private Action<string, bool> selectItemCallBack;

    void Awake()
    {

    }

    /// <summary>
    /// Must be called before the row is used, since it stores the friend data and callback and then
    /// draws the row.
    /// </summary>
    public void SetData(FriendData friendData, Action<string, bool> selectItemCallBack)
    {
        this.friendData = friendData;
        this.selectItemCallBack = selectItemCallBack;
                
        RefreshSelf();
    }

    private void RefreshSelf()
    {
        this.headIcon.sprite = this.friendData.head;
        this.name.text = this.friendData.name;
        // No cooldown entry means the friend can be asked now. Otherwise the countdown starts,
        // unless it is already running, so repeated SetData calls do not stack timers.
        if (!ModelInstance.Instance.user.friend_request_cd.ContainsKey(this.friendData.uid))
        {
            this.askHeart.gameObject.SetActive(true);
            this.askHeart.isOn = false;
            this.askHeartCountDown.text = string.Empty;
        }
        else if (!this.IsInvoking("RefreshAskHeartCountDown"))
        {
            this.InvokeRepeating("RefreshAskHeartCountDown", 0, 1.0f);
        }
    }

    private void RefreshAskHeartCountDown()
    {
        DateTime lastTime;
        
        if (DateTime.TryParse(ModelInstance.Instance.user.friend_request_cd[this.friendData.uid], out lastTime))
        {
            // The request counts as past when its year, month or day is lower than today's,
            // comparing each field separately.
            if (lastTime.Year < GlobalUtility.TimeNow.Year || lastTime.Month < GlobalUtility.TimeNow.Month|| lastTime.Day < GlobalUtility.TimeNow.Day)
            {
                this.askHeart.gameObject.SetActive(true);
                this.askHeart.isOn = false;
                this.askHeartCountDown.text = string.Empty;
                this.CancelInvoke("RefreshAskHeartCountDown");
            }
            else
            {
                this.askHeart.gameObject.SetActive(false);
                
                // The countdown runs to midnight after the request day. With the clock at 22:45,
                // 75 minutes remain, shown as 1:15: hours are unpadded and minutes use two digits.
                DateTime nextDay = new DateTime(lastTime.Year, lastTime.Month, lastTime.Day).AddDays(1);
                
                long timeStamp = GlobalUtility.GetUnixTimeStamp(nextDay);
                long timeStampNow = GlobalUtility.GetUnixTimeStamp(GlobalUtility.TimeNow);
                long timeCount =  timeStamp - timeStampNow;
                
                int Hours = (int)(timeCount / 3600);
                int Minutes = (int)((timeCount % 3600) / (60));
                
                this.askHeartCountDown.text =  string.Format("{0}:{1:D2}", Hours, Minutes);                
            }
        }
    }

    /// <summary>
    /// Sends the toggle's current state along with the uid. Without a callback, only the sound
    /// plays.
    /// </summary>
    public void OnAskHeartSelect()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        
        if (this.selectItemCallBack != null)
        {
            this.selectItemCallBack(this.friendData.uid, this.askHeart.isOn);
        }
    }

    private void OnDestroy()
    {
        if (this.IsInvoking("RefreshAskHeartCountDown"))
        {
            this.CancelInvoke("RefreshAskHeartCountDown");
        }
    }
}
