/*
 * Shows a treasure box's progress by turning on one seal per cleared stage. When opened right
 * after a stage clear, it replaces that stage's seal with a newly spawned stamp and plays the
 * stamp sound. It also stores the box's unlock ID in the level list service, where the treasure
 * dialogs read it later.
 */
using UnityEngine;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;
using System.Collections.Generic;

public class TreasureBoxLevelProgress_UGUI : MonoBehaviour
{
    public List<GameObject> clearedSeals = null;

    bool _isCleared = false;

    void OnUIOpen(BaseEventArg arg)
    {
        UIViewArgs.OpenMapTreasureBoxStartViewArg viewArg = arg as UIViewArgs.OpenMapTreasureBoxStartViewArg;
        RefreshView(viewArg);
    }

    void OnUIClose(BaseEventArg arg)
    {
    }

    void RefreshView(UIViewArgs.OpenMapTreasureBoxStartViewArg arg)
    {
        ModelInstance.Instance.levelListService.currentTreasureUnlockLevelID = arg.unlockLevelID;

        int clearedLevel = TreasureConfig.GetClearedProgress(arg.unlockLevelID);
        for (int i = 0; i < clearedSeals.Count; ++i)
        {
            // Seal i is on when at least i+1 stages are cleared, e.g. 2 cleared turns on seals 0
            // and 1.
            clearedSeals[i].SetActive(clearedLevel >= i + 1);
        }

        if (arg.isClearLevel)
        {
            // The seal index is the cleared level's position in the box's level list, so seal
            // order must match that list.
            int index = TreasureConfig.GetTreasureInfo(arg.unlockLevelID).levels.IndexOf(arg.clearLevelID);
            if (index < 0 || index > clearedSeals.Count - 1)
            {
                Log.Error("TreasureBoxLevelProgress_UGUI RefreshView error: out of seals range index=" + index + " count=" + clearedSeals.Count);
            }
            else
            {
                clearedSeals[index].SetActive(false);
                // The stamp is parented beside the hidden seal and placed at a fixed local
                // position with unit scale.
                Object obj = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject>("Kikirara/TreasureLevel/TreasureBoxStamp");
                GameObject stampObj = GameObject.Instantiate(obj) as GameObject;
                stampObj.transform.parent = clearedSeals[index].transform.parent;
                stampObj.transform.localPosition = new Vector3(226, 392, 0);
                stampObj.transform.localScale = Vector3.one;
                ModelInstance.Instance.audioService.Play(AudioId.Stamp);
            }
        }
    }
}
