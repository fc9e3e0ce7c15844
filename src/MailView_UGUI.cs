using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using DG.Tweening;

public class MailView_UGUI : MonoBehaviour {
    [Serializable]
    public class TabInfo
    {
        public GameObject SelectStatus;
        public GameObject UnSelectStatus;

        public Image imageUnReadMailCount;
        public Text textUnReadMailCount;
        
        public void SetSelectStatus(bool isSelected)
        {
            SelectStatus.SetActive(isSelected);
            UnSelectStatus.SetActive(!isSelected);
        }
    }

    public ListView listView;
    public Text textMailCount;
    public GameObject tabFriend;
    public GameObject tabSystem;
    public GameObject tabBackgroud;
    public GameObject allBtn;
    public GameObject closeBt;
    public GameObject networkError;

    public TabInfo tabSelectFriend;
    public TabInfo tabSelectSystem;

    private bool _isFriendTab = true;

    public void OnUIOpen(BaseEventArg arg) {
        Init();
        gameObject.InvokeEvent(new GameDataEventArgs.RefreshMailsDataArg {
        });
    }

    public void OnUIClose(BaseEventArg arg) {
        EventManagerExtensionsClass.RemoveAllEvent(gameObject);
    }

    public void OnClickClose() {
        ModelInstance.Instance.audioService.Play(AudioId.PositiveButton, 0.26f, true);
        Loom.QueueOnMainThreadForCloseButton(() => {
            GlobalGameFunction.PlayLargeViewCloseAnimation(this.gameObject);
        });
    }

    public void WillUIPopup(BaseEventArg arg) {
        OnClickClose();
    }

    public void LargeViewClose() {
        calmefen.UIManager.CloseUI<MailView_UGUI>();
    }

    public void OnClickFriendMailTab() {
        ModelInstance.Instance.audioService.Play(AudioId.PageTurning, 0.26f, true);
        RefreshView(true);
    }

    public void OnClickSystemMailTab() {
        ModelInstance.Instance.audioService.Play(AudioId.PageTurning, 0.26f, true);
        RefreshView(false);
    }

    public void OnClickOneKeyReceiveAllMailsReward() {
        ModelInstance.Instance.audioService.Play(AudioId.MailGet, 0.26f, true);
        Loom.QueueOnMainThreadForDefaultButton(() =>
        {
            gameObject.InvokeEvent(new GameDataEventArgs.OneKeyRceiveAllMailsRewardArg {
                isFriendMail = _isFriendTab,
            });
        });
    }

    /// <summary>
    /// isLocalMail selects the friend tab; only mails of that kind get list items, while both tabs'
    /// counts cover all mails.
    /// </summary>
    private void RefreshView(bool isLocalMail) {
        List<MailData> mailDatas = ModelInstance.Instance.pitayaService.mailDatas;
        int countFriendMail = 0;
        int countSystemMail = 0;
        int maxMailCount = isLocalMail ? GlobalConstants.MAX_FRIEND_MAIL_COUNT : GlobalConstants.MAX_SYSTEM_MAIL_COUNT;
        listView.ClearItem(false);
        // Set to the full mail list length because auto updates index into mailDatas, not into the
        // filtered list.
        listView.autoUpdateItemMaxIndex = mailDatas.Count - 1;
        listView.onItemAutoUpdateCallBack = onItemAutoUpdateCallBack;
        for (int i = 0; i < mailDatas.Count; ++i) {
            if (mailDatas[i].isFriendMail == isLocalMail) {
                GameObject newItem = listView.PopItemFromCacheOrCreateFromModel();
                listView.AddItem(newItem);
                UpdateMailItem(i, newItem);
            }
            if (mailDatas[i].isFriendMail) {
                countFriendMail++;
            }else {
                countSystemMail++;
            }
        }
        // Shows the items in the current tab against that tab's cap, e.g. "12/50".
        textMailCount.text = listView.Count + "/" + maxMailCount.ToString();
        
        tabSelectFriend.textUnReadMailCount.gameObject.SetActive(countFriendMail > 0);
        tabSelectFriend.imageUnReadMailCount.gameObject.SetActive(countFriendMail > 0);
        tabSelectFriend.textUnReadMailCount.text = GetUnReadMailCountString(countFriendMail);

        tabSelectSystem.textUnReadMailCount.gameObject.SetActive(countSystemMail > 0);
        tabSelectSystem.imageUnReadMailCount.gameObject.SetActive(countSystemMail > 0);
        tabSelectSystem.textUnReadMailCount.text = GetUnReadMailCountString(countSystemMail);

        SwitchTab(isLocalMail);

        // The networkError object also stands for an empty tab.
        if(_isFriendTab && (countFriendMail == 0)) {
            networkError.SetActive(true);
        } else if(!_isFriendTab && (countSystemMail == 0)) {
            networkError.SetActive(true);
        } else {
            networkError.SetActive(false);
        }
    }

    /// <summary>
    /// Counts at or above MAX_UNREAD_MAIL_COUNT show the cap itself.
    /// </summary>
    private string GetUnReadMailCountString(int unReadMailCount) {
        return unReadMailCount < GlobalConstants.MAX_UNREAD_MAIL_COUNT ? unReadMailCount.ToString() : GlobalConstants.MAX_UNREAD_MAIL_COUNT.ToString();
    }

    /// <summary>
    /// Brings the chosen tab above the other by moving it two siblings forward and the background
    /// one; nothing changes if it is already in front, so selection state is set only on an actual
    /// switch.
    /// </summary>
    private void SwitchTab(bool isLocalMail) {
        if (isLocalMail) {
            if (tabFriend.transform.GetSiblingIndex() < tabSystem.transform.GetSiblingIndex()) {
                tabFriend.transform.SetSiblingIndex(tabFriend.transform.GetSiblingIndex() + 2);
                tabBackgroud.transform.SetSiblingIndex(tabBackgroud.transform.GetSiblingIndex() + 1);
                SetSelectStatus(true);
            }
        } else {
            if (tabFriend.transform.GetSiblingIndex() > tabSystem.transform.GetSiblingIndex()) {
                tabSystem.transform.SetSiblingIndex(tabSystem.transform.GetSiblingIndex() + 2);
                tabBackgroud.transform.SetSiblingIndex(tabBackgroud.transform.GetSiblingIndex() + 1);
                SetSelectStatus(false);
            }
        }
    }

    private void Init() {
        if (!ModelInstance.Instance.pitayaService.isServerConect) {
            networkError.SetActive(true);
		} else {
            networkError.SetActive(false);
        }
        gameObject.AddEvent<UIEventArgs.RefreshMailView>( OnRefreshMailViewCallBack, false);
        tabSelectFriend.textUnReadMailCount.gameObject.SetActive(false);
        tabSelectFriend.imageUnReadMailCount.gameObject.SetActive(false);
        tabSelectSystem.textUnReadMailCount.gameObject.SetActive(false);
        tabSelectSystem.imageUnReadMailCount.gameObject.SetActive(false);
        ForIPhoneX();
    }

    private void onItemAutoUpdateCallBack(int index, GameObject item) {
        UpdateMailItem(index, item);
    }

    private void UpdateMailItem(int index, GameObject item) {
        List<MailData> mailDatas = ModelInstance.Instance.pitayaService.mailDatas;
        if (index < 0 || index > mailDatas.Count - 1) {
            calmefen.Log.Error("MailView_UGUI UpdateMailItem error: out of range, index=" + index + " count=" + mailDatas.Count);
            return;
        }
        MailData data = mailDatas[index];
        MailItem_UGUI mailItem = item.GetComponent<MailItem_UGUI>();
        mailItem.UpdateItem(data);
    }

    void OnRefreshMailViewCallBack( object sender, calmefen.Base.BaseEventArg arg ) {
        UIEventArgs.RefreshMailView refreshMail = arg as UIEventArgs.RefreshMailView;
        RefreshView(refreshMail.isFriendTab);
    }

    void SetSelectStatus(bool isFriendTab)
    {
        _isFriendTab = isFriendTab;
        tabSelectFriend.SetSelectStatus(isFriendTab);
        tabSelectSystem.SetSelectStatus(!isFriendTab);
    }

    void ForIPhoneX() {
        // Integer division: only true when the height is at least twice the width, e.g. 2436/1125
        // gives 2.
        if (Screen.height / Screen.width >= 2) {
            allBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -820);
        }
        // Float division here, so 1.33 screens (e.g. 2048/1536) move the close button.
        if ((float)Screen.height / Screen.width <= 1.4) {
            closeBt.GetComponent<RectTransform>().anchoredPosition = new Vector2(647, 900);
        }
    }
}
