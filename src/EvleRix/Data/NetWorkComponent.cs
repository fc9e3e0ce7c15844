/*
 * Sends HTTP requests to the analytics time and log endpoints as coroutines on a persistent
 * singleton object, and maps the replies onto callbacks. Only a body code of Success reaches the
 * success callback. TimestampExpire, or running out of retries, reaches the fail callback as a
 * serialized Error. One retry counter serves the whole instance. Init must run before Instance is
 * read, and SetDevelopment chooses between the development and staging URL pairs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Text;
using LitJson;
using ResponeCode = ResponseCodeType.ResponeCode;
namespace EvleRix.Data
{
    public class NetWorkComponent : MonoBehaviour
    {
        private static NetWorkComponent _instance;
        private const string c_StgTimeURL = "https://data.analytics.example/v2/time?sdk_version=";
        private const string c_StgLogURL = "https://data.analytics.example/v2/log";
        private const string c_DevTimeURL = "https://data-dev.analytics.example:6011/v2/time?sdk_version=";
        private const string c_DevLogURL = "https://data-dev.analytics.example:6011/v2/log";

        public static NetWorkComponent Instance { get { return _instance; } }

        public string LogURL { get { if (m_IsDev)return c_DevLogURL; return c_StgLogURL; } }

        public string TimeURL { get { if (m_IsDev)return c_DevTimeURL; return c_StgTimeURL; } }
        /// <summary>
        /// Each call creates another persistent GameObject and replaces _instance.
        /// </summary>
        public static NetWorkComponent Init()
        {
            GameObject netWorkComponent = new GameObject("NetWorkComponent");
            _instance =  netWorkComponent.AddComponent<NetWorkComponent>();
            DontDestroyOnLoad(netWorkComponent);
            return _instance;
        }
        /// <summary>
        /// Shared by every request and reset to 0 only by a successful reply. After retries run
        /// out, later failures go straight to the fail callback until some request succeeds.
        /// </summary>
        int m_RetrySendCount = 0;

        bool m_IsDev = false;

        public void SetDevelopment(bool isDev)
        {
            m_IsDev = isDev;
        }
        public void ServerTimeRequest(Action<String> successCallBack, Action<String> failCallBack, int skdVersion)
        {
            // The SDK version is appended to the time URL's query string; the GET carries no body.
            var fullUrl =  string.Format("{0}{1}", TimeURL, skdVersion);
            StartCoroutine(HttpRequest(fullUrl, null, "GET", successCallBack, failCallBack));

        }

        public void HttpPostRequest(String jsonStr, Action<String> successCallBack, Action<String> failCallBack)
        {

            StartCoroutine(HttpRequest(LogURL, jsonStr, "POST", successCallBack, failCallBack));

        }

        IEnumerator HttpRequest(String url, String jsonStr, String requestMethod, Action<String> successCallBack, Action<String> failCallBack, Dictionary<String, String> header = null)
        {
            using (UnityWebRequest request = new UnityWebRequest(url, requestMethod))
            {
                // A body is attached only to a POST with a non-empty string.
                if (!String.IsNullOrEmpty(jsonStr) && requestMethod == "POST")
                {
                    byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonStr);

                    request.uploadHandler = new UploadHandlerRaw(bodyRaw);
                }
                request.timeout = 15;

                request.downloadHandler = new DownloadHandlerBuffer();
                if (header != null)
                {
                    foreach (var item in header)
                    {
                        request.SetRequestHeader(item.Key, item.Value);
                    }

                }
                yield return request.Send();
                // Waits one more frame if the operation has not finished after the first yield.
                if (!request.isDone)
                {
                    yield return null;
                }
                // Two checks in turn: the HTTP status must be 200, then the JSON body's code field
                // chooses success, expiry, retry or a logged error.
                if (request.responseCode == (long)ResponeCode.Success)
                {
                    Debug.Log(request.downloadHandler.text);
                    JsonData obj = JsonMapper.ToObject(request.downloadHandler.text);
                    int code = (int)obj["code"];
                    if (code == (int)ResponeCode.Success)
                    {
                        m_RetrySendCount = 0;
                        if (successCallBack != null)
                            successCallBack(request.downloadHandler.text);
                    }
                    else if (code == (int)ResponeCode.TimestampExpire)
                    {
                        ProcessFailCallBack(code, request.downloadHandler.text, failCallBack);
                    }
                    else if (NeedRetryOfResponseCode(code))
                    {
                        // AppUnregister and VersionTooLow are excluded by NeedRetryOfResponseCode
                        // and only logged; any other non-success code, such as ParameterWrong, is
                        // retried.
                        yield return RetryRequest(jsonStr, url, requestMethod, request, successCallBack, failCallBack, header);
                    }
                    else
                    {
                        Debug.LogError(request.downloadHandler.text);
                    }
                }
                else
                {
                    yield return RetryRequest(jsonStr, url, requestMethod, request, successCallBack, failCallBack, header);

                }
            }
        }

        bool NeedRetryOfResponseCode(int code)
        {
            if (code == (int)ResponeCode.AppUnregister || code == (int)ResponeCode.VersionTooLow)
            {
                return false;
            }
            return true;
        }
        IEnumerator RetryRequest(String jsonStr, String url, String requestMethod, UnityWebRequest request, Action<String> successCallBack, Action<String> failCallBack, Dictionary<String, String> header)
        {
            // Retries while the counter is 0, 1 or 2. After the first failure it waits 3 s and
            // retries with the count at 1, then 2, then 3. A fourth failure finds 3 > 2 and
            // reports the last HTTP status and body. The nested HttpRequest is yielded, so the
            // caller resumes only after the retry chain ends.
            if (m_RetrySendCount <= 2 && m_RetrySendCount >= 0)
            {
                yield return new WaitForSeconds(3f);
                m_RetrySendCount++;
                yield return HttpRequest(url, jsonStr, requestMethod, successCallBack, failCallBack, header);
            }
            else if (m_RetrySendCount > 2)
            {
                ProcessFailCallBack((int)request.responseCode, request.downloadHandler.text, failCallBack);
            }
        }
        /// <summary>
        /// EventComponent parses this JSON back to read code and msg.
        /// </summary>
        void ProcessFailCallBack(int code, String errorMsg, Action<String> failCallBack)
        {
            var errorObj = new Error(code, errorMsg);

            if (failCallBack != null)
                failCallBack(JsonMapper.ToJson(errorObj));
        }

    }


}
