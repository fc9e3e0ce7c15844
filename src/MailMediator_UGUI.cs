/*
 * Keeps the shared mail list in pitayaService.mailDatas in step with the server and the player's
 * stored local mails, and grants mail rewards. A refresh event rebuilds the list from the server
 * reply plus the stored local mails, sorts it newest first and trims each category to its cap. A
 * claim checks whether the reward can be taken, deletes the mail on the server or locally, then
 * raises a RewardHandleArg event and saves the user. The one-key claim chains single claims
 * through completion callbacks, and two instance flags carry batch state between those calls.
 */
using Pitaya.Services;
using calmefen.Base;
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using MailData = Alsanor.Hex4.MailData;

public class MailMediator_UGUI : IMediator_UGUI {
    private const string RECEIVE_HEART_MAIL_KEY = "mail_receive_heart";

    /// <summary>
    /// OnReceiveAwardWithConfirm reads this to skip the per-mail reward popup during a batch; a
    /// single claim sets it back to false so its popup shows.
    /// </summary>
    private bool _isOneKeyRecieveAllReward = false;        //是否正在领取全部奖励
    /// <summary>
    /// Set once any claim in the current batch reports EnergyOverLimit; from then on, later mails
    /// whose reward type is Energy are skipped unclaimed. Cleared when a new batch is confirmed.
    /// </summary>
    private bool _isOneKeyRecieveAllRewardEnergyOverLimit = false;

    public void OnRegister() {
        this.AddEvent<GameDataEventArgs.ReceiveMailRewardArg>(OnReceiveRewardCallBack);
        this.AddEvent<GameDataEventArgs.OneKeyRceiveAllMailsRewardArg>(OnOneKeyRecieveAllMailsRewardCallBack);
        this.AddEvent<GameDataEventArgs.RefreshMailsDataArg>(OnRefreshMailsDataCallBack);
    }

    public void OnRemove() {
        this.RemoveAllEvent();
    }

    /// <summary>
    /// Asks for confirmation before claiming every mail of one category, and shows nothing when
    /// there are none. The list is taken when the event arrives, so mails added before the confirm
    /// click are not part of the batch.
    /// </summary>
    private void OnOneKeyRecieveAllMailsRewardCallBack(object sender, calmefen.Base.BaseEventArg arg) {

        GameDataEventArgs.OneKeyRceiveAllMailsRewardArg argTmp = arg as GameDataEventArgs.OneKeyRceiveAllMailsRewardArg;
        List<MailData> mailsTmp = SelectMailByType(argTmp.isFriendMail);
        IPitayaService pitayaService = ModelInstance.Instance.pitayaService;
        string contentKey = argTmp.isFriendMail ? "friend_onekey_receive" : "system_onekey_receive";
        
        if (mailsTmp.Count == 0) {
            return;
        }

        calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg {
            viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Confirm,
            content = contentKey,
            onClickConfirmOKCallBack = () => {
                _isOneKeyRecieveAllReward = true;
                _isOneKeyRecieveAllRewardEnergyOverLimit = false;
                // Starts the chain at index 0; because SelectMailByType reads the newest-first
                // list backwards, the claims run oldest first.
                ReceiveMailRewardLoop(0, mailsTmp);
            }
        });
    }

    private void ReceiveMailRewardLoop(int currentMailIndex, List<MailData> allMailData) {
        // An index past the end, which includes any index on an empty list, ends the chain.
        if (currentMailIndex < 0 || currentMailIndex > allMailData.Count - 1) {
            return;
        }

        MailData mailDataTmp = allMailData[currentMailIndex];
        // Example: three mails where the first claim returns EnergyOverLimit set the flag, so the
        // second mail with a non-energy reward is still claimed, and a third with an Energy reward
        // jumps straight to index 3, which ends the chain.
        if (_isOneKeyRecieveAllRewardEnergyOverLimit && mailDataTmp.reward != null && mailDataTmp.reward.rewardType == RewardConfig.RewardType.Energy) {
            ReceiveMailRewardLoop(currentMailIndex + 1, allMailData);
            return;
        }

        // The next step runs whatever status comes back, so a refused mail doesn't stop the batch;
        // a server reply with a status other than 200, or one that throws before the callback,
        // never calls back, and the chain stops at that mail.
        ReceiveMailReward(mailDataTmp, (status) => {
            if (status == GlobalUtility.CheckGetRewardReturnStatus.EnergyOverLimit) {
                _isOneKeyRecieveAllRewardEnergyOverLimit = true;
            }
            ReceiveMailRewardLoop(currentMailIndex + 1, allMailData);
        });
    }

    /// <summary>
    /// A single claim: it clears the batch flag so the reward popup is shown, and it passes no
    /// completion callback.
    /// </summary>
    private void OnReceiveRewardCallBack(object sender, BaseEventArg arg) {
        GameDataEventArgs.ReceiveMailRewardArg argTmp = arg as GameDataEventArgs.ReceiveMailRewardArg;
        MailData mailDataTmp = argTmp.mailDataTarget;
        IPitayaService pitayaService = ModelInstance.Instance.pitayaService;

        _isOneKeyRecieveAllReward = false;
        ReceiveMailReward(mailDataTmp, null);
    }

    /// <summary>
    /// Claims one mail and reports the outcome through onReceiveEndCallBack, which may be null. The
    /// reward check comes first, then the energy cap for heart mails, and only after both pass is
    /// the mail removed. A server mail reports Success only after the server returns 200 and the
    /// mail is found in the local list; a local mail is removed before this method returns.
    /// </summary>
    private void ReceiveMailReward(MailData mailData, System.Action<GlobalUtility.CheckGetRewardReturnStatus> onReceiveEndCallBack) {
        if (mailData == null) {
            calmefen.Log.Error("MailMediator_UGUI ReceiveMailReward error: mailData is null");
            if (onReceiveEndCallBack != null) {
                onReceiveEndCallBack.Invoke(GlobalUtility.CheckGetRewardReturnStatus.EnergyOverLimit);
            }
            return;
        }

        if (mailData.reward != null) {
            // A mail with no reward skips this check and is still removed, and the mail view is
            // still refreshed.
            GlobalUtility.CheckGetRewardReturnStatus status = GlobalUtility.CheckCanGetReward(mailData.reward);

            if (status != GlobalUtility.CheckGetRewardReturnStatus.Success) {
                if (onReceiveEndCallBack != null) {
                    onReceiveEndCallBack.Invoke(status);
                }
                return;
            }
        }

        calmefen.Log.Info("开始领取邮件奖励: mail id=" + mailData.mid + " reward id=" + (mailData.reward != null ? mailData.reward.rewardID.ToString() : "null"));

        IPitayaService pitayaService = ModelInstance.Instance.pitayaService;
        IUser userService = ModelInstance.Instance.user;
        SaveUserSignal saveUserSerivce = ModelInstance.Instance.saveUser;
        ISettings settingsService = ModelInstance.Instance.settings;


        //体力类领取逻辑
        if (mailData.type == "heart") {
            // Heart mails are refused while energy is at or above maxEnergy or during an
            // unlimited-energy period, so the mail stays in the list instead of being used up.
            if (ModelInstance.Instance.user.energy >= ModelInstance.Instance.settings.maxEnergy || GlobalUtility.IsUnlimitEnergyTime()) {
                calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg {
                    viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.EnergyFull,
                    content = "heart_beyond_max"
                });
                if (onReceiveEndCallBack != null) {
                    onReceiveEndCallBack.Invoke(GlobalUtility.CheckGetRewardReturnStatus.EnergyOverLimit);
                }
                return;
            }
        }

        if (!mailData.isLocalMail) {
            // Taken before the asynchronous call; the reply handler removes the mail by this ID.
            string mailID = mailData.mid;

            pitayaService.deleteMail(mailData.mid, true, (json) => {
                try {
                    JSONNode node = JSON.Deserialize(json);
                    int status = 0;
                    if (node != null) {
                        status = node.GetInt("status");
                    }

                    // Local removal and the reward happen only after the server returns 200; if
                    // the mail is no longer in the local list, nothing is granted and UnKnown is
                    // reported.
                    if (status == 200) {
                        if (RemoveMailData(mailID)) {
                            OnReceiveAwardWithConfirm(mailData);

                            if (onReceiveEndCallBack != null) {
                                onReceiveEndCallBack.Invoke(GlobalUtility.CheckGetRewardReturnStatus.Success);
                            }

                            // Claiming an ask_heart mail also sends one heart back to its sender;
                            // the friend points, the save and the achievement events follow only
                            // if that send returns 200.
                            switch (mailData.type) {
                                case "ask_heart"://返送体力
                                    pitayaService.sendMail("heart", mailData.sender, 1, (jsonTemp) => {
                                        try {
                                            JSONNode nodeTemp = JSON.Deserialize(jsonTemp);
                                            int statusTemp = nodeTemp.GetInt("status");
                                            if (statusTemp == 200) {
                                                userService.friendPoint += settingsService.sendHeartFriendPoint;

                                                saveUserSerivce.Dispatch(true);

                                                this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Send_Energy, 1));
                                                this.InvokeEvent(new GameDataEventArgs.AchievementSaveArg());
                                            }
                                        } catch (System.Exception ex) {
                                            Alsanor.Hex4.Log.Warning("Failed to send energy: " + json, ex.Message);
                                        }
                                    });
                                    break;
                            }
                        } else {
                            if (onReceiveEndCallBack != null) {
                                onReceiveEndCallBack.Invoke(GlobalUtility.CheckGetRewardReturnStatus.UnKnown);
                            }
                        }
                    } else {
                        // A status other than 200 is only logged; no popup is shown and the
                        // callback is not called.
                        calmefen.Log.Error("MailMediator_UGUI OnReceiveRewardCallBack error: can't receive mail return status=" + status);
                    }
                } catch (System.Exception) {
                    // Any exception while handling the reply, including one thrown from the reward
                    // or callback code above, shows a connection-error popup.
                    calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg {
                        viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.ConnectionError,
                        content = "mail_receive_faild"
                    });
                }
            });
        } else {
            // Local mails need no server call, so removal, the reward and the callback all happen
            // before this method returns.
            if (RemoveMailData(mailData.mid)) {
                OnReceiveAwardWithConfirm(mailData);
                
                if (onReceiveEndCallBack != null) {
                    onReceiveEndCallBack.Invoke(GlobalUtility.CheckGetRewardReturnStatus.Success);
                }
            } else {
                if (onReceiveEndCallBack != null) {
                    onReceiveEndCallBack.Invoke(GlobalUtility.CheckGetRewardReturnStatus.UnKnown);
                }
            }
        }
    }

    /// <summary>
    /// Applies a claimed mail's reward and then refreshes the mail view on the mail's own tab; the
    /// refresh is raised even when the mail has no reward.
    /// </summary>
    private void OnReceiveAwardWithConfirm(MailData mailData) {
        IUser userService = ModelInstance.Instance.user;
        ISettings settingsService = ModelInstance.Instance.settings;
        IPitayaService pitayaService = ModelInstance.Instance.pitayaService;
        SaveUserSignal saveUserSerivce = ModelInstance.Instance.saveUser;

        if (mailData.reward != null) {
            // Local mail IDs are dropped from the stored local mail list; new-user local mail IDs
            // are appended with a trailing ';'.
            if (mailData.isLocalMail) {
                userService.RemoveLocalMail(mailData.mid);

                if (settingsService.IsNewUserLocalMail(mailData.mid)) {
                    userService.newUserGotLocalMails += mailData.mid + ";";
                }
            }

            RewardConfig.RewardInfo rewardInfo = mailData.reward;
            // The reward itself goes to whatever listens for RewardHandleArg; this method only
            // raises the event.
            this.InvokeEvent(new GameDataEventArgs.RewardHandleArg {
                rewardInfo = rewardInfo
            });

            if (!_isOneKeyRecieveAllReward) {
                calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg {
                    viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.GetRewardDetal,
                    content = rewardInfo.description,
                    propsIconName = rewardInfo.icon,
                    propsValue = rewardInfo.amount.ToString(),
                    propsInfo = rewardInfo
                });
            }

            calmefen.Log.Info("receive mail reward sucessful, mail id=" + mailData.mid + " reward type=" + mailData.reward.rewardType
                + " reward id=" + mailData.reward.rewardID + " count=" + mailData.reward.amount);

            saveUserSerivce.Dispatch(false);
        }
        this.InvokeEvent(new UIEventArgs.RefreshMailView {
            isFriendTab = mailData.isFriendMail
        });

    }

    /// <summary>
    /// Removes the mail with the given ID from the shared list and from the user's stored local
    /// mail IDs, and logs and returns false when no mail matches. The scan runs from the end and
    /// stops at the first hit, so if IDs repeat only the last entry is removed.
    /// </summary>
    private bool RemoveMailData(string mailID) {
        List<MailData> mailList = ModelInstance.Instance.pitayaService.mailDatas;
        for (int i = mailList.Count - 1; i >= 0; i--) {
            if (mailList[i].mid == mailID) {
                mailList.RemoveAt(i);
                ModelInstance.Instance.user.localMail.Remove(mailID);

                //刷新地图上邮箱未读消息数量
                if (EventManager.HasEventID<UIEventArgs.RefreshUnReadMailCountInMapScreen>()) {
                    this.InvokeEvent(new UIEventArgs.RefreshUnReadMailCountInMapScreen());
                }

                return true;
            }
        }

        calmefen.Log.Error("MailMediator_UGUI RemoveMailData error: can't find mail by mailID=" + mailID);

        return false;
    }

    /// <summary>
    /// 收集刷新邮件数据后的消息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="arg"></param>
    private void OnRefreshMailsDataCallBack(object sender, BaseEventArg arg) {
        IPitayaService pitayaService = ModelInstance.Instance.pitayaService;
        IUser userService = ModelInstance.Instance.user;
        ISettings settingsService = ModelInstance.Instance.settings;

        // The list is rebuilt only on status 200; a null node leaves the status at 0 and the
        // current list untouched. With status 200 but no data array, the list is cleared and ends
        // up holding only the stored local mails.
        pitayaService.getMailList((json) => {
            JSONNode node = JSON.Deserialize(json);
            int status = 0;
            if (node != null)
                status = node.GetInt("status");

            if (status == 200) {
                pitayaService.mailDatas.Clear();

                JSONArray data = node.GetCollection("data");
                MailData tmpData = null;
                string mailType = string.Empty;
                if (data != null) {
                    foreach (JSONNode item in data) {
                        mailType = item.GetString("type");

                        if ("reward" == mailType) {
                            // Reward mails are built from the local_mid string; an unknown keyword
                            // drops the mail. They stay server mails, deleted there when claimed.
                            tmpData = GetLocalMail(item.GetString("local_mid", "null"));

                            if (tmpData == null) {
                                continue;
                            }
                            tmpData.isLocalMail = false;
                        } else {
                            tmpData = new MailData();
                            tmpData.opened = item.GetBoolean("opened");
                            tmpData.sender = item.GetString("sender");
                            tmpData.senderName = string.Empty;
                            // ask_heart and heart mails are friend mails and every other type is a
                            // system mail; heart mails also get a fixed reward ID.
                            if ("ask_heart" == mailType || "heart" == mailType) {
                                tmpData.isFriendMail = true;
                                if ("heart" == mailType) {
                                    tmpData.reward = RewardConfig.GetRewardInfoByID(10000);
                                }
                            } else {
                                tmpData.isFriendMail = false;
                            }
                            tmpData.isLocalMail = false;

                            // add_friend_mail names arrive Base64-encoded and are decoded; other
                            // types use the name as sent.
                            JSONNode extra = item.GetNode("extra");
                            if (extra != null) {
                                tmpData.senderName = extra.GetString("name", string.Empty);

                                if ("add_friend_mail" == mailType) {
                                    tmpData.senderName = GlobalUtility.DecodeBase64(tmpData.senderName);
                                }

                                tmpData.senderHead = extra.GetInt("sender_head");
                            }

                            // A local-mail definition keyed by the mail type overrides the
                            // built-in description and icon and also supplies a reward, which
                            // replaces the heart reward set above.
                            LocalMailData localData = ModelInstance.Instance.localMailDic.GetMailByID(mailType);
                            if (localData == null) {
                                tmpData.desc = GetDescByType(mailType, tmpData.senderName);
                                tmpData.icon = GetIconByType(mailType);
                            } else {
                                RewardConfig.RewardInfo rewardInfo = RewardConfig.GetRewardInfoByID(localData.reward_id);
                                tmpData.desc = calmefen.Base.Localization.GetTextFormat(localData.desc_key, new object[]{
                                    tmpData.senderName
                                });
                                tmpData.icon = localData.icon;
                                tmpData.reward = rewardInfo;
                            }
                        }

                        // Set for both branches. For reward mails this replaces the local_mid
                        // string that GetLocalMail stored as mid with the server mail ID, which is
                        // the ID deleteMail later receives.
                        tmpData.type = mailType;
                        tmpData.mid = item.GetString("mid");
                        tmpData.time = item.GetInt("time");

                        pitayaService.mailDatas.Add(tmpData);
                    }
                }

                // Stored local mails are appended after the server mails and keep their raw stored
                // string as mid.
                AddAllLocalMail();

                if (tmpData != null && settingsService.IsNewUserLocalMail(tmpData.mid)) {
                    userService.newUserGotLocalMails += tmpData.mid + ";";
                }

                // Sorts newest first by time; SelectMailByType reads this list backwards, so the
                // lists it returns are oldest first.
                ModelInstance.Instance.pitayaService.mailDatas.Sort((MailData a, MailData b) => {
                    return (b.time).CompareTo(a.time);
                });

                // The flag goes to SelectMailByType, so true trims friend mails to
                // MAX_FRIEND_MAIL_COUNT and false trims system mails to MAX_SYSTEM_MAIL_COUNT.
                CheckMaxMailCount(true);
                CheckMaxMailCount(false);

                // The tab that opens follows the category of the newest mail.
                if (EventManager.HasEventID<UIEventArgs.RefreshMailView>()) {
                    this.InvokeEvent(new UIEventArgs.RefreshMailView {
                        isFriendTab = ShouldShowFriendTab()
                    });
                }

                //刷新地图上邮箱未读消息数量
                if (EventManager.HasEventID<UIEventArgs.RefreshUnReadMailCountInMapScreen>()) {
                    this.InvokeEvent(new UIEventArgs.RefreshUnReadMailCountInMapScreen());
                }
            }
        });
    }

    /// <summary>
    /// Drops the oldest mails of one category until it fits its cap: with a cap of 3 and 5 friend
    /// mails, the two oldest are removed. System mails are deleted on the server in one
    /// comma-separated deleteMail call, while friend mails are only removed from the user's stored
    /// local mails.
    /// </summary>
    private void CheckMaxMailCount(bool isLocalMail) {
        IPitayaService pitayaService = ModelInstance.Instance.pitayaService;
        IUser userService = ModelInstance.Instance.user;
        ISettings settingsService = ModelInstance.Instance.settings;

        string willDeleteMailsID = string.Empty;
        List<MailData> selectedMails = SelectMailByType(isLocalMail);
        int max = isLocalMail ? GlobalConstants.MAX_FRIEND_MAIL_COUNT : GlobalConstants.MAX_SYSTEM_MAIL_COUNT;
        if (selectedMails.Count <= max) {
            return;
        }

        while (selectedMails.Count > max) {
            MailData md = selectedMails[0];
            if (!md.isFriendMail) {
                if (!string.IsNullOrEmpty(willDeleteMailsID)) {
                    willDeleteMailsID += ",";
                }
                willDeleteMailsID += md.mid;
            } else {
                userService.RemoveLocalMail(md.mid);
            }

            selectedMails.RemoveAt(0);
            pitayaService.mailDatas.Remove(md);
        }

        if (!string.IsNullOrEmpty(willDeleteMailsID)) {
            // The server delete is queued on the main thread after one second instead of being
            // sent here; the local list is already trimmed by then.
            Loom.QueueOnMainThread(() => {
                pitayaService.deleteMail(willDeleteMailsID, true, null);
            }, 1.0f);
        }
    }

    /// <summary>
    /// Parses a local mail string of '&amp;'-separated fields: keyword, time, count, Base64
    /// description and reward param. Example: "k&amp;120&amp;5" gives keyword k, time 120 and
    /// reward amount 5, with the localized description from the definition. A missing time means 0,
    /// and empty count, description or param fields keep the defaults. A time or count that is not
    /// a number makes int.Parse throw, and an unknown keyword logs an error and returns null.
    /// </summary>
    private MailData GetLocalMail(string mid) {
        string[] localMidArray = mid.Split("&".ToCharArray());

        string keyWord = localMidArray[0];
        int timeTmp = localMidArray.Length >= 2 ? int.Parse(localMidArray[1]) : 0;
        int countTmp = 0;
        string descKey = string.Empty;
        string param = string.Empty;
        if (localMidArray.Length > 2 && !string.IsNullOrEmpty(localMidArray[2])) {
            countTmp = int.Parse(localMidArray[2]);
        }
        if (localMidArray.Length > 3 && !string.IsNullOrEmpty(localMidArray[3])) {
            descKey = localMidArray[3];
        }
        if (localMidArray.Length > 4 && !string.IsNullOrEmpty(localMidArray[4])) {
            param = localMidArray[4];
        }

        LocalMailData localData = ModelInstance.Instance.localMailDic.GetMailByID(keyWord);

        if (localData == null) {
            UnityEngine.Debug.LogError("GetLocalMail error: can't get local mail by key_word=" + keyWord);
            return null;
        }

        RewardConfig.RewardInfo rewardInfo = RewardConfig.GetRewardInfoByID(localData.reward_id);

        MailData md = new MailData();
        md.isFriendMail = false;
        md.isLocalMail = true;
        md.mid = mid;
        md.time = timeTmp;
        md.desc = !string.IsNullOrEmpty(descKey) ? GlobalUtility.DecodeBase64(descKey) : calmefen.Base.Localization.GetText(localData.desc_key, string.Empty);
        md.icon = localData.icon;
        md.reward = rewardInfo;
        // A count of zero or less keeps the configured reward amount.
        if (countTmp > 0) {
            md.reward.amount = countTmp;
        }
        if (!string.IsNullOrEmpty(param)) {
            md.reward.param = param;
        }

        return md;
    }

    /// <summary>
    /// Builds the description of a built-in mail type from the sender's name, adding a suffix to
    /// the name first when the language is Japanese. Types other than ask_heart, heart and
    /// add_friend_mail get an empty string.
    /// </summary>
    private string GetDescByType(string type, string name) {
        if (calmefen.Localization.GetCurrentLanguage() == UnityEngine.SystemLanguage.Japanese) {
            name += "さんから";
        }
        if (type == "ask_heart") {
            return calmefen.Base.Localization.GetTextFormat("mailbox_askenergy", new object[] { name });
        }
        if (type == "heart") {
            return calmefen.Base.Localization.GetTextFormat("mailbox_getenergy", new object[] { name });
        }
        if (type == "add_friend_mail") {
            return calmefen.Base.Localization.GetTextFormat("mail_addfriend_desc", new object[] { name });
        }

        return string.Empty;
    }

    private string GetIconByType(string type) {
        if (type == "ask_heart") {
            return string.Empty;
        }
        if (type == "heart") {
            return string.Empty;
        }
        if (type == "add_friend_mail") {
            return string.Empty;
        }

        return string.Empty;
    }


    /// <summary>
    /// Adds each stored local mail that parses; a null stored list adds nothing, and unknown
    /// keywords are skipped.
    /// </summary>
    private void AddAllLocalMail() {
        IUser userService = ModelInstance.Instance.user;
        List<string> localMailList = userService.localMail;
        IPitayaService pitayaService = ModelInstance.Instance.pitayaService;

        if (localMailList == null) {
            return;
        }

        foreach (string item in localMailList) {
            MailData md = GetLocalMail(item);

            if (md != null) {
                pitayaService.mailDatas.Add(md);
            }
        }
    }

    /// <summary>
    /// Returns a new list holding one category in reverse list order, so removing from it doesn't
    /// change mailDatas.
    /// </summary>
    private List<MailData> SelectMailByType(bool isFriendMail) {
        IPitayaService pitayaService = ModelInstance.Instance.pitayaService;

        List<MailData> mailList = new List<MailData>();
        for (int i = pitayaService.mailDatas.Count - 1; i >= 0; i--) {
            MailData md = pitayaService.mailDatas[i];
            if (md.isFriendMail == isFriendMail) {
                mailList.Add(md);
            }
        }

        return mailList;
    }

    /// <summary>
    /// Uses the category of the first mail, which after sorting is the newest; an empty list
    /// defaults to the friend tab.
    /// </summary>
    private bool ShouldShowFriendTab() {
        List<MailData> pitayaService = ModelInstance.Instance.pitayaService.mailDatas;
        bool shouldShowFriendTab = pitayaService.Count > 0 ? pitayaService[0].isFriendMail : true;

        return shouldShowFriendTab;
    }

}
