/*
 * Declares the client-server contract IPitayaService together with the callback type and the
 * social and friend enums it uses. Most request methods return void and take a RestfulCallback,
 * usually optional, that receives the raw JSON response string; many also take a netScout switch.
 * Alongside the requests, the interface exposes shared state such as server and current dates,
 * notices, friends and mail lists, plus login, receipt validation and user-data setup entry
 * points.
 */
using System;
 using System.Collections.Generic;
 using System.Linq.Expressions;
 using Alsanor.Hex4;
 using Pitaya.Services;
 using UnityEngine;
 using UnityEngine.UI;
 using PitayaUnity;
 using Alsanor.Foundation.Json;
 using SWorker;
using System.CodeDom.Compiler;

namespace Pitaya.Services
{
    /// <summary>
    /// Receives a response as a raw JSON string; any parsing happens inside the callback.
    /// </summary>
    public delegate void RestfulCallback(string json);

    /// <summary>
    /// None is declared last (5), so default(SocialType) is Twitter, not None.
    /// </summary>
    public enum SocialType{

        Twitter,
        Facebook,
        Line,
        Clipbord,
        Other,
        None,
    };

    public enum FriendType{
        AllFriend,//除合服外的
        InvitedFriend,//邀请好友
        Facebook_friend,//fb上的好友
        InternalFriend,//合服内的
        
    }

    public interface IPitayaService
    {
        /// <summary>
        /// Set-only, so callers can assign these signals but cannot read them through the
        /// interface; compare the get/set login signal further down.
        /// </summary>
        ServerCommunicationErrorSignal serverCommunicationErrorSignal { set; }
        ServerCommunicationSignal serverCommunicationSignal { set; }
        bool isOnCommunication{get;set;}
        JSONNode activityArray{get;set;}
        /// <summary>
        /// serverDate can be assigned, while nowDate is read-only and cannot be assigned through
        /// the interface.
        /// </summary>
        DateTime serverDate { get; set; }
        DateTime nowDate {get;}
        bool isServerConect{get;set;}
        float gameTimeOfLastSynServer{get;set;}
        Dictionary<int,Notice> allNotices {get;set;}
        List<int> matchNoticeList {get;set;}      
        List<int> matchNoticePopUp {get;set;}  
        List<FriendData> allFriends {get;set;}
        List<MailData> mailDatas {get;set;}
        /// <summary>
        /// Generic entry point taking a query string; callback and bodyList default to null and
        /// netScout to false, so a bare call_api(query) compiles.
        /// </summary>
        void call_api(string query, RestfulCallback callback = null,  List<System.Object> bodyList = null, bool netScout = false);
        void syncFBFriendIds(string fbids);
        void getRankList(int page,string cur_name,string cur_avatar,int cur_level,int cur_stars,string banner,RestfulCallback callback= null);
        void getFriendIdList(RestfulCallback callback = null);
        void getPlayersDataList(List<string> userIds, List<System.Object> userField = null, RestfulCallback callback = null);
        void inviteShare(SocialType socialType);
        /// <summary>
        /// Unlike most methods here, the callback comes first and is required.
        /// </summary>
        void getPlayerDatasByCode(RestfulCallback callback, string inviteCode, List<System.Object> dataList = null);
        void getInviteCode(RestfulCallback callback);
        void getInviteCount(RestfulCallback callback = null);
        void addFriendByCode(string inviteCode, bool isReturnList,RestfulCallback callback = null);
        void addFriendById(string friendID, bool isReturnList, RestfulCallback callback = null);
        void searchByCode(string inviteCode, RestfulCallback callback = null);
        void deleteFriend(string fids, bool isReturnList,RestfulCallback callback = null);
        void getLevelScore(int level, int count = 3, RestfulCallback callback = null);
        void sendMail(string sendType, string fids, int num = 1, RestfulCallback callback = null);
        void recieveMail(string mail_id, RestfulCallback callback = null);
        void deleteMail(string mail_id, bool isAcceptInvite = true, RestfulCallback callback = null);
        void getMailList(RestfulCallback callback = null);
        void getMailCount(RestfulCallback callback = null);
        void syncPlayerData(string userName, string avatar, int totalstars, int levels, int current_level, int level_stars, int level_score, int recieve_heart, int event_levels, string banner, RestfulCallback callback = null, bool netScout = false);
        void syncEcnomicLaw(EcnomicLawData data, string source, RestfulCallback callback = null);
        /// <summary>
        /// The result arrives through an Action&lt;Texture, string&gt; rather than a
        /// RestfulCallback; useVersion defaults to true.
        /// </summary>
        void loadTextureFile(string localfile, string remoteFile, Action<Texture, string> doneAction, bool useVersion = true);
        void getFBBind(string fb_id, RestfulCallback callback = null);
        void friendRequest(string friendID, RestfulCallback callback = null);
        void friendAccept(string friendID, RestfulCallback callback = null);
        /// <summary>
        /// pingServer, checkIn and getCheckIn default netScout to true, while call_api and the
        /// other methods with netScout default it to false.
        /// </summary>
        void pingServer(RestfulCallback callback = null, bool netScout = true);
        void checkIn(RestfulCallback callback = null, bool netScout = true);
        void getCheckIn(RestfulCallback callback = null, bool netScout = true);
        void eventCheckIn(RestfulCallback callback = null, bool netScout = false);
        void getActivitySwitch(RestfulCallback callback = null, bool netScout = false);
        void SyncActivityConfig();
        void getServerDate(RestfulCallback callback = null);
        DateTime DateTimeFromUnixTimestampMillis(long servertime);
        /// <summary>
        /// Takes a single string, matching RestfulCallback, so it can be passed directly as the
        /// getServerDate callback.
        /// </summary>
        void RespGetServerDate(string json);
        void GetUserIDs();
        void InitUserDataContext(IUser userParameter, SaveUserSignal saveUserParameter);
        void WriteToBucket();
        void CheckContinousLoginBonus();
        void RequestNoticeList();
        void ValidateReceipt(string productID, string transactionID, string receipt, string storeType, RestfulCallback callback = null);
        void PutSocialBindID(SocialData sData);
        void GameCenterSignin();
        void GooglePlaySignin();
        void SignOut();
        bool IsLoggedIn();
        /// <summary>
        /// Unlike the two signals above, this one has both a getter and a setter.
        /// </summary>
        SocialIDLoginStatusChangedSignal socialIDLoginStatusChangedSignal{ get; set;}
        PitayaUserIDData GetPitayaUserIDData();
        string GetInviteID();
        //获取关卡排行榜
        void GetLevelRankList(string rankType, int rankCount, int levelID, int activityID, RestfulCallback callback = null);
        //发送log
        void SendLogInfo(string category, List<System.Object> info, RestfulCallback callback = null, bool netScout = false);
        void ReadFromPlayer();
        void GetInviteFriendCount(RestfulCallback callback = null);
        /// <summary>
        /// Takes start and end times as strings; the interface fixes no format for them.
        /// </summary>
        void GetInviteFriendCountNew(string startTime, string endTime, RestfulCallback callback = null);
        #region 打点
        void GetLevelsProgress(RestfulCallback callback);
        #endregion
        void GetUserIDsDelay();

    }
}
