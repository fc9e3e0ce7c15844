// Stand-in for UnityEngine (CoreModule): the host's control of the engine - frame loop, lifecycle messages, destruction, scene hand-over and the network it reaches.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        sealed class SceneLoad
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        static string s_PersistentDataPath;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static int s_AssetMode;
        static readonly List<Component> s_Ticking = new List<Component>();
        static readonly List<Component> s_Deferred = new List<Component>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<SceneLoad> s_PendingLoads = new List<SceneLoad>();
        static int s_LoadDepth;

        public static string resourcesPath;
        public static string dataPath = AppContext.BaseDirectory;
        public static Action<string> sceneLoader;
        public static bool quitRequested;
        public static Action<LogType, string> logListener;
        public static bool logToConsole = true;
        /// <summary>
        /// Stays at this value unless the host changes it, whereas Unity's Application.version
        /// comes from the project's player settings.
        /// </summary>
        public static string version = "1.0.0";
        /// <summary>
        /// Stays at English unless the host changes it, whereas Unity's Application.systemLanguage
        /// reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>
        /// Starts as local-network reachability and changes only when the host sets it, whereas
        /// Unity's Application.internetReachability follows the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Where requests for hosts other than this machine go, the host's stand-in for the
        /// internet: with "http://127.0.0.1:8080", https://data.analytics.example/v2/log is sent
        /// to http://127.0.0.1:8080/v2/log. Null sends them out as they are.
        /// </summary>
        public static string serverAddress;

        public static string persistentDataPath
        {
            // Falls back to a folder under the system temp directory, unlike Unity, which uses a
            // per-platform application data folder.
            get { return s_PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "hex4", "persistent"); }
            set { s_PersistentDataPath = value; }
        }

        public static void RegisterPrefab(string resourcePath, Action<GameObject> build)
        {
            Assets.Register(resourcePath, build);
        }

        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            RunStarts();
            RunFixedUpdates();
            Tick(1);
            InvokeRunner.Run();
            CoroutineRunner.Resume(WaitKind.NextFrame);
            Tick(2);
            CoroutineRunner.Resume(WaitKind.EndOfFrame);
            RunPendingDestroys();
            RunPendingSceneLoads();
            s_Ticking.RemoveAll(c => c.m_Destroyed);
            s_Objects.RemoveAll(go => go.m_Destroyed);
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneNow(sceneName, LoadSceneMode.Single);
        }

        public static GameObject[] GetAllObjects()
        {
            return s_Objects.FindAll(go => !go.m_Destroyed).ToArray();
        }

        public static void SendMessageToAll(string message, object arg = null)
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour && !c.m_Destroyed)
                    {
                        Messages.Send(c, message, arg);
                    }
                }
            }
            if (message == "OnApplicationQuit" || (message == "OnApplicationPause" && true.Equals(arg)))
            {
                PlayerPrefs.Save();
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                MarkDestroyed(go);
            }
            foreach (Coroutine c in CoroutineRunner.s_Running)
            {
                c.m_Finished = true;
            }
            CoroutineRunner.s_Running.Clear();
            InvokeRunner.Clear();
            Assets.Reset();
            s_Objects.Clear();
            s_Ticking.Clear();
            s_Deferred.Clear();
            s_PendingDestroy.Clear();
            s_PendingLoads.Clear();
            s_LoadDepth = 0;
            s_AssetMode = 0;
            PlayerPrefs.s_Values = null;
            Time.Reset();
            Application.s_TargetFrameRate = -1;
            Screen.s_Orientation = ScreenOrientation.Portrait;
            quitRequested = false;
            serverAddress = null;
        }

        internal static string ResolveUrl(string url)
        {
            Uri uri;
            if (string.IsNullOrEmpty(serverAddress) || !Uri.TryCreate(url, UriKind.Absolute, out uri)
                || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) || uri.IsLoopback)
            {
                return url;
            }
            return serverAddress.TrimEnd('/') + uri.PathAndQuery;
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void Write(LogType type, string message)
        {
            Action<LogType, string> listener = logListener;
            if (listener != null)
            {
                listener(type, message);
            }
            if (logToConsole)
            {
                Console.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool started = false;
                foreach (Component c in s_Ticking.ToArray())
                {
                    if (!c.m_Started && c.IsAlive && c.IsEnabled && c.m_GameObject.activeInHierarchy)
                    {
                        c.m_Started = true;
                        started = true;
                        Messages.Call(c, Messages.Of(c.GetType()).start);
                    }
                }
                if (!started)
                {
                    return;
                }
            }
        }

        static void RunFixedUpdates()
        {
            int steps = 0;
            while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time + 1e-6)
            {
                // At most ten fixed steps run per Step, and any further backlog is dropped by
                // moving fixed time up to the current time; Unity instead bounds catch-up through
                // Time.maximumDeltaTime.
                if (++steps > 10)
                {
                    Time.s_FixedTime = Time.s_Time;
                    return;
                }
                Time.s_FixedTime += Time.s_FixedDeltaTime;
                float deltaTime = Time.s_DeltaTime;
                Time.s_DeltaTime = Time.s_FixedDeltaTime;
                Tick(0);
                Time.s_DeltaTime = deltaTime;
                CoroutineRunner.Resume(WaitKind.FixedUpdate);
            }
        }

        static void Tick(int which)
        {
            foreach (Component c in s_Ticking.ToArray())
            {
                if (!c.m_Started || !c.IsAlive || !c.IsEnabled || !c.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                LifeCycle life = Messages.Of(c.GetType());
                Messages.Call(c, which == 0 ? life.fixedUpdate : which == 1 ? life.update : life.lateUpdate);
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            GameObject go = c.m_GameObject;
            if (go.m_IsAsset)
            {
                return;
            }
            if (s_LoadDepth > 0)
            {
                s_Deferred.Add(c);
            }
            else if (go.activeInHierarchy)
            {
                AwakeAndEnable(c);
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!b.IsAlive || b.m_GameObject.m_IsAsset || !b.m_Awoken || !b.m_GameObject.activeInHierarchy)
            {
                return;
            }
            LifeCycle life = Messages.Of(b.GetType());
            if (b.m_Enabled && !b.m_EnableCalled)
            {
                if (s_LoadDepth > 0)
                {
                    s_Deferred.Add(b);
                    return;
                }
                b.m_EnableCalled = true;
                Messages.Call(b, life.onEnable);
            }
            else if (!b.m_Enabled && b.m_EnableCalled)
            {
                b.m_EnableCalled = false;
                Messages.Call(b, life.onDisable);
            }
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool wasActive)
        {
            if (go.m_IsAsset || go.m_Destroyed)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            if (active && !wasActive)
            {
                Activate(go);
            }
            else if (!active && wasActive)
            {
                Deactivate(go);
            }
        }

        static void AwakeAndEnable(Component c)
        {
            LifeCycle life = Messages.Of(c.GetType());
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (life.ticks)
                {
                    s_Ticking.Add(c);
                }
                Messages.Call(c, life.awake);
                if (!c.IsAlive || !c.m_GameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (c.IsEnabled && !c.m_EnableCalled)
            {
                c.m_EnableCalled = true;
                Messages.Call(c, life.onEnable);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                if (s_LoadDepth > 0)
                {
                    s_Deferred.Add(c);
                }
                else
                {
                    AwakeAndEnable(c);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.m_GameObject.activeInHierarchy)
                {
                    Activate(child.m_GameObject);
                }
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_EnableCalled)
                {
                    c.m_EnableCalled = false;
                    Messages.Call(c, Messages.Of(c.GetType()).onDisable);
                }
                var behaviour = c as MonoBehaviour;
                if (behaviour != null)
                {
                    CoroutineRunner.StopAll(behaviour);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    Deactivate(child.m_GameObject);
                }
            }
        }

        static bool IsProtectedAsset(Object obj)
        {
            var go = obj as GameObject;
            var component = obj as Component;
            if (component != null)
            {
                go = component.m_GameObject;
            }
            if (!ReferenceEquals(go, null) && go.m_IsAsset && s_AssetMode == 0)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return true;
            }
            return false;
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (IsProtectedAsset(obj))
            {
                return;
            }
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
        }

        static void RunPendingDestroys()
        {
            if (s_PendingDestroy.Count == 0)
            {
                return;
            }
            var due = new List<Object>();
            s_PendingDestroy.RemoveAll(p =>
            {
                if (p.Value > Time.s_Time)
                {
                    return false;
                }
                due.Add(p.Key);
                return true;
            });
            foreach (Object obj in due)
            {
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed || IsProtectedAsset(obj))
            {
                return;
            }
            var go = obj as GameObject;
            if (go != null)
            {
                if (!go.m_IsAsset)
                {
                    if (go.activeInHierarchy)
                    {
                        Deactivate(go);
                    }
                    SendOnDestroy(go);
                }
                Transform t = go.transform;
                if (t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                    t.m_Parent = null;
                }
                MarkDestroyed(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            var component = obj as Component;
            if (component != null && !ReferenceEquals(component.m_GameObject, null))
            {
                if (!component.m_GameObject.m_IsAsset)
                {
                    LifeCycle life = Messages.Of(component.GetType());
                    if (component.m_EnableCalled)
                    {
                        component.m_EnableCalled = false;
                        Messages.Call(component, life.onDisable);
                    }
                    var behaviour = component as MonoBehaviour;
                    if (behaviour != null)
                    {
                        CoroutineRunner.StopAll(behaviour);
                    }
                    if (component.m_Awoken)
                    {
                        component.m_Awoken = false;
                        Messages.Call(component, life.onDestroy);
                    }
                }
                component.m_GameObject.m_Components.Remove(component);
            }
            obj.m_Destroyed = true;
        }

        static void SendOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Awoken && !c.m_Destroyed)
                {
                    c.m_Awoken = false;
                    Messages.Call(c, Messages.Of(c.GetType()).onDestroy);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                SendOnDestroy(child.m_GameObject);
            }
        }

        internal static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                var behaviour = c as MonoBehaviour;
                if (behaviour != null)
                {
                    CoroutineRunner.StopAll(behaviour);
                }
            }
            foreach (Transform child in go.transform.m_Children)
            {
                MarkDestroyed(child.m_GameObject);
            }
        }

        internal static void QueueSceneLoad(string sceneName, LoadSceneMode mode, AsyncOperation operation)
        {
            s_PendingLoads.Add(new SceneLoad { name = sceneName, mode = mode, operation = operation });
        }

        static void RunPendingSceneLoads()
        {
            for (int queued = s_PendingLoads.Count; queued > 0 && s_PendingLoads.Count > 0; queued--)
            {
                SceneLoad load = s_PendingLoads[0];
                if (load.operation != null)
                {
                    // An async load reports 0.9 after one Step and activates on a later Step once
                    // allowed, whereas Unity's progress rises with real loading work, though it
                    // also halts at 0.9 while allowSceneActivation is false.
                    if (load.operation.m_Progress < 0.9f)
                    {
                        load.operation.m_Progress = 0.9f;
                        return;
                    }
                    if (!load.operation.allowSceneActivation)
                    {
                        return;
                    }
                }
                s_PendingLoads.RemoveAt(0);
                LoadSceneNow(load.name, load.mode);
                if (load.operation != null)
                {
                    load.operation.Complete();
                }
            }
        }

        static void LoadSceneNow(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in s_Objects.ToArray())
                {
                    if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                    {
                        DestroyNow(go);
                    }
                }
            }
            if (sceneLoader == null)
            {
                // Without a host loader, a Single load clears the old scene and leaves it empty
                // with only a warning, whereas Unity reports an error for a scene it cannot load.
                Debug.LogWarning("Engine.sceneLoader is not set: scene '" + sceneName + "' stays empty");
                return;
            }
            s_LoadDepth++;
            try
            {
                sceneLoader(sceneName);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_LoadDepth--;
            }
            while (s_LoadDepth == 0 && s_Deferred.Count > 0)
            {
                Component[] deferred = s_Deferred.ToArray();
                s_Deferred.Clear();
                foreach (Component c in deferred)
                {
                    if (c.IsAlive && !c.m_GameObject.m_IsAsset && c.m_GameObject.activeInHierarchy)
                    {
                        AwakeAndEnable(c);
                    }
                }
            }
        }
    }
}
