// Stand-in for UnityEngine (UnityWebRequestModule): UnityWebRequest with its handlers, sending real HTTP through HttpClient on a worker thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data;

        public byte[] data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// Always decodes as UTF-8 here, where Unity honours a charset named in the response
        /// Content-Type.
        /// </summary>
        public string text
        {
            get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); }
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler
    {
        internal byte[] m_Data;

        public byte[] data
        {
            get { return m_Data; }
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            m_Data = data;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest m_Request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            m_Request = request;
        }

        public override bool isDone
        {
            get { return m_Request.isDone; }
        }

        /// <summary>
        /// Jumps from 0 straight to 1 here, while Unity reports the progress in between.
        /// </summary>
        public override float progress
        {
            get { return m_Request.isDone ? 1f : 0f; }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation m_Operation;
        volatile bool m_IsDone;
        string m_Error;
        long m_ResponseCode;
        bool m_NetworkError;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        /// <summary>
        /// Seconds; 0 waits without limit.
        /// </summary>
        public int timeout { get; set; }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public bool isNetworkError
        {
            get { return m_IsDone && m_NetworkError; }
        }

        public bool isHttpError
        {
            get { return m_IsDone && !m_NetworkError && m_ResponseCode >= 400; }
        }

        public long responseCode
        {
            get { return m_IsDone ? m_ResponseCode : 0; }
        }

        public string error
        {
            get { return m_IsDone ? m_Error : null; }
        }

        /// <summary>
        /// Headers are read only when the request is sent, so a later call changes nothing here;
        /// Unity throws once the request has been sent.
        /// </summary>
        public void SetRequestHeader(string name, string value)
        {
            m_Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// A second call returns the first operation and sends nothing here, where Unity throws for
        /// a request already sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation == null)
            {
                m_Operation = new UnityWebRequestAsyncOperation(this);
                HttpRequestMessage message = BuildMessage();
                DownloadHandler download = downloadHandler;
                int seconds = timeout;
                Task.Run(() => Run(message, download, seconds));
            }
            return m_Operation;
        }

        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        public void Dispose()
        {
            m_Cancel.Cancel();
        }

        HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(method), Engine.ResolveUrl(url));
            if (uploadHandler != null && uploadHandler.data != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
            }
            foreach (KeyValuePair<string, string> header in m_Headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }

        async Task Run(HttpRequestMessage message, DownloadHandler download, int seconds)
        {
            using (var limit = CancellationTokenSource.CreateLinkedTokenSource(m_Cancel.Token))
            {
                if (seconds > 0)
                {
                    limit.CancelAfter(TimeSpan.FromSeconds(seconds));
                }
                try
                {
                    using (HttpResponseMessage response = await s_Client.SendAsync(message, limit.Token))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync(limit.Token);
                        if (download != null)
                        {
                            download.m_Data = body;
                        }
                        m_ResponseCode = (long)response.StatusCode;
                        if (m_ResponseCode >= 400)
                        {
                            m_Error = "HTTP/" + response.Version + " " + m_ResponseCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    Fail(m_Cancel.IsCancellationRequested ? "Request aborted" : "Request timeout");
                }
                catch (HttpRequestException e)
                {
                    var socket = e.InnerException as SocketException;
                    if (socket != null && socket.SocketErrorCode == SocketError.HostNotFound)
                    {
                        Fail("Cannot resolve destination host");
                    }
                    else if (socket != null)
                    {
                        Fail("Cannot connect to destination host");
                    }
                    else
                    {
                        Fail(e.Message);
                    }
                }
                catch (Exception e)
                {
                    Fail(e.Message);
                }
                finally
                {
                    message.Dispose();
                    m_IsDone = true;
                }
            }
        }

        void Fail(string error)
        {
            m_NetworkError = true;
            m_ResponseCode = 0;
            m_Error = error;
        }
    }
}
