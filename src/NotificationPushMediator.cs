/*
 * Schedules an Android local notification for the moment energy would be full when the game
 * pauses, and cancels it on resume. OnRegister subscribes to the events NotificationPush raises,
 * and OnRemove drops them. The injected user and settings supply the energy values.
 */
using UnityEngine;
using calmefen.Base;
using LocalNotification = UnionAssets.FLE.LocalNotification;
using System;
using Alsanor.Hex4;

//本地推送 能量充满
public class NotificationPushMediator : IMediator_UGUI
{
    [Inject]
    public IUser user { get; set; }

    [Inject]
    public ISettings settings { get; set; }

    public void OnRegister()
    {
        this.AddEvent<GameDataEventArgs.GamePauseArg>(OnGamePauseCallBack);
        this.AddEvent<GameDataEventArgs.GameResumeArg>(OnGameResumeCallBack);
    }

    public void OnRemove()
    {
        this.RemoveAllEvent();
    }

    private void OnGamePauseCallBack(object sender, BaseEventArg arg)
    {
        // No notification is sent when energy is already at or above the maximum.
        int count = settings.maxEnergy - user.energy; //可以推送次数
        if (count < 1) {
            return;
        }

        // Time left on the current recovery plus a full period for each further point. For
        // example, max 5, energy 2, period 600 and 100 elapsed give 500 + 2 * 600 = 1700 seconds.
        int nextTime = settings.perEnergyRecoveryTime - (GlobalUtility.GetCurDateTimeToStamp() - user.upperEnergyRecoveryTime)
            + (count - 1) * settings.perEnergyRecoveryTime;
        // A negative wait means recovery should already have finished, so nothing is scheduled.
        if (nextTime < 0) {
            return;
        }

        string message = calmefen.Base.Localization.GetTextFormat("notification_message");
        string title = calmefen.Base.Localization.GetTextFormat("notification_title");
        var pushTime = DateTime.Now.AddSeconds(nextTime);
        PushNotificationForAndroid(title, message, pushTime);
    }

    private void OnGameResumeCallBack(object sender, BaseEventArg arg)
    {
        CleanNotification();
    }

    public void PushNotificationForAndroid(string title, string messageBody, DateTime pushTime)
    {
        System.TimeSpan timeSpan = pushTime - System.DateTime.Now;

        //推送一个精确时间到达的通知
        LocalNotification.SendNotification(1, timeSpan, title, messageBody, Color.white);
    }

    public void PushMessageForIOS(string messageBody, DateTime pushTime)
    {
    }

    private void CleanNotification()
    {
        // Cancels ID 1, the same ID PushNotificationForAndroid schedules, so a resume removes the
        // pending notification.
        LocalNotification.CancelNotification(1);
    }
}
