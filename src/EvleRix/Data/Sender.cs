/*
 * Queues tagged events per SDK version, caps the queue and posts it encrypted. CheckAndInitTagData
 * drops an event that duplicates a queued one or whose tag has used its allowance, trims the queue
 * at ten, then appends. SendEvent drains the queue into per-version groups. Each group gets a
 * timestamp and random nonce, is encrypted as JSON with XXTEA under the app secret, and is posted
 * through NetWorkComponent; a response with code 205 is resent once with the server's timestamp.
 * SaveData and LoadCacheData persist the queue in PlayerPrefs.
 */
namespace EvleRix.Data
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Xxtea;
    public class Sender
    {
        /// <summary>
        /// Total of events held across all version lists. It goes up on add and on cache load, and
        /// down as events are evicted or taken for sending.
        /// </summary>
        private int m_CurrentEventCount;

        /// <summary>
        /// Cap on events taken by one GetSendEvents call; the counter rises before the &lt; test,
        /// so at most 199 are taken.
        /// </summary>
        private const int c_MaxCountSendMsg = 200;

        /// <summary>
        /// Most events held at once and most entries read back from the cache; also passed as the
        /// length argument to GenerateCheckCodeStr.
        /// </summary>
        private const int c_MaxQueueCapacity = 10;

        /// <summary>
        /// PlayerPrefs key under which the queue is saved and loaded as a JSON array.
        /// </summary>
        private const string c_CacheSaveKey = "StasticCache";

        /// <summary>
        /// Queued events keyed by SDK version; each list is FIFO, with new events added at the back
        /// and eviction or sending taking from the front.
        /// </summary>
        private Dictionary<int, LinkedList<SdkVersionTagData>> m_SdkVersionOfEvents 
            = new Dictionary<int, LinkedList<SdkVersionTagData>>();

        /// <summary>
        /// Per-tag trigger counters; only tags present here can be queued.
        /// </summary>
        private Dictionary<string, SendTagDataLimit> m_TriggerCountLimit 
            = new Dictionary<string, SendTagDataLimit>();

        /// <summary>
        /// The limits must exist before any event is checked, and the cache is loaded last. Any
        /// exception, including one from a malformed cache, clears the saved cache so the next
        /// construction starts empty, then is rethrown with a generic message.
        /// </summary>
        public Sender(bool isDev)
        {
            try
            {
                NetWorkComponent netWorkComponent = NetWorkComponent.Init();
                netWorkComponent.SetDevelopment(isDev);
                InitEventSendLimitCount();
                LoadCacheData();
            }
            catch (Exception)
            {
                PlayerPrefs.SetString(c_CacheSaveKey, string.Empty);
                PlayerPrefs.Save();
                if (m_SdkVersionOfEvents == null)
                {
                    m_SdkVersionOfEvents = new Dictionary<int, LinkedList<SdkVersionTagData>>();
                }
                throw new Exception("cache statistic data formatter is error");
            }

        }

        /// <summary>
        /// Returns the queued record, or null for a duplicate or a refused tag. The duplicate check
        /// runs first and || short-circuits, so a rejected duplicate uses no trigger count.
        /// </summary>
        public SdkVersionTagData CheckAndInitTagData(string dataTag, object eventData, int sdkVersion)
        {

            if (FilterSameData(dataTag, eventData, sdkVersion) || !CheckTriggerCondition(dataTag))
            {
                return null;
            }
            else
            {
                WhenEventCountOverFlow(sdkVersion);
                var tagData = new SdkVersionTagData(dataTag, eventData, sdkVersion);
                AddEventAtLast(tagData, sdkVersion);
                m_CurrentEventCount++;
                return tagData;
            }

        }

        /// <summary>
        /// Removes one event once ten are held. It finds the lowest SDK version with any events; if
        /// that version is positive, its oldest event goes, otherwise the incoming version's oldest
        /// goes. Example: version 1 holds 4 and version 2 holds 6; adding to version 2 drops
        /// version 1's oldest, leaving 9 before the append.
        /// </summary>
        private void WhenEventCountOverFlow(int sdkVersion)
        {
            if (m_CurrentEventCount >= c_MaxQueueCapacity)
            {
                var sdkVersionTemp = int.MaxValue;
                foreach (var sdkVersionEvents in m_SdkVersionOfEvents)
                {
                    if (sdkVersionEvents.Key < sdkVersionTemp && sdkVersionEvents.Value.Count > 0)
                    {
                        sdkVersionTemp = sdkVersionEvents.Key;
                    }
                }

                if (sdkVersionTemp > 0 && sdkVersionTemp != int.MaxValue)
                {
                    m_SdkVersionOfEvents[sdkVersionTemp].RemoveFirst();
                    m_CurrentEventCount--;
                }
                else if(m_SdkVersionOfEvents[sdkVersion].Count > 0)
                {
                    m_SdkVersionOfEvents[sdkVersion].RemoveFirst();
                    m_CurrentEventCount--;
                }
            }
        }

        /// <summary>
        /// Events leave the queue before posting; after a failure they exist only in the retry
        /// built by OnRequestFail. Each version's group gets its own nonce and request, all sharing
        /// the caller's timestamp.
        /// </summary>
        public void SendEvent(string appSecret, string appKey, long timeStamp, Action<string> failCallBack)
        {

            var needSendEvents = GetSendEvents();
            if (needSendEvents.Count > 0 && needSendEvents != null)
            {
                foreach (var events in needSendEvents)
                {
                    var checkAndEventData = new CheckCodeData(timeStamp, events.Value,
                            PitayaDataUtils.GenerateCheckCodeStr(c_MaxQueueCapacity), events.Key);

                    var checkCode = XXTEA.EncryptToBase64String(LitJson.JsonMapper.ToJson(checkAndEventData), appSecret);
                    var sendData = new SendData(appKey, timeStamp, checkCode);
                    // The third argument's callback hands the response to OnRequestFail with this
                    // group's version and events.
                    NetWorkComponent.Instance.HttpPostRequest(
                        LitJson.JsonMapper.ToJson(sendData), null, (responseJson) =>
                        {
                            OnRequestFail(responseJson, appKey, appSecret, events.Key, events.Value, failCallBack);
                        });
                }
                // Limits apply per send cycle: once a non-empty batch goes out, every tag may be
                // queued again up to its maximum.
                ResetTriggerCount();
            }
        }
        public void RequestTimestamp(Action<string> successCallBack, Action<string> failCallBack, int sdkVersion)
        {
            NetWorkComponent.Instance.ServerTimeRequest(successCallBack, failCallBack, sdkVersion);
        }

        /// <summary>
        /// Flattens all lists into one JSON array, oldest first within each version, and overwrites
        /// the cache; each entry keeps tag, sdk_version and log, the fields LoadCacheData reads
        /// back.
        /// </summary>
        public void SaveData()
        {
            var cacheTagList = new List<SdkVersionTagData>();
            foreach (var sdkVersionTagDatas in m_SdkVersionOfEvents)
            {
                foreach (var tagData in sdkVersionTagDatas.Value)
                {
                    cacheTagList.Add(tagData);
                }
            }
            PlayerPrefs.SetString(c_CacheSaveKey, LitJson.JsonMapper.ToJson(cacheTagList));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Maximum accepted events per tag between sends; tags missing here are never queued.
        /// </summary>
        private void InitEventSendLimitCount()
        {

            m_TriggerCountLimit.Add(Tag.CHARGE_TAG, new SendTagDataLimit(1000));
            m_TriggerCountLimit.Add(Tag.DEVICE_TAG, new SendTagDataLimit(100));
            m_TriggerCountLimit.Add(Tag.LEVEL_TAG, new SendTagDataLimit(1000));
            m_TriggerCountLimit.Add(Tag.LOGIN_TAG, new SendTagDataLimit(100));
            m_TriggerCountLimit.Add(Tag.STARTUP_TAG, new SendTagDataLimit(1000));
            m_TriggerCountLimit.Add(Tag.TICK_TAG, new SendTagDataLimit(100));
            m_TriggerCountLimit.Add(Tag.TOKEN_TAG, new SendTagDataLimit(2000));
        }

        /// <summary>
        /// Moves events from the front of each version list into groups keyed by version, as
        /// TagData without the version, lowering the count for each. It stops at the 200th event,
        /// which stays queued with all after it.
        /// </summary>
        private Dictionary<int, List<TagData>> GetSendEvents()
        {
            var needSendData = new Dictionary<int, List<TagData>>();
            var count = 0;
            foreach (var sdkVersionEvent in m_SdkVersionOfEvents)
            {
                var eventCount = sdkVersionEvent.Value.Count;
                for (var i = 0; i < eventCount; i++)
                {
                    count++;
                    if (count < c_MaxCountSendMsg)
                    {
                        var tagData = sdkVersionEvent.Value.First.Value;
                        var tagDataForSend = new TagData(tagData.tag, tagData.log);
                        AddTagData(needSendData, tagDataForSend, sdkVersionEvent.Key);
                        m_CurrentEventCount--;
                        sdkVersionEvent.Value.RemoveFirst();
                    }
                    else
                    {
                        return needSendData;
                    }
                }
            }

            return needSendData;
        }

        /// <summary>
        /// For code 205, msg holds JSON whose data.timestamp replaces the old one; the same events
        /// get a fresh nonce and are posted once more with failCallBack as that request's callback,
        /// so a second failure is not retried.
        /// </summary>
        private void OnRequestFail(string responseJson, string appKey, string appSecret, int sdkVersion, List<TagData> sendEvents, Action<string> failCallBack)
        {
            var responseData = LitJson.JsonMapper.ToObject<Error>(responseJson);

            long timeStamp = 0L;
            if (responseData.code == 205)
            {
                var data = LitJson.JsonMapper.ToObject(responseData.msg);
                timeStamp = (long)data["data"]["timestamp"];
                var datProto = new CheckCodeData(timeStamp, sendEvents,
                Data.PitayaDataUtils.GenerateCheckCodeStr(c_MaxQueueCapacity), sdkVersion);
                var checkCode = XXTEA.EncryptToBase64String(LitJson.JsonMapper.ToJson(datProto), appSecret);
                var sendData = new SendData(appKey, timeStamp, checkCode);

                NetWorkComponent.Instance.HttpPostRequest(
                LitJson.JsonMapper.ToJson(sendData), null, failCallBack);
            }

            // Called with the first response even when a 205 retry has just been posted.
            if (failCallBack != null)
            {
                failCallBack(responseJson);
            }
        }

        /// <summary>
        /// Example: login allows 100, so the 101st login before a send is refused; unknown tags are
        /// always refused.
        /// </summary>
        private bool CheckTriggerCondition(string tag)
        {
            SendTagDataLimit type;
            if (m_TriggerCountLimit.TryGetValue(tag, out type))
            {
                if (type.m_TriggerCount >= type.m_MaxTriggerCount)
                {
                    return false;
                }

                type.m_TriggerCount++;
                return true;
            }

            return false;
        }

        private void ResetTriggerCount()
        {

            foreach (var item in m_TriggerCountLimit)
            {
                item.Value.m_TriggerCount = 0;
            }
        }

        /// <summary>
        /// Compares only with the first queued event of the same tag and returns that result.
        /// Example: with tick A then tick B queued, a new tick equal to B is compared with A only,
        /// found different and queued. Null data is never filtered.
        /// </summary>
        private bool FilterSameData(string tag, object data, int sdkVersion)
        {
            LinkedList<SdkVersionTagData> tagDataList;
            if (m_SdkVersionOfEvents.TryGetValue(sdkVersion, out tagDataList))
            {
                foreach (var item in tagDataList) 
                {
                    if (item.tag == tag && data != null && item != null)
                    {
                        switch (item.tag)
                        {
                            case Tag.CHARGE_TAG:
                                return EqualChargeEvent(item.log, data);

                            case Tag.DEVICE_TAG:
                                return EqualDeviceEvent(item.log, data);

                            case Tag.TICK_TAG:
                                return EqualCommonEvent(item.log, data);

                            case Tag.LEVEL_TAG:
                                return EqualLevelEvent(item.log, data);

                            case Tag.LOGIN_TAG:
                                return EqualLoginEvent(item.log, data);

                            case Tag.TOKEN_TAG:
                                return EqualTokenEvent(item.log, data);

                            case Tag.STARTUP_TAG:
                                return EqualStartUpEvent(item.log, data);
                        }
                    }
                }
                
            }



            return false;
        }

        /// <summary>
        /// Casts the new event to its type and uses that type's Equals against the queued payload;
        /// the six methods after it work the same way.
        /// </summary>
        private bool EqualTokenEvent(object compareData, object currentData)
        {
            var currentEvent = currentData as TokenEvent;
            return currentEvent.Equals(compareData);
        }

        private bool EqualCommonEvent(object compareData, object currentData)
        {
            var currentEvent = currentData as CommonEvent;
            return currentEvent.Equals(compareData);
        }

        private bool EqualLevelEvent(object compareData, object currentData)
        {
            var currentEvent = currentData as LevelEvent;
            return currentEvent.Equals(compareData);
        }

        private bool EqualLoginEvent(object compareData, object currentData)
        {
            var currentEvent = currentData as LoginEvent;
            return currentEvent.Equals(compareData);
        }

        private bool EqualChargeEvent(object compareData, object currentData)
        {
            var currentEvent = currentData as ChargeEvent;
            return currentEvent.Equals(compareData);
        }

        private bool EqualDeviceEvent(object compareData, object currentData)
        {
            var currentEvent = currentData as DeviceEvent;
            return currentEvent.Equals(compareData);
        }

        private bool EqualStartUpEvent(object compareData, object currentData)
        {
            StartUpEvent currentEvent = currentData as StartUpEvent;
            return currentEvent.Equals(compareData);
        }

        /// <summary>
        /// Reads at most the first ten cached entries; the rest are lost at the next SaveData. Each
        /// log is turned back into JSON and mapped to the event class its tag selects, so
        /// FilterSameData compares typed objects.
        /// </summary>
        private void LoadCacheData()
        {
            var data = PlayerPrefs.GetString(c_CacheSaveKey);
            if (m_SdkVersionOfEvents == null)
            {
                m_SdkVersionOfEvents = new Dictionary<int, LinkedList<SdkVersionTagData>>();
            }

            if (!string.IsNullOrEmpty(data))
            {
                var tagList = LitJson.JsonMapper.ToObject(data);
                var loadCount = tagList.Count;
                if (tagList.Count > c_MaxQueueCapacity)
                {
                    loadCount = c_MaxQueueCapacity;
                }

                for (var i = 0; i < loadCount; i++)
                {
                    var tagDataJson = LitJson.JsonMapper.ToJson(tagList[i]["log"]);
                    int sdkVersion = (int)tagList[i]["sdk_version"];
                    switch ((string)tagList[i]["tag"])
                    {

                        case Tag.CHARGE_TAG:
                            InitTagDataAndEnqueue<ChargeEvent>(Tag.CHARGE_TAG, tagDataJson, sdkVersion);
                            break;

                        case Tag.DEVICE_TAG:
                            InitTagDataAndEnqueue<DeviceEvent>(Tag.DEVICE_TAG, tagDataJson, sdkVersion);
                            break;

                        case Tag.TICK_TAG:
                            InitTagDataAndEnqueue<CommonEvent>(Tag.TICK_TAG, tagDataJson, sdkVersion);
                            break;

                        case Tag.LEVEL_TAG:
                            InitTagDataAndEnqueue<LevelEvent>(Tag.LEVEL_TAG, tagDataJson, sdkVersion);
                            break;

                        case Tag.LOGIN_TAG:
                            InitTagDataAndEnqueue<LoginEvent>(Tag.LOGIN_TAG, tagDataJson, sdkVersion);
                            break;

                        case Tag.STARTUP_TAG:
                            InitTagDataAndEnqueue<StartUpEvent>(Tag.STARTUP_TAG, tagDataJson, sdkVersion);
                            break;

                        case Tag.TOKEN_TAG:
                            InitTagDataAndEnqueue<TokenEvent>(Tag.TOKEN_TAG, tagDataJson, sdkVersion);
                            break;
                       
                    }
                    m_CurrentEventCount++;
                }
            }
        }

        /// <summary>
        /// Appends without touching m_CurrentEventCount; LoadCacheData counts each entry itself.
        /// </summary>
        private void InitTagDataAndEnqueue<T>(string tag, string json, int sdkVersion) where T : class ,new()
        {
            var eventData = LitJson.JsonMapper.ToObject<T>(json);
            var tagData = new SdkVersionTagData(tag, eventData, sdkVersion);
            AddEventAtLast(tagData, sdkVersion);
        }

        private void AddEventAtLast(SdkVersionTagData tagData, int sdkVersion)
        {
            LinkedList<SdkVersionTagData> tagDatas;
            if (!m_SdkVersionOfEvents.TryGetValue(sdkVersion, out tagDatas))
            {
                tagDatas = new LinkedList<SdkVersionTagData>();
                m_SdkVersionOfEvents.Add(sdkVersion, tagDatas);
            }
            tagDatas.AddLast(tagData);
        }
        private void AddTagData(Dictionary<int, List<TagData>> needSendData, TagData tagData, int sdkVersion)
        {
            List<TagData> tagDatas;
            if (needSendData.TryGetValue(sdkVersion, out tagDatas))
            {
                tagDatas.Add(tagData);
            }
            else
            {
                tagDatas = new List<TagData> ();
                tagDatas.Add(tagData);
                needSendData.Add(sdkVersion, tagDatas);
            }
        }
    }

    /// <summary>
    /// Payload that is serialized and XXTEA-encrypted; LitJson names the keys after these fields,
    /// so renaming one changes the payload.
    /// </summary>
    public class CheckCodeData
    {
        public CheckCodeData(long timeStamp, List<TagData> logData, string checkCode, int sdkVersion)
        {
            this.timestamp = timeStamp;
            this.events = logData;
            this.nonce = checkCode;
            this.sdk_version = sdkVersion;
        }

        public long timestamp;

        public List<TagData> events;

        /// <summary>
        /// Random GUID prefix, made anew for every request including retries.
        /// </summary>
        public string nonce;

        public int sdk_version;
    }
}
