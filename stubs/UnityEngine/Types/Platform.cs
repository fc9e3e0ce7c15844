// Stand-in for UnityEngine (IMGUI, AndroidJNI, GameCenter/SocialPlatforms, WWW): debug GUI, Java bridge, local player and downloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;

        internal GUILayoutOption(string kind, float value)
        {
            this.kind = kind;
            this.value = value;
        }
    }

    // The debug OnGUI layer: nothing draws it and nothing can click it.
    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption("width", width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption("height", height);
        }
    }

    // The system clipboard is a string held by the process.
    public static class GUIUtility
    {
        static string s_SystemCopyBuffer = string.Empty;

        public static string systemCopyBuffer
        {
            get { return s_SystemCopyBuffer; }
            set { s_SystemCopyBuffer = value ?? string.Empty; }
        }
    }

    // This is not Android: there is no Java side, so calls do nothing and queries give the
    // type's default. Callers check the platform first.
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        internal string className { get; private set; }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return default(ReturnType);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return default(FieldType);
        }

        public void SetStatic<FieldType>(string fieldName, FieldType val)
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }

    // One local player stands in for the platform's sign-in; achievement progress stays in memory.
    public static class Social
    {
        private static readonly LocalPlayer _localUser = new LocalPlayer();
        private static readonly Dictionary<string, double> _progress = new Dictionary<string, double>();

        public static ILocalUser localUser
        {
            get { return _localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            lock (_progress)
            {
                _progress[achievementID] = progress;
            }
            if (callback != null)
            {
                // The callback runs before ReportProgress returns and always gets true; on a real
                // platform it can come later and report failure.
                callback(true);
            }
        }
    }

    // A download: file:// URLs are read from disk at once, http(s) ones on a worker thread.
    // Yield it in a coroutine to wait until it is done.
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient _client = new HttpClient();
        private volatile bool _done;
        private byte[] _bytes;
        /// <summary>
        /// Unity's WWW exposes this message as its error property; this stub has no such property.
        /// </summary>
        private string _error;

        public WWW(string url)
        {
            this.url = url;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    Finish(File.ReadAllBytes(new Uri(url).LocalPath), null);
                }
                catch (Exception e)
                {
                    Finish(null, e.Message);
                }
            }
            else if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                Task.Run(() => Download(Engine.ResolveUrl(url)));
            }
            else
            {
                Finish(null, "unsupported URL: " + url);
            }
        }

        private async Task Download(string address)
        {
            try
            {
                using (HttpResponseMessage response = await _client.GetAsync(address))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        private void Finish(byte[] data, string failure)
        {
            _bytes = data ?? new byte[0];
            _error = failure;
            _done = true;
        }

        public string url { get; private set; }

        public byte[] bytes
        {
            get { return _done ? _bytes : new byte[0]; }
        }

        public override bool keepWaiting
        {
            get { return !_done; }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    /// <summary>
    /// Unity's ILocalUser also declares authenticated, friends and underage; this one declares only
    /// Authenticate, so code holding the interface cannot read the sign-in state.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
    }

    internal sealed class LocalPlayer : ILocalUser
    {
        public bool authenticated { get; private set; }

        public string id
        {
            get { return authenticated ? "local-player" : "0"; }
        }

        public string userName
        {
            get { return authenticated ? "Player" : string.Empty; }
        }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds, and the callback gets true before Authenticate returns; on
            // a real platform it can fail or answer later.
            authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
