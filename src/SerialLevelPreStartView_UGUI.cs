/*
 * Shows a serial's start screen. RefreshView counts the serial's mail rewards the user still
 * lacks, lights one seal per cleared stage and switches between a ready state and an all-rewards
 * state. Start re-reads progress at click time and opens the next level's start view only when the
 * serial is unfinished and some reward is still unowned. It then closes this view either way. The
 * close button instead plays its own sound and runs the close animation.
 */
using calmefen;
using calmefen.Base;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class SerialLevelPreStartView_UGUI : MonoBehaviour
{
    public Text textTitle;
    public Text textContent;
    public Text textStart;
    public Image imageContent;
    public Sprite spriteNotClear;
    public List<GameObject> clearedSeals;
    public Text remainRewardText;
    public GameObject clearFlag;
    public GameObject unClearFlag;
    private int serialID;
    private UIViewArgs.OpenSerialLevelViewArg thearg;
    private void OnUIOpen(BaseEventArg arg)
    {
        // Both fields must be set before RefreshView, since HasAllRewards reads serialID.
        thearg = arg as UIViewArgs.OpenSerialLevelViewArg;
        serialID = thearg.serialId;
        RefreshView(arg as UIViewArgs.OpenSerialLevelViewArg);
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }
    public void OnClickStart()
    {
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.NeutralButton, 0.26f, true);
            // Progress is read fresh here, not taken from the opening state.
            var lastProgress = SerialLevelConfig.GetClearedProgress(serialID);
            bool isFinishSerial = lastProgress >= SerialLevelConfig.GetSerialLevelInfo(serialID).levels.Count;
            if (!HasAllRewards() && !isFinishSerial)
            {
                int nextLevel = SerialLevelConfig.GetNextSerialLevel(serialID);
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
            // The view closes whether or not a next level was opened.
            SmallViewClose();
        });
    }

    public void OnClickClose()
    {
        Alsanor.Hex4.ModelInstance.Instance.audioService.Play(Alsanor.Hex4.AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() =>
        {
            GlobalGameFunction.PlaySmallViewCloseAnimation(gameObject);
        });
    }

    public void SmallViewClose()
    {
        UIManager.CloseUI<SerialLevelPreStartView_UGUI>();
    }

    private void RefreshView(UIViewArgs.OpenSerialLevelViewArg arg)
    {
        clearFlag.SetActive(false);
        unClearFlag.SetActive(false);
        var config = SerialLevelConfig.GetSerialLevelInfo(arg.serialId);
        //title
        textTitle.text = Localization.GetTextFormat(@"serial_title1", arg.serialId);
        var user = Alsanor.Hex4.ModelInstance.Instance.user;
        var notOwnedRewards = new List<string>();
        foreach (var e in config.mails)
        {
            if (!user.serialLevelRewards.Contains(e))
            {
                notOwnedRewards.Add(e);
            }
        }
        var lastProgress = SerialLevelConfig.GetClearedProgress(arg.serialId);
        bool isFinishSerial = lastProgress >= SerialLevelConfig.GetSerialLevelInfo(arg.serialId).levels.Count;

        //activity chests
        if (HasAllRewards())
        {
            // Every reward owned: all seals are lit regardless of progress, and the clear flag
            // shows.
            textContent.text = Localization.GetText("serial_all", string.Empty);
            textStart.text = Localization.GetText("common_ok", string.Empty);

            imageContent.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>(@"Lorvovia/SerialLevel/" + config.allRewardsGetResource);

            for (int i = 0; i < clearedSeals.Count; i++)
            {
                clearedSeals[i].SetActive(true);
            }
            clearFlag.SetActive(true);
        }
        else
        {
            // Otherwise seal i is lit once progress reaches i+1, so progress 3 lights the first
            // three.
            textContent.text = Localization.GetText("serial_ready", string.Empty);
            textStart.text = Localization.GetText("Start", string.Empty);
            imageContent.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>(@"Lorvovia/SerialLevel/" + config.readyResource);
            for (int i = 0; i < clearedSeals.Count; i++)
            {
                clearedSeals[i].SetActive(lastProgress >= (i + 1));
            }
            unClearFlag.SetActive(true);
        }
        // The remaining count is the number of config mails the user has not received, so 4 mails
        // with 1 owned shows 3.
        remainRewardText.text = Localization.GetTextFormat("serial_remain_reward", notOwnedRewards.Count);
    }

    /// <summary>
    /// A config with no mails counts as all owned, so such a serial always shows the all-rewards
    /// state.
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
