using UnityEngine;
using UnityEngine.UI;
using calmefen;
using Alsanor.Hex4;

/// <summary>
/// Treasure box node on a map, placed under the slot of the level that unlocks it (the slot's name
/// is that level's number). It opens once that level is cleared and the player has the stars the
/// treasure asks for, and leads to the treasure's start view.
/// </summary>
public class MissionMapItem : MonoBehaviour
{
    public Button buttonOpen;
    public GameObject lockObj;
    public GameObject clearedObj;

    private int _unlockLevelID;
    private bool _isUnlocked;

    public void RefreshLevelItem()
    {
        int.TryParse(transform.parent.name, out _unlockLevelID);
        TreasureConfig.TreasureInfo info = TreasureConfig.GetTreasureInfo(_unlockLevelID);
        if (info == null)
        {
            gameObject.SetActive(false);
            return;
        }
        IUser user = ModelInstance.Instance.user;
        LevelData levelData = user.GetLevelData(_unlockLevelID);
        _isUnlocked = levelData != null && levelData.star > 0 && user.allLevelStarsCount >= info.requireStarsCount;

        gameObject.SetActive(true);
        lockObj.SetActive(!_isUnlocked);
        buttonOpen.interactable = _isUnlocked;
        clearedObj.SetActive(TreasureConfig.GetClearedProgress(_unlockLevelID) >= GlobalConstants.MAX_TREASURE_LEVEL_COUNT);
    }

    public void OnClickItem()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            // Read again at the tap: the map refreshes only the node of the level just played,
            // while the stars the treasure asks for may come from any level.
            RefreshLevelItem();
            if (!_isUnlocked)
            {
                return;
            }
            // The start, completion and result views read the treasure from here.
            ModelInstance.Instance.levelListService.currentTreasureUnlockLevelID = _unlockLevelID;
            UIManager.OpenUI<TreasureBoxPreStartView_UGUI>(new UIViewArgs.OpenMapTreasureBoxStartViewArg() { unlockLevelID = _unlockLevelID });
        });
    }
}
