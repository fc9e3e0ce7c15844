/*
 * Sets the board's background sprite from the current level's theme. When the level falls inside
 * an opened event's level range, it uses an event map background instead. Awake applies a one-off
 * scale for tall screens and subscribes SetBackground to SetBoardBackgroundArg. OnDestroy removes
 * this object's subscriptions.
 */
using calmefen;
using calmefen.Base;
using UnityEngine;
using Alsanor.Hex4;

public class BoardBackground : MonoBehaviour
{
    public SpriteRenderer spriteRanderer;

    void Awake ()
    {
        ForIPhoneX ();
        this.AddEvent<UIViewArgs.SetBoardBackgroundArg> (SetBackground);
    }

    private void SetBackground(object sender, BaseEventArg arg )
    {
        int levelID = ModelInstance.Instance.levelListService.currentLevelIndex;
        if (LevelType.IsTreasureLevel (levelID))
        {
            // Treasure levels take the theme of the level they unlock from, so the later theme and
            // event checks use that ID rather than the raw index.
            levelID = TreasureConfig.GetUnlockLevelID (levelID);
        }

        IThemeLevel currentThemeLevel = ModelInstance.Instance.themeLevelList.getThemeByLevel (levelID);
        string bgPath = "Kikirara/Background/" + currentThemeLevel.themeBg;

        if (LevelType.IsEventLevel(levelID))
        {
            IActivityConfig activityConfig = ModelInstance.Instance.activityConfigService;
            if (activityConfig.IsOpenedActivity (ActivityType.EventMap_1))
            {
                var v = activityConfig.GetActivity (ActivityType.EventMap_1);
                if (levelID >= v.startLevelID && levelID <= v.endLevelID)
                {
                    bgPath = "Kikirara/Background/event_bg_" + activityConfig.eventMap_1_Id;
                }
            }
            // Both event maps are checked in turn, so when a level lies in both ranges the
            // EventMap_2 background wins.
            if (activityConfig.IsOpenedActivity (ActivityType.EventMap_2))
            {
                var v = activityConfig.GetActivity (ActivityType.EventMap_2);
                if (levelID >= v.startLevelID && levelID <= v.endLevelID)
                {
                    bgPath = "Kikirara/Background/event_bg_" + activityConfig.eventMap_2_Id;
                }
            }
        }

        Sprite backgroundSprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>(bgPath);

        spriteRanderer.sprite = backgroundSprite;
    }

    private void ForIPhoneX()
    {
        // Height over width: a 2436x1125 screen gives about 2.17 and is scaled up, while 1920x1080
        // gives about 1.78 and keeps scale 1.
        float proportion =  (float)Screen.height / Screen.width;

        if (proportion >= 2f)
        {
            spriteRanderer.transform.localScale = new Vector3(1.93f, 1.93f, 1);
        }
    }

    void OnDestroy(){
        this.RemoveAllEvent();
    }
}
