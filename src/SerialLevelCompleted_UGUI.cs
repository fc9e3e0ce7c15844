/*
 * Shows the result of a serial level run. RefreshView reads the serial's progress and reward list
 * and shows one of three states: more stages left, every reward owned, or series finished with a
 * reward still to grant. It also stamps the seal of the level just cleared. In the last state it
 * grants one random unowned reward by local mail, records and saves it, and advances the serial's
 * progress. Opening also slides the game's bottom and top HUD off screen. Closing through
 * OnClickStart quits the level, then opens the next stage's start view if the progress captured at
 * opening shows stages and rewards left.
 */
using calmefen;
using calmefen.Base;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SerialLevelCompleted_UGUI : MonoBehaviour
{
    public Text textTitle;
    public Text textContent;
    public Text textStart;
    public Image imageContent;
    public List<GameObject> clearedSeals;
    public Text remainRewardText;
    public GameObject clearFlag;
    public GameObject unClearFlag;
    private int serialID;
    /// <summary>
    /// Progress as read when the view opened, before any AdvanceProgress in RefreshView.
    /// </summary>
    private int _lastProgress;
    /// <summary>
    /// Set only by OnClickStart, so only that path also opens the next stage when closing.
    /// </summary>
    private bool _shouldCheckOpenNextStage;

    private void OnUIOpen(BaseEventArg arg)
    {
        // serialID must be set before RefreshView, because HasAllRewards reads it.
        serialID = (arg as UIViewArgs.OpenSerialLevelViewArg).serialId;
        RefreshView(arg as UIViewArgs.OpenSerialLevelViewArg);
        HideBackgroundUI();
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        // Handles the popup notification by running the close-button path.
        OnClickClose();
    }

    public void OnClickClose()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }
    /// <summary>
    /// hideOtherView
    /// </summary>
    
    private void HideBackgroundUI()
    {
        var bottomViewUI = UIManager.GetUIComponent<GameSkillView_UGUI>();

        // Slides the bottom bar 600 units down and the HUD 600 up over 2.2 s with snapping, and
        // fades the pause button out over 0.5 s.
        bottomViewUI.transform.DOLocalMoveY(-600, 2.2f, true);
        TweenAlpha.Begin(bottomViewUI.buttonGamePause.gameObject, 0.5f, 0);
        var topUI = UIManager.GetUIComponent<GameHudView_UGUI>();
        topUI.transform.DOLocalMoveY(600, 2.2f, true);
    }

    /// <summary>
    /// BackButton methoed
    /// </summary>
    public void SmallViewClose()
    {
        // The quit event fires before the view closes; the next-stage check runs after, and its
        // flag is cleared first so it runs once.
        EventManagerExtensionsClass.InvokeEvent(gameObject, new GamingEventArgs.QuitLevelArg());
        UIManager.CloseUI<SerialLevelCompleted_UGUI>();
        if (_shouldCheckOpenNextStage)
        {
            _shouldCheckOpenNextStage = false;
            CheckOpenNextStage();
        }
    }

    public void OnClickStart()
    {
        Loom.QueueOnMainThreadForDefaultButton(() => 
        {
            _shouldCheckOpenNextStage = true;
            SmallViewClose();
        });
    }

    private void CheckOpenNextStage()
    {
        // A serial counts as finished when progress reaches its level count; the next stage opens
        // only if it is unfinished and some reward is still unowned.
        bool isFinishSerial = _lastProgress >= SerialLevelConfig.GetSerialLevelInfo(serialID).levels.Count;
        if (!HasAllRewards() && !isFinishSerial)
        {
            int nextLevel = SerialLevelConfig.GetNextSerialLevel(serialID);
            // A non-positive level id is treated as invalid and only logged.
            if (nextLevel > 0)
            {
                Alsanor.Hex4.ModelInstance.Instance.levelListService.currentLevelIndex = nextLevel;
                UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs() { level = nextLevel });
            }
            else
            {
                Log.Error("serialLevel_UGUI OnClickStart error: invalid level id=" + nextLevel);
            }
        }
    }

    private void RefreshView(UIViewArgs.OpenSerialLevelViewArg arg)
    {
        clearFlag.SetActive(false);
        unClearFlag.SetActive(false);
        var config = SerialLevelConfig.GetSerialLevelInfo(arg.serialId);
        var lastProgress = SerialLevelConfig.GetClearedProgress(arg.serialId);
        // Stored before AdvanceProgress below, so later checks see the opening progress.
        _lastProgress = lastProgress;

        //活動标题
        textTitle.text = Localization.GetTextFormat(@"serial_title2", lastProgress);

        var user = Alsanor.Hex4.ModelInstance.Instance.user;
        // Rewards are mail ids from the config that the user has not yet received.
        var notOwnedRewards = new List<string>();
        foreach (var e in config.mails)
        {
            if (!user.serialLevelRewards.Contains(e))
            {
                notOwnedRewards.Add(e);
            }
        }
        var remainingRewards = notOwnedRewards.Count;
        var currentGotReward = string.Empty;
        // Progress below the level count means more stages remain, so the ready image and
        // next-stage button are shown.
        if (lastProgress < SerialLevelConfig.GetSerialLevelInfo(arg.serialId).levels.Count)
        {
            //活動文字
            textContent.text = Localization.GetTextFormat("serial_ready", lastProgress);
            //button text
            textStart.text = Localization.GetText("next_stage", string.Empty);
            //activity chests
            imageContent.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>(@"Lorvovia/SerialLevel/" + config.readyResource);
            unClearFlag.SetActive(true);
        }
        else if (HasAllRewards())
        {
            // All stages cleared and every reward already owned.
            textContent.text = Localization.GetText("serial_all", string.Empty);
            textStart.text = Localization.GetText("common_ok", string.Empty);
           
            imageContent.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>(@"Lorvovia/SerialLevel/" + config.allRewardsGetResource);

            clearFlag.SetActive(true);
        }
        else
        {
            // Series finished with rewards left. HasAllRewards was false, so this list is not
            // empty, and one reward is picked at random, mailed, recorded and saved.
            if (notOwnedRewards.Count > 0)
            {
                var index = UnityEngine.Random.Range(0, notOwnedRewards.Count);
                currentGotReward = notOwnedRewards[index];
                Alsanor.Hex4.ModelInstance.Instance.user.AddLocalMail(currentGotReward, -1, string.Empty, string.Empty);
                Alsanor.Hex4.ModelInstance.Instance.user.serialLevelRewards.Add(currentGotReward);
                Alsanor.Hex4.ModelInstance.Instance.saveUser.Dispatch(false);
            }
            SerialLevelConfig.AdvanceProgress(arg.serialId);
            textContent.text = Localization.GetText("serial_get_reward", string.Empty);
            textStart.text = Localization.GetText("common_ok", string.Empty);
            // Shows the cleared image at the granted reward's position in the mail list.
            var index2 = config.mails.IndexOf(currentGotReward);
            if (index2 >= 0)
            {
                imageContent.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>(@"Lorvovia/SerialLevel/" + config.clearedResources[index2]);
            }
            // Counts the reward just granted: 3 mails with 1 owned shows 1 remaining after this
            // grant.
            remainingRewards--;
            unClearFlag.SetActive(true);
        }
        remainRewardText.text = Localization.GetTextFormat("serial_remain_reward", remainingRewards);
        // Seal i is lit once progress reaches i+1, so progress 2 lights the first two seals.
        for (int i = 0; i < this.clearedSeals.Count; i++)
        {
            clearedSeals[i].SetActive(lastProgress >= (i + 1));
        }
        // The seal for the just-cleared level, found by its position in the serial's level list,
        // is hidden and replaced by a stamp prefab under the same parent, with the stamp sound.
        if (arg.isClearLevel)
        {
            var levelSerialCount = SerialLevelConfig.GetSerialLevelInfo(arg.serialId).levels;
            var index = levelSerialCount.IndexOf(arg.clearLevelID);

            if (index < 0 || index > clearedSeals.Count - 1)
            {
                Log.Error("SerialLevelPrestartView_UGUI  RefreshView error: out of seals range index=" + index + " count=" + this.clearedSeals.Count);
            }
            else
            {
                clearedSeals[index].SetActive(false);
                var sourceRes = ResourcesEx.LoadResourcesOrLocal<GameObject>("Lorvovia/TreasureLevel/TreasureBoxStamp");
                var temp = Instantiate(sourceRes);
                temp.transform.parent = clearedSeals[index].transform.parent;
                temp.transform.localPosition = new Vector3(226, 392);
                temp.transform.localScale = Vector3.one;
                Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.Stamp, 0.26f, true);
            }
        }
    }

    /// <summary>
    /// Sends a victory event named with the level number and no extra parameters.
    /// </summary>
    void AppsFlyerTrackEvent(int unlockLevel)
    {
        Dictionary<string, string> custom_params = new Dictionary<string, string>();
        AppsFlyer.trackRichEvent(string.Format("af_level_{0}_victory", unlockLevel), custom_params);
    }

    /// <summary>
    /// Uses serialID; a config with no mails counts as all owned.
    /// </summary>
    private bool HasAllRewards()
    {
        var config = SerialLevelConfig.GetSerialLevelInfo(serialID);
        bool hasAll = true;

        foreach (var v in config.mails)
        {
            if (!Alsanor.Hex4.ModelInstance.Instance.user.serialLevelRewards.Contains(v))
            {
                hasAll = false;
                break;
            }
        }

        return hasAll;
    }
}
