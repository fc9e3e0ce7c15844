/*
 * Shows the pre-start dialog for a treasure box. The title carries the box ID. The body, button
 * label and picture switch between a ready state and a cleared state, chosen by whether the
 * cleared count has reached the treasure level maximum. Pressing start opens the level-start view
 * for the box's current stage when not every stage is cleared, then closes this dialog either way.
 * The close button only plays the close animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;
using calmefen.Base;
using DG.Tweening;
using calmefen;

public class TreasureBoxPreStartView_UGUI : MonoBehaviour
{
    public Text textTitle = null;
    public Text textContent = null;
    public Text textStart = null;
    public Image imageContent = null;
    public Sprite spriteNotClear = null;

    void OnUIOpen(BaseEventArg arg)
    {
        UIViewArgs.OpenMapTreasureBoxStartViewArg viewArg = arg as UIViewArgs.OpenMapTreasureBoxStartViewArg;

        RefreshView(viewArg);
    }

    public void WillUIPopup(BaseEventArg arg)
    {
        OnClickClose();
    }

    public void OnClickStart()
    {
        Loom.QueueOnMainThreadForDefaultButton(()=>{
            ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f);

            // Uses the unlock ID stored in the level list service, not the one the view was opened
            // with. RefreshView and this handler describe the same box only while the two agree.
            int unlockLevelID = ModelInstance.Instance.levelListService.currentTreasureUnlockLevelID;
            int clearedLevel = TreasureConfig.GetClearedProgress(unlockLevelID);
            bool isAllCleared = clearedLevel >= GlobalConstants.MAX_TREASURE_LEVEL_COUNT;
            int currentLevel = TreasureConfig.GetCurrentProgress(unlockLevelID);

            if (!isAllCleared)
            {
                int currentStageLevelID = TreasureConfig.GetCurrentTreasureLevel(unlockLevelID);
                if (currentStageLevelID > 0)
                {
                    ModelInstance.Instance.levelListService.currentLevelIndex = currentStageLevelID;
                    calmefen.UIManager.OpenUI<MapLevelStartView_UGUI>(new UIViewArgs.OpenMapLevelSelectArgs(){level = currentStageLevelID});
                }
                else
                {
                    Log.Error("TreasureBoxPreStartView_UGUI OnClickStart error: invalid level id=" + currentStageLevelID);
                }
            }
            // Runs in both branches: in the cleared state start just dismisses the dialog, and
            // after an invalid stage ID is logged the dialog still closes.
            SmallViewClose();
        });
    }

    public void OnClickClose()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f);
        Loom.QueueOnMainThreadForCloseButton(()=>{
            GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
        });
    }

    public void SmallViewClose()
    {
        calmefen.UIManager.CloseUI<TreasureBoxPreStartView_UGUI>();
    }

    void RefreshView(UIViewArgs.OpenMapTreasureBoxStartViewArg arg)
    {
        TreasureConfig.TreasureInfo info = TreasureConfig.GetTreasureInfo(arg.unlockLevelID);
        int clearedLevel = TreasureConfig.GetClearedProgress(arg.unlockLevelID);
        int currentLevel = TreasureConfig.GetCurrentProgress(arg.unlockLevelID);

        textTitle.text = Localization.GetTextFormat("treasure_prestart_title1", info.treasureID);

        bool isAllCleared = clearedLevel >= GlobalConstants.MAX_TREASURE_LEVEL_COUNT;
        if (isAllCleared)
        {
            TreasureConfig.TreasureInfo unlockTreasureInfo = TreasureConfig.GetTreasureInfo(arg.unlockLevelID);

            textContent.text = Localization.GetText("treasure_get");
            textStart.text = Localization.GetText("common_ok");

            // The cleared picture is loaded from the TreasureLevel folder, using the resource name
            // in the box's config.
            imageContent.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/TreasureLevel/" + unlockTreasureInfo.clearedResource);
        }
        else
        {
            textContent.text = Localization.GetText("treasure_ready");
            textStart.text = Localization.GetText("Start");

            // Otherwise the sprite held in spriteNotClear is shown.
            imageContent.sprite = spriteNotClear;
        }
    }
}
