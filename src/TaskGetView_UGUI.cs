/*
 * Shows the task-complete popup for an album. It plays a sound, loads the task icon and sets the
 * icon's fill origin and pivot from the first task item found in the open argument. The content
 * keeps its prefab state until a VictorySpineCompletedArg event arrives and SetUIActive shows the
 * mask and content. OnUIClose removes the registered events. Closing and the check button queue
 * their work on the main thread through Loom. The check button leaves any open victory or defeat
 * view, quits the level and opens the task view for the stored task.
 */
using calmefen;
using calmefen.Base;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

public class TaskGetView_UGUI : MonoBehaviour
{
    public Animator animatorAlbum;
    public Image imageAlbum;
    public Image bgMask;
    public GameObject panelContent;
    ITask task;

    public void OnUIOpen(BaseEventArg arg)
    {
        RefreshView(arg);
    }

    public void OnUIClose(BaseValue arg)
    {
        // Removes all events on this component, including the handler added in RefreshView.
        this.RemoveAllEvent();
    }

    public void WillUIPopup(calmefen.Base.BaseEventArg arg)
    {
        // The view closes only while its content is visible.
        if (panelContent.activeInHierarchy)
        {
            CloseBt();
        }
    }

    public void CloseBt()
    {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton);
        Loom.QueueOnMainThreadForCloseButton(() => {
            UIManager.CloseUI<TaskGetView_UGUI>();
        });
    }

    public void GoCheak()
    {
        ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);
        Loom.QueueOnMainThreadForDefaultButton(() => {
            // Each result goes through Unity's object-to-bool conversion, which is true only for
            // an existing object.
            bool isVictory = calmefen.UIManager.GetUIComponent<VictoryView_UGUI>(false);
            bool isDefeat = calmefen.UIManager.GetUIComponent<DefeatView_UGUI>(false);
            if (isVictory||isDefeat)
            {
                if (isVictory)
                {
                    calmefen.UIManager.HideUI<VictoryView_UGUI>();
                }
                if (isDefeat)
                {
                    calmefen.UIManager.CloseUI<DefeatView_UGUI>();
                }
                // The quit-level event is sent only when leaving a victory or defeat view. The
                // victory view is hidden, while the defeat view is closed.
                this.InvokeEvent(new GamingEventArgs.QuitLevelArg());
            }
            // task is set in RefreshView, so the view must have been opened first.
            var view = calmefen.UIManager.OpenUI<GameTaskView_UGUI>(new UIViewArgs.OpenTaskViewArg()
            {
                taskId = task.id
            });
            GlobalGameFunction.PlayLargeViewOpenAnimation(view.gameObject);
            CloseBt();
        });
    }

    public void SetUIActive(bool isActive)
    {
        bgMask.gameObject.SetActive(isActive);
        panelContent.gameObject.SetActive(isActive);
    }

    void RefreshView(BaseEventArg arg)
    {
        ModelInstance.Instance.audioService.Play(AudioId.TaskComplete);

        var taskArg = arg as UIViewArgs.OpenTaskGetViewArg;
        // albumId serves as the task id for both the task and its item list.
        task = ModelInstance.Instance.taskConfig.GetTask(taskArg.albumId);
        List<int> taskItemIds = ModelInstance.Instance.taskConfig.GetTaskItems(taskArg.albumId);
        
        imageAlbum.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Task/" + task.icoName);

        for (int i = 0; i < taskItemIds.Count; ++i)
        {
            // Only the first of the task's items that appears in taskIds sets the fill origin and
            // pivot. The break stops the loop there.
            if (taskArg.taskIds.Contains(taskItemIds[i]))
            {
                // Indexes 0 to 3 each pick a fill origin and a pivot at the centre of one quarter.
                // For example, index 1 uses TopRight and pivot (0.75, 0.75). Higher indexes leave
                // both unchanged.
                switch (i)
                {
                    case 0:
                        imageAlbum.fillOrigin = (int)Image.Origin90.BottomRight;
                        imageAlbum.rectTransform.pivot = new Vector2(0.25f, 0.75f);
                        break;
                    case 1:
                        imageAlbum.fillOrigin = (int)Image.Origin90.TopRight;
                        imageAlbum.rectTransform.pivot = new Vector2(0.75f, 0.75f);
                        break;
                    case 2:
                        imageAlbum.fillOrigin = (int)Image.Origin90.BottomLeft;
                        imageAlbum.rectTransform.pivot = new Vector2(0.25f, 0.25f);
                        break;
                    case 3:
                        imageAlbum.fillOrigin = (int)Image.Origin90.TopLeft;
                        imageAlbum.rectTransform.pivot = new Vector2(0.75f, 0.25f);
                        break;
                }
                // The position is reset after the pivot change.
                imageAlbum.rectTransform.localPosition = Vector3.zero;
                break;
            }
        }

        this.AddEvent<UIEventArgs.VictorySpineCompletedArg>(OnVictorySpineCompletedCallBack);
    }

    private void OnVictorySpineCompletedCallBack(object sender, BaseEventArg arg)
    {
        SetUIActive(true);
    }
}
