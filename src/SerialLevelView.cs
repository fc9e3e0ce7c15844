using UnityEngine;
using UnityEngine.UI;
using calmefen;
using Alsanor.Hex4;

/// <summary>
/// Level series node on a map, placed under the slot of the level that unlocks the series (the
/// slot's name is that level's number). It opens once that level is cleared and leads to the
/// series' start view.
/// </summary>
public class SerialLevelView : MonoBehaviour
{
    public Button buttonOpen;
    public GameObject lockObj;

    private int _serialID;
    private bool _isUnlocked;

    public void RefreshView()
    {
        int unlockLevelID;
        int.TryParse(transform.parent.name, out unlockLevelID);
        _serialID = 0;
        foreach (var info in SerialLevelConfig.GetAllserialInfo())
        {
            if (info.unlockLevelID == unlockLevelID)
            {
                _serialID = info.serialID;
                break;
            }
        }
        if (_serialID == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        LevelData levelData = ModelInstance.Instance.user.GetLevelData(unlockLevelID);
        _isUnlocked = levelData != null && levelData.star > 0;

        gameObject.SetActive(true);
        lockObj.SetActive(!_isUnlocked);
        buttonOpen.interactable = _isUnlocked;
    }

    public void OnClickItem()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            if (!_isUnlocked)
            {
                return;
            }
            UIManager.OpenUI<SerialLevelPreStartView_UGUI>(new UIViewArgs.OpenSerialLevelViewArg()
            {
                serialId = _serialID,
                openFromMap = true
            });
        });
    }
}
