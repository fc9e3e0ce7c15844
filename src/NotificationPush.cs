/*
 * Turns app pause and resume into GamePauseArg and GameResumeArg events, raising each only when
 * EventManager reports it registered. The first instance to wake stays in the static field.
 */
using UnityEngine;
using calmefen;
using calmefen.Base;

//本地推送
public class NotificationPush : MonoBehaviour
{
    public static NotificationPush instance;

    void Awake()
    {
        instance = instance ?? this;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause) {
            if(EventManager.HasEventID<GameDataEventArgs.GamePauseArg>())
            {
                this.InvokeEvent(new GameDataEventArgs.GamePauseArg());
            }
        } else {//进入游戏
            if(EventManager.HasEventID<GameDataEventArgs.GameResumeArg>())
            {
                this.InvokeEvent(new GameDataEventArgs.GameResumeArg());
            }
        }
    }
}
