/*
 * Victory screen that stops the music, plays the finish-level sound, and closes itself after a
 * delay of 4 through the main-thread queue. The remaining handlers are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using Alsanor.Hex4;
using Spine;
using calmefen.Base;
using DG.Tweening;

public class VictoryClearView_UGUI : MonoBehaviour
{
    public Spine.Unity.SkeletonGraphic spineTarget;

    private void OnUIOpen(BaseEventArg arg)
    {
        ModelInstance.Instance.audioService.StopMusic();
        ModelInstance.Instance.audioService.Play(AudioId.FinishLevel, 0.5f, true);

        Loom.QueueOnMainThread(() =>
        {
            UIManager.CloseUI<VictoryClearView_UGUI>();
        }, 4);
    }

    private void OnUIResume(BaseEventArg arg)
    {
    }

    private void RefreshView(BaseEventArg arg)
    {
    }
    private void OnSpineAnimationEndCallBack(TrackEntry track)
    {
    }

}
