/*
 * Reports analytics events from a Unity object that persists across scenes. Public methods fill
 * event objects from PermanentDataManager and give them to a shared static Sender under a tag.
 * Update sends a "tick" heartbeat every m_HeartInterval seconds and flushes every m_SendInterval
 * seconds. Nothing is flushed until a server timestamp arrives; until then Update asks for it
 * again every m_RequestTimeInterval seconds. Init must run before any instance method because it
 * creates s_Sender.
 */
using System;
using UnityEngine.Networking;
using UnityEngine;
using LitJson;
using ResponeCode = ResponseCodeType.ResponeCode;
namespace EvleRix.Data
{
	public class EventComponent: MonoBehaviour
	{
		
		[SerializeField]
		float m_HeartInterval = 30f;
		[SerializeField]
		float m_SendInterval = 10f;
		[SerializeField]
		float m_RequestTimeInterval = 30f;

        /// <summary>
        /// Static, so the component and the static methods share it. Only OnRequestTimeSuccess
        /// clears it, and nothing sets it back to true, so once the clock is synced no more
        /// timestamp requests are made.
        /// </summary>
        static bool s_WaitTimeStamp = true;
		float m_HeartCurrentTime = 0;
		float m_SendCurrentTime = 0;
		float m_RequestTimeCurrentTime = 0;
		/// <summary>
		/// Created by Init with the dev flag; every event method uses it.
		/// </summary>
		static Sender s_Sender = null;


		private static bool NetConnected{ get{ return Application.internetReachability != NetworkReachability.NotReachable;}}

        /// <summary>
        /// s_Sender must exist before RequestTimestamp uses it. The reply goes to a static
        /// callback, so it does not depend on the component attached afterwards.
        /// </summary>
        public static EventComponent Init(bool isDev)
        {
            s_Sender = new Sender(isDev);
            var eventComponent = new GameObject("EventComponent");
            DontDestroyOnLoad(eventComponent);
            RequestTimestamp();
            return eventComponent.AddComponent<EventComponent>();
        }
        /// <summary>
        /// Returns silently unless the clock is synced and the device is online. The error callback
        /// resyncs the clock when the server reports an expired timestamp, so the next flush uses
        /// the corrected time.
        /// </summary>
        public static void ProcessSendEvent()
        {
            try
            {
                if (!s_WaitTimeStamp && NetConnected)
                {

                    var dataManager = PermanentDataManager.Instance;
                    s_Sender.SendEvent(dataManager.GetAppSecret(), dataManager.GetAppKey(), dataManager.GetCurrentTimeStamp(), (String error) =>
                    {
                        // The error string is JSON for an Error. For TimestampExpire its msg is
                        // itself JSON holding data.timestamp, which becomes the new server time
                        // offset.
                        Error errorObj = JsonMapper.ToObject<Error>(error);
                        if (errorObj.code == (int)ResponeCode.TimestampExpire)
                        {
                            JsonData obj = JsonMapper.ToObject(errorObj.msg);
                            dataManager.SetTimeStamp((long)obj["data"]["timestamp"]);
                        }
                    });
                }

            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Shared account, level and device fields are filled first, then the purchase fields.
        /// </summary>
        public void Charge(string orderId, string itemID, double price, string currencyType, string paymentType)
        {
            var dataManager = PermanentDataManager.Instance;
            var chargeData = new ChargeEvent();
            chargeData = dataManager.SetEventCommonData(chargeData);
            chargeData.amount=price;
            chargeData.currency_type=currencyType;
            chargeData.iapid=itemID;
            chargeData.orderid=orderId;
            chargeData.payment_type=paymentType;

            s_Sender.CheckAndInitTagData("charge", chargeData, dataManager.GetSdkVersion());
        }
        /// <summary>
        /// The level is stored in PermanentDataManager before the event is built. SetLevelEvent
        /// writes the primary level into level, and the next lines overwrite it with the given
        /// level and type. An unknown levelType is not stored but is still reported.
        /// </summary>
        public void SetLevel(int level,string levelType)
        {
            var dataManager = PermanentDataManager.Instance;
            dataManager.SetLevel(level, levelType);
            var dataLevelEvent = new LevelEvent();
            dataLevelEvent = dataManager.SetLevelEvent(dataLevelEvent);
            dataLevelEvent.level = level;
            dataLevelEvent.level_type = levelType;
            s_Sender.CheckAndInitTagData("level", dataLevelEvent,dataManager.GetSdkVersion());
		}
        public void Device()
        {
            var dataManager = PermanentDataManager.Instance;
            DeviceEvent deviceEvent = new DeviceEvent();
            deviceEvent = dataManager.SetDeviceEvent(deviceEvent);
            s_Sender.CheckAndInitTagData("device", deviceEvent, dataManager.GetSdkVersion());
        }
		/// <summary>
		/// SetStartUpEvent uses up one sequence number per call, so the first startup event in a
		/// session carries 0.
		/// </summary>
		public void StartUp(string conversionKey)
        {
            var dataManager = PermanentDataManager.Instance;
            var startUpEvent = new StartUpEvent();
            startUpEvent = dataManager.SetStartUpEvent(startUpEvent);
            startUpEvent.key = conversionKey;
            s_Sender.CheckAndInitTagData("startup", startUpEvent, dataManager.GetSdkVersion());
		}

		/// <summary>
		/// itemAmount goes to quantity and alterQuantity to alter_quantity. The two booleans become
		/// "increase"/"decrease" and 1/0.
		/// </summary>
		public void Token(long itemAmount,bool isIncrease,string itemName,long alterQuantity,bool isFree)
        {
            var dataManager = PermanentDataManager.Instance;
            var tokenEvent = new TokenEvent();
            tokenEvent = dataManager.SetEventCommonData(tokenEvent);
            tokenEvent.tokenid = dataManager.GenerateTokenId();
            tokenEvent.key = "token";
            tokenEvent.quantity = itemAmount;
            tokenEvent.operate = isIncrease ? "increase" : "decrease";
            tokenEvent.alter_key = itemName;
            tokenEvent.alter_quantity = alterQuantity;
            tokenEvent.free = isFree ? 1 : 0;
            s_Sender.CheckAndInitTagData("token", tokenEvent, dataManager.GetSdkVersion());
		}
        /// <summary>
        /// Every identity and level value is written to PermanentDataManager before the event is
        /// built, because SetEventCommonData reads them back from there. OnResume relies on these
        /// stored values to send this event again.
        /// </summary>
        public void Login(string accountId, string accountType, string serverName, int level, int customizeLevel1, int customizeLevel2, int customizeLevel3, int customizeLevel4)
        {
            var dataManager = PermanentDataManager.Instance;
            dataManager.SetAccountID(accountId);
            dataManager.SetLevel(level, PermanentDataManager.c_Level1);
            dataManager.SetLevel(customizeLevel1, PermanentDataManager.c_Level2);
            dataManager.SetLevel(customizeLevel2, PermanentDataManager.c_Level3);
            dataManager.SetLevel(customizeLevel3, PermanentDataManager.c_Level4);
            dataManager.SetLevel(customizeLevel4, PermanentDataManager.c_Level5);
            dataManager.SetGameServer(serverName);
            dataManager.SetAccountType(accountType);
            var dataLoginEvent = new LoginEvent();
            dataLoginEvent = dataManager.SetEventCommonData(dataLoginEvent);
            dataLoginEvent.account = accountId;
            dataLoginEvent.account_type = accountType;
            s_Sender.CheckAndInitTagData("login", dataLoginEvent,dataManager.GetSdkVersion());
		}
        /// <summary>
        /// SetDeviceEvent returns the instance it was given, so the cast back to AccountDeviceEvent
        /// holds. It is sent under the same "device" tag as Device, with the stored account id
        /// added.
        /// </summary>
        public void AccountDevice()
        {
            var dataManager = PermanentDataManager.Instance;
            var accountDeviceEvent = new AccountDeviceEvent();
            accountDeviceEvent = (AccountDeviceEvent)dataManager.SetDeviceEvent(accountDeviceEvent);
            accountDeviceEvent.account = dataManager.GetAccountID();
            s_Sender.CheckAndInitTagData("device", accountDeviceEvent, dataManager.GetSdkVersion());

        }
        /// <summary>
        /// No failure callback is passed, so a failed request is retried only by Update once the
        /// interval has passed.
        /// </summary>
        static void RequestTimestamp()
        {
            s_Sender.RequestTimestamp(OnRequestTimeSuccess, null, PermanentDataManager.Instance.GetSdkVersion());
        }
        /// <summary>
        /// Clears the wait flag first so ProcessSendEvent's guard passes. It then stores the server
        /// offset and sends whatever queued up while waiting.
        /// </summary>
        static void OnRequestTimeSuccess(String responseData)
        {

            s_WaitTimeStamp = false;
            JsonData jsonData = JsonMapper.ToObject(responseData);
            PermanentDataManager.Instance.SetTimeStamp((int)jsonData["data"]["timestamp"]);
            ProcessSendEvent();
            
        }
        void HeartHeatRequest()
        {
            var dataManager = PermanentDataManager.Instance;
            var commonEvent = new CommonEvent();
            commonEvent = dataManager.SetEventCommonData(commonEvent);
            s_Sender.CheckAndInitTagData("tick", commonEvent, dataManager.GetSdkVersion());
        }

		/// <summary>
		/// Each timer adds deltaTime until it reaches its interval, fires on the next frame and
		/// restarts at 0. Example: with 0.5 s frames and a 10 s send interval, 20 frames bring the
		/// total to 10.0 and the 21st frame sends. The heartbeat and send timers run only after
		/// sync; the timestamp timer runs only before it.
		/// </summary>
		void Update()
		{
			if (!s_WaitTimeStamp)
			{
				if (m_HeartCurrentTime < m_HeartInterval)
				{
					m_HeartCurrentTime += Time.deltaTime;
				} 
				else
				{
					HeartHeatRequest();
					m_HeartCurrentTime = 0;
				}
				if (m_SendCurrentTime < m_SendInterval)
				{
					m_SendCurrentTime += Time.deltaTime;
				} 
				else
				{
					ProcessSendEvent();
					m_SendCurrentTime = 0;
				}

			} 
			else
			{
				if (m_RequestTimeCurrentTime < m_RequestTimeInterval)
				{
					m_RequestTimeCurrentTime += Time.deltaTime;
				} 
				else
				{
					RequestTimestamp();
					m_RequestTimeCurrentTime = 0;
				}
			}
		}

        void OnApplicationFocus(bool focusStatus)
        {
            if (focusStatus)
            {
                OnResume();
            }
            else
            {
                OnBackground();
            }
            
        }
        void OnApplicationQuit()
        {
            OnExit();
        }
        
        /// <summary>
        /// If an account id is stored, Login is sent again from the stored values so the server
        /// sees a new login after each resume. A heartbeat and a flush follow. SaveData runs even
        /// when offline or not yet synced.
        /// </summary>
        void OnResume()
        {
            var dataManager = PermanentDataManager.Instance;
            if (!s_WaitTimeStamp && NetConnected)
            {
                if (!String.IsNullOrEmpty(dataManager.GetAccountID())) {
                    Login(dataManager.GetAccountID(), dataManager.GetAcctounType(), dataManager.GetServerName(), dataManager.GetLevel(PermanentDataManager.c_Level1), dataManager.GetLevel(PermanentDataManager.c_Level2), dataManager.GetLevel(PermanentDataManager.c_Level3), dataManager.GetLevel(PermanentDataManager.c_Level4), dataManager.GetLevel(PermanentDataManager.c_Level5));
                }
                HeartHeatRequest();
                ProcessSendEvent();
            }
            s_Sender.SaveData();       
        }

        void OnBackground()
        {
            if (!s_WaitTimeStamp && NetConnected)
            {
                ProcessSendEvent();
            }
            s_Sender.SaveData();
        }

		void OnExit()
		{
			if (!s_WaitTimeStamp && NetConnected)
			{
				ProcessSendEvent();
			}
			s_Sender.SaveData();
        }
	}
}
