/*
 * Static public entry point of the SDK. Each call checks its arguments, throws an Exception with a
 * message on bad input, makes sure the EventComponent exists and then forwards the call to it.
 * Init must be called first; otherwise every other call throws "please call init method at first".
 * Level values are limited to 0 to 1000 inclusive.
 */
using UnityEngine;
using System;
namespace EvleRix.Data
{
    public class PitayaData
    {
        /// <summary>
        /// Created by InitComponent on the first call and reused by every later call.
        /// </summary>
        static EventComponent m_EventComponent = null;
        //api
        public static void Init(String appKey, String appSecret, String channel, String platform,bool isDev)
        {
            // A null or empty key or secret is rejected. A 16-character channel passes and a
            // 17-character one fails; a null channel fails at .Length. Credentials are stored
            // before InitComponent, which requires IsInited.
            try
            {
                if (String.IsNullOrEmpty(appKey)) {
                    throw new Exception("appid is null");
                }
                if (String.IsNullOrEmpty(appSecret))
                {
                    throw new Exception("appSecret is null");
                }
                if (channel.Length>16)
                {
                    throw new Exception("channel length must less than 16");
                }
                PermanentDataManager.Instance.Init(appKey,appSecret,channel,platform,isDev);
                InitComponent();
            }
            catch (Exception e)
            {

                throw e;
            }
        }
		public static void Login(String accountId, String accountType, String serverName, int level, int customizeLevel1 = 0, int customizeLevel2 = 0, int customizeLevel3 = 0, int customizeLevel4 = 0)
        {
            try
            {
                // Only accountId and the primary level are checked; custom levels go through
                // unchecked. The login event is sent before AccountDevice, so the account id is
                // already stored when the device event reads it.
                if (String.IsNullOrEmpty(accountId))
                {
                    throw new Exception("accountId is null");
                }
                if (level < 0 || level > 1000)
                {
                    throw new Exception("level out of range(0-1000)");
                }
                InitComponent();
				m_EventComponent.Login(accountId, accountType,serverName, level, customizeLevel1, customizeLevel2, customizeLevel3, customizeLevel4);
                m_EventComponent.AccountDevice();
            }
            catch (Exception e)
            {

                throw e;
            }
        }
		public static void Charge(String orderId, String itemID, double price, String currencyType, String paymentType)
        {
            try
            {
                // A price of 0 is accepted; currencyType and paymentType are not checked.
                if (String.IsNullOrEmpty(orderId))
                {
                    throw new Exception("orderId is null");
                }
                if (String.IsNullOrEmpty(itemID))
                {
                    throw new Exception("itemID is null");
                }
                if (price<0)
                {
                    throw new Exception("quantity Not less than 0");
                }
                InitComponent();
                m_EventComponent.Charge(orderId, itemID, price,currencyType,paymentType);
            }
            catch (Exception e)
            {

                throw e;
            }
        }
		public static void StartUp(String conversionKey)
        {
            try
            {
                // Only the conversion key is checked.
                if (String.IsNullOrEmpty(conversionKey))
                {
                    throw new Exception("conversionKey is null");
                }
                InitComponent();
                m_EventComponent.StartUp(conversionKey);
            }
            catch (Exception e)
            {

                throw e;
            }
        }
		public static void Token(long quantity, bool isIncrease,  string itemName, long itemAmount, bool isFree)
        {
            try
            {
                // quantity becomes the event's quantity and itemAmount its alter_quantity. Both
                // must be at least 0; itemName is not checked.
                if (quantity<0)
                {
                    throw new Exception("quantity Not less than 0");
                }
                if (itemAmount<0)
                {
                    throw new Exception("orderId Not less than 0");
                }
                InitComponent();
                m_EventComponent.Token(quantity, isIncrease, itemName, itemAmount, isFree);
            }
            catch (Exception e)
            {

                throw e;
            }
        }
        public static void Device()
        {
            try
            {
                InitComponent();
                m_EventComponent.Device();
            }
            catch (Exception e)
            {

                throw e;
            }
        }
        /// <summary>
        /// SetLevel and the four SetCustomizeLevel methods each update one slot and send a level
        /// event tagged with that slot's key. Example: SetCustomizeLevel2(5) stores 5 in custom
        /// level 2 and reports level 5 with level_type "level3".
        /// </summary>
        public static void SetLevel(int level)
        {
          
            try
            {
                if (level < 0 || level > 1000)
                {
                    throw new Exception("level out of range(0-1000)");
                }
                InitComponent();
                m_EventComponent.SetLevel(level, PermanentDataManager.c_Level1);
            }
            catch (Exception e)
            {

                throw e;
            }
          
        }
        public static void SetCustomizeLevel1(int level)
        {
           
            try
            {
                if (level < 0 || level > 1000)
                {
                    throw new Exception("level out of range(0-1000)");
                }
                InitComponent();
                m_EventComponent.SetLevel(level, PermanentDataManager.c_Level2);
            }
            catch (Exception e)
            {

                throw e;
            }
           
        }
        public static void SetCustomizeLevel2(int level)
        {
          
            try
            {
                if (level < 0 || level > 1000)
                {
                    throw new Exception("level out of range(0-1000)");
                }
                InitComponent();
                m_EventComponent.SetLevel(level, PermanentDataManager.c_Level3);
            }
            catch (Exception e)
            {

                throw e;
            }
           
        }
        public static void SetCustomizeLevel3(int level)
        {
           
            try
            {
                if (level < 0 || level > 1000)
                {
                    throw new Exception("level out of range(0-1000)");
                }
                InitComponent();
                m_EventComponent.SetLevel(level, PermanentDataManager.c_Level4);
            }
            catch (Exception e)
            {

                throw e;
            }
           
        }
        public static void SetCustomizeLevel4(int level)
        {
           
            try
            {
                if (level < 0 || level > 1000)
                {
                    throw new Exception("level out of range(0-1000)");
                }
                InitComponent();
                m_EventComponent.SetLevel(level, PermanentDataManager.c_Level5);
            }
            catch (Exception e)
            {

                throw e;
            }
           
        }
        /// <summary>
        /// Creates the component only once, using IsDev as read at that moment. It then refuses to
        /// go on until PermanentDataManager reports it was initialized.
        /// </summary>
        static void InitComponent()
        {
            if (m_EventComponent == null)
		    {
			    m_EventComponent = EventComponent.Init(PermanentDataManager.Instance.IsDev);
		    }
            if (!PermanentDataManager.Instance.IsInited)
            {
                throw new Exception("please call init method at first");
            }
        }
    }
}
