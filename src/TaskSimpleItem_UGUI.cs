/*
 * Shows one task as a selectable icon. It loads the task's icon and picks the normal or the
 * special set of mask objects, depending on whether any of the task's four items lists avatars.
 * Each mask in the chosen set stays shown while the user has not completed its task item. The
 * finger flag shows only while none of those items is complete. Clicking plays a sound and passes
 * the stored task id to the callback given in SetData.
 */
using calmefen;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

public class TaskSimpleItem_UGUI : MonoBehaviour
{
    public Image icon;
    public GameObject fingerFlag;
    public List<GameObject> maskObjList = new List<GameObject>();
    public List<GameObject> maskSpecialObjList = new List<GameObject>();

    int taskId;

    Action<int> onSelectCallBack;

    public void SetData(int _taskId, Action<int> _onSelectCallBack)
    {
        taskId = _taskId;
        onSelectCallBack = _onSelectCallBack;

        ITask taskInfo = ModelInstance.Instance.taskConfig.GetTask(taskId);
        // Returns before the icon or masks change when the task has no config.
        if (taskInfo == null) return;

        var tex = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/Task/" + taskInfo.icoName);
        // The current sprite is kept if loading fails.
        if (null != tex)
        {
            icon.sprite = tex;
        }

        bool isSpecialTask = IsSpecialTaskItem(taskInfo);

        var maskList = isSpecialTask ? maskSpecialObjList : maskObjList;
        SetSpecialMask(isSpecialTask);

        bool isAllFinished = true;

        List<int> taskItemIds = ModelInstance.Instance.taskConfig.GetTaskItems(taskId);
        // Masks pair with task item ids by index, so the task needs at least as many item ids as
        // the chosen list has masks.
        for (int i=0;i<maskList.Count;++i)
        {
            var taskItemData = ModelInstance.Instance.user.GetTaskItemData(taskItemIds[i]);

            // A mask covers an item that has no data or is not yet complete.
            maskList[i].SetActive(taskItemData == null || !taskItemData.isCpmplete);

            if (taskItemData != null && taskItemData.isCpmplete)
            {
                // Any completed item clears the flag.
                isAllFinished = false;
            }
        }

        fingerFlag.SetActive(isAllFinished);
    }

    public void OnClickItem()
    {
        ModelInstance.Instance.audioService.Play(AudioId.ClickIcon);
        if (onSelectCallBack != null)
        {
            onSelectCallBack(taskId);
        }
    }

    bool IsSpecialTaskItem(ITask taskInfo)
    {
        bool result = false;
        var taskItemConfig = ModelInstance.Instance.taskItemConfig;
        var taskItem1 = taskItemConfig.GetTaskItem(taskInfo.task1);
        var taskItem2 = taskItemConfig.GetTaskItem(taskInfo.task2);
        var taskItem3 = taskItemConfig.GetTaskItem(taskInfo.task3);
        var taskItem4 = taskItemConfig.GetTaskItem(taskInfo.task4);

        // The task is special if at least one of task1 to task4 exists and has a non-empty avatar
        // list.
        result |= taskItem1 != null && !taskItem1.avatars.IsNullOrEmpty();
        result |= taskItem2 != null && !taskItem2.avatars.IsNullOrEmpty();
        result |= taskItem3 != null && !taskItem3.avatars.IsNullOrEmpty();
        result |= taskItem4 != null && !taskItem4.avatars.IsNullOrEmpty();

        return result;
    }

    void SetSpecialMask(bool isSpecialTask)
    {
        // Activates one set and deactivates the other. SetData then sets each entry of the active
        // set again, one per item.
        for (int i = maskObjList.Count - 1; i >= 0; --i)
        {
            maskObjList[i].SetActive(!isSpecialTask);
        }
        for (int i = maskSpecialObjList.Count - 1; i >= 0; --i)
        {
            maskSpecialObjList[i].SetActive(isSpecialTask);
        }
    }
}
