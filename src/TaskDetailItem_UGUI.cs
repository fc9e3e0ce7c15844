/*
 * Fills one row of a task detail list. It looks up the task item config and the user's progress,
 * then writes a progress text and a description formatted with up to two avatar names. It also
 * sets the row's alpha: completed items are hidden. An item newly completed for this task fades
 * out once; it is then removed from the user's new-unlock list, the save is dispatched and a
 * refresh event is raised.
 */
using calmefen.Base;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;

public class TaskDetailItem_UGUI : MonoBehaviour
{

    public CanvasGroup canvasGroup;

    public Text desc;
    public Text proggress;

    int index;
    int taskId;
    int taskItemId;

    public void SetData(int _index, int _taskId, int _taskItemId)
    {
        index = _index;
        taskId = _taskId;
        taskItemId = _taskItemId;

        ITaskItem taskItemInfo = ModelInstance.Instance.taskItemConfig.GetTaskItem(taskItemId);
        // Without config data the method returns before the texts are touched.
        if (taskItemInfo == null) return;
        TaskItemData taskItemData = ModelInstance.Instance.user.GetTaskItemData(taskItemId);


        string taskDesc = string.Empty;

        int maxCount = taskItemInfo.para_1;
        // No user data counts as zero progress.
        int currentCount = taskItemData == null ? 0 : taskItemData.currentValue;
        // With isSingCount only the current count is shown. Otherwise para_1 is shown as the
        // target, as in 2 of 5.
        if (taskItemInfo.isSingCount)
        {
            taskDesc += Localization.GetTextFormat("album_num_tips2", currentCount);
        }
        else
        {
            taskDesc += Localization.GetTextFormat("album_num_tips1", currentCount, maxCount);
        }

        // Two slots are always passed to the description format, and unused slots stay empty.
        List<string> avatarNames = new List<string>() { string.Empty, string.Empty };
        for (int i = 0; i < taskItemInfo.avatars.Count; ++i)
        {
            var avatarInfo = AvatarConfig.Instance.GetAvatar(taskItemInfo.avatars[i]);
            avatarNames[i] = Localization.GetText(avatarInfo.name);
        }

        desc.text = Localization.GetTextFormat(taskItemInfo.inform, avatarNames[0], avatarNames[1]);
        proggress.text = taskDesc;

        // Alpha is reset first so a reused row starts visible. Incomplete items keep this value.
        canvasGroup.alpha = 1f;

        if (taskItemData != null && taskItemData.isCpmplete)
        {
            List<int> newUnlockedTaskItems;
            ModelInstance.Instance.user.newTaskUnlocked.TryGetValue(taskId, out newUnlockedTaskItems);
            if (newUnlockedTaskItems != null && newUnlockedTaskItems.Contains(taskItemId))
            {
                TweenAlpha.Begin(canvasGroup.gameObject, 1f, 0f);
                // Removing the id makes the fade play only once. Later calls take the else branch
                // and hide the row at once.
                newUnlockedTaskItems.Remove(taskItemId);
                ModelInstance.Instance.saveUser.Dispatch();
                this.InvokeEvent(new GameDataEventArgs.NewUnlockTaskDataRefreshArg());
            }
            else
            {
                canvasGroup.alpha = 0f;
            }
        }
    }

}
