// Some callers import only calmefen.Base, so the manager is reachable without the calmefen using.
global using UIManager = calmefen.UIManager;

using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using calmefen.Base;

namespace calmefen
{
    /// <summary>
    /// Opens, hides and closes the UI views. The prefab of view T is
    /// UIManagerConfig.GetFullPrefabPath(T's name) under Resources; its instance goes under the
    /// layer node of its [UILayer] in one canvas that survives scene loads.
    ///
    /// The view's own methods are called by name, each taking the argument or nothing:
    /// OnUIInit and OnUIPreload once after it is made, OnUIOpen on the first open, OnUIResume when
    /// a view that already exists (shown or hidden) is opened again, OnUIHide on hide and
    /// OnUIClose before it is destroyed. Nothing is hidden or resumed by itself: a view stays
    /// shown under the ones opened above it until the game hides it. After each change the
    /// matching UIStateChangedArgs event is raised with the view's type name and object.
    /// </summary>
    public static class UIManager
    {
        const string RESOURCES_PREFIX = "Assets/Resources/";
        const string UI_ROOT_TAG = "UICanvas";

        class UIInfo
        {
            public Type type;
            public Component component;
            public bool isOpened;
            public List<KeyValuePair<string, bool>> autoUnloadAssetBundles;
        }

        static List<UIInfo> _listUIs = new List<UIInfo>();
        static Dictionary<int, Transform> _mapLayers = new Dictionary<int, Transform>();
        static Canvas _uiRoot;
        static Dictionary<string, MethodInfo> _mapMethods = new Dictionary<string, MethodInfo>();

        public static T OpenUI<T>(BaseEventArg arg = null) where T : Component
        {
            UILayerAttribute layer = GetLayerAttribute(typeof(T));
            UIInfo info = layer.allowedDuplicate ? null : FindInfo(typeof(T), null, true);
            bool isResume = info != null && info.isOpened;
            if (info == null)
            {
                info = CreateUI(typeof(T), layer, arg);
                if (info == null)
                {
                    return null;
                }
            }
            else
            {
                _listUIs.Remove(info);
                _listUIs.Add(info);
                info.component.gameObject.SetActive(true);
                info.component.transform.SetAsLastSibling();
            }

            info.isOpened = true;
            CallUIMethod(info, isResume ? "OnUIResume" : "OnUIOpen", arg);
            if (_listUIs.Contains(info))
            {
                if (isResume)
                {
                    RaiseStateChanged(new UIStateChangedArgs.OnUIResumeArg(), info);
                }
                else
                {
                    RaiseStateChanged(new UIStateChangedArgs.OnUIOpenArg(), info);
                }
            }
            return (T)info.component;
        }

        /// <summary>
        /// Makes the view hidden, without opening it, unless one of its type already exists.
        /// </summary>
        public static void PreloadUIOnlyOne<T>() where T : Component
        {
            if (FindInfo(typeof(T), null, true) != null)
            {
                return;
            }
            UIInfo info = CreateUI(typeof(T), GetLayerAttribute(typeof(T)), null);
            if (info != null)
            {
                info.component.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Closes the last opened view of type T; nothing happens when there is none.
        /// </summary>
        public static void CloseUI<T>(BaseEventArg arg = null) where T : Component
        {
            CloseUI(FindInfo(typeof(T), null, true), arg);
        }

        public static void CloseUITarget<T>(T target) where T : Component
        {
            CloseUI(FindInfo(typeof(T), target, true), null);
        }

        /// <summary>
        /// Hides the last opened view of type T that is shown; a hidden view stays as it is.
        /// </summary>
        public static void HideUI<T>(BaseEventArg arg = null) where T : Component
        {
            HideUI(FindInfo(typeof(T), null, false), arg);
        }

        public static void HideUITarget<T>(T target) where T : Component
        {
            HideUI(FindInfo(typeof(T), target, false), null);
        }

        /// <summary>
        /// The last opened view of type T, or null. Hidden views count only with includeInactive.
        /// </summary>
        public static T GetUIComponent<T>(bool includeInactive = true) where T : Component
        {
            UIInfo info = FindInfo(typeof(T), null, includeInactive);
            return info != null ? (T)info.component : null;
        }

        public static List<T> GetUIComponents<T>(bool includeInactive = true) where T : Component
        {
            List<T> result = new List<T>();
            foreach (UIInfo info in GetLiveInfos())
            {
                if (info.type == typeof(T) && (includeInactive || info.component.gameObject.activeSelf))
                {
                    result.Add((T)info.component);
                }
            }
            return result;
        }

        /// <summary>
        /// Every object with the tag under the UI canvas, inactive ones included.
        /// </summary>
        public static List<GameObject> GetUIGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            CollectWithTag(GetUIRootComponent().transform, tag, result);
            return result;
        }

        /// <summary>
        /// The canvas all views are under, made on first use and kept across scene loads.
        /// </summary>
        public static Canvas GetUIRootComponent()
        {
            if (_uiRoot == null)
            {
                _listUIs.Clear();
                _mapLayers.Clear();

                GameObject root = new GameObject("UIRoot");
                root.AddComponent<RectTransform>();
                root.tag = UI_ROOT_TAG;
                _uiRoot = root.AddComponent<Canvas>();
                GameObject uiCamera = GameObject.FindGameObjectWithTag("UICamera");
                if (uiCamera != null)
                {
                    _uiRoot.worldCamera = uiCamera.GetComponent<Camera>();
                }
                root.AddComponent<GraphicRaycaster>();
                UnityEngine.Object.DontDestroyOnLoad(root);
            }
            return _uiRoot;
        }

        /// <summary>
        /// The views made by the manager in the order they were last opened, the top one last.
        /// Hidden and preloaded views are left out unless includeHidden is set.
        /// </summary>
        public static List<Component> GetOpenUIs(bool includeHidden = false)
        {
            List<Component> result = new List<Component>();
            foreach (UIInfo info in GetLiveInfos())
            {
                if (includeHidden || info.component.gameObject.activeSelf)
                {
                    result.Add(info.component);
                }
            }
            return result;
        }

        /// <summary>
        /// The bundle is unloaded when the view holding the target closes.
        /// </summary>
        public static void SetAutoUnloadAssetBundle(Component target, string pathAssetBundle, bool unloadAllLoadedObjects)
        {
            foreach (UIInfo info in GetLiveInfos())
            {
                for (Transform t = target.transform; t != null; t = t.parent)
                {
                    if (t == info.component.transform)
                    {
                        if (info.autoUnloadAssetBundles == null)
                        {
                            info.autoUnloadAssetBundles = new List<KeyValuePair<string, bool>>();
                        }
                        info.autoUnloadAssetBundles.Add(new KeyValuePair<string, bool>(pathAssetBundle, unloadAllLoadedObjects));
                        return;
                    }
                }
            }
            Log.Warning("UIManager SetAutoUnloadAssetBundle error: target is in no open view, path=" + pathAssetBundle);
        }

        static UIInfo CreateUI(Type type, UILayerAttribute layer, BaseEventArg arg)
        {
            string path = UIManagerConfig.GetFullPrefabPath(type.Name);
            if (path.StartsWith(RESOURCES_PREFIX))
            {
                path = path.Substring(RESOURCES_PREFIX.Length);
            }
            GameObject prefab = ResourcesEx.LoadResourcesOrLocal<GameObject>(path);
            if (prefab == null || prefab.GetComponent(type) == null)
            {
                Log.Error("UIManager OpenUI error: no prefab with " + type.Name + " at " + path);
                return null;
            }

            GameObject go = UnityEngine.Object.Instantiate(prefab, GetLayer(layer.layerIndex), false);
            go.name = type.Name;
            go.transform.localScale = Vector3.one;
            go.transform.SetAsLastSibling();

            UIInfo info = new UIInfo() { type = type, component = go.GetComponent(type) };
            _listUIs.Add(info);
            CallUIMethod(info, "OnUIInit", arg);
            CallUIMethod(info, "OnUIPreload", arg);
            return info;
        }

        static void CloseUI(UIInfo info, BaseEventArg arg)
        {
            if (info == null)
            {
                return;
            }
            CallUIMethod(info, "OnUIClose", arg);
            _listUIs.Remove(info);
            RaiseStateChanged(new UIStateChangedArgs.OnUICloseArg(), info);
            UnityEngine.Object.Destroy(info.component.gameObject);
            if (info.autoUnloadAssetBundles != null)
            {
                foreach (KeyValuePair<string, bool> bundle in info.autoUnloadAssetBundles)
                {
                    HotUpdateDataCache.UnloadAssetBundle(bundle.Key, bundle.Value);
                }
            }
        }

        static void HideUI(UIInfo info, BaseEventArg arg)
        {
            if (info == null)
            {
                return;
            }
            CallUIMethod(info, "OnUIHide", arg);
            if (info.component != null)
            {
                info.component.gameObject.SetActive(false);
            }
            if (_listUIs.Contains(info))
            {
                RaiseStateChanged(new UIStateChangedArgs.OnUIHideArg(), info);
            }
        }

        /// <summary>
        /// The last opened view of the type, or the target itself; shown views only unless
        /// includeInactive.
        /// </summary>
        static UIInfo FindInfo(Type type, Component target, bool includeInactive)
        {
            List<UIInfo> infos = GetLiveInfos();
            for (int i = infos.Count - 1; i >= 0; --i)
            {
                UIInfo info = infos[i];
                if (info.type != type || (target != null && !ReferenceEquals(info.component, target)))
                {
                    continue;
                }
                if (includeInactive || info.component.gameObject.activeSelf)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Drops views destroyed by other means, and all of them once the canvas is gone.
        /// </summary>
        static List<UIInfo> GetLiveInfos()
        {
            if (_uiRoot == null)
            {
                _listUIs.Clear();
                _mapLayers.Clear();
            }
            _listUIs.RemoveAll(info => info.component == null);
            return _listUIs;
        }

        static UILayerAttribute GetLayerAttribute(Type type)
        {
            object[] attributes = type.GetCustomAttributes(typeof(UILayerAttribute), true);
            return attributes.Length > 0 ? (UILayerAttribute)attributes[0] : new UILayerAttribute();
        }

        /// <summary>
        /// The node of a layer, made on first use and placed among the other layer nodes by index.
        /// </summary>
        static Transform GetLayer(int layerIndex)
        {
            Transform root = GetUIRootComponent().transform;
            Transform layer;
            if (_mapLayers.TryGetValue(layerIndex, out layer) && layer != null)
            {
                return layer;
            }

            GameObject go = new GameObject("Layer_" + layerIndex);
            go.AddComponent<RectTransform>();
            layer = go.transform;
            layer.SetParent(root, false);
            Transform above = null;
            foreach (KeyValuePair<int, Transform> pair in _mapLayers)
            {
                if (pair.Key > layerIndex && pair.Value != null && (above == null || pair.Value.GetSiblingIndex() < above.GetSiblingIndex()))
                {
                    above = pair.Value;
                }
            }
            if (above != null)
            {
                layer.SetSiblingIndex(above.GetSiblingIndex());
            }
            _mapLayers[layerIndex] = layer;
            return layer;
        }

        static void CollectWithTag(Transform parent, string tag, List<GameObject> result)
        {
            if (parent.gameObject.CompareTag(tag))
            {
                result.Add(parent.gameObject);
            }
            for (int i = 0; i < parent.childCount; ++i)
            {
                CollectWithTag(parent.GetChild(i), tag, result);
            }
        }

        static void RaiseStateChanged(UIStateChangedArgs.OnUIStateChangedBaseArg arg, UIInfo info)
        {
            arg.uiKey = info.type.Name;
            arg.uiTarget = info.component.gameObject;
            EventManager.InvokeEvent(info.component, arg);
        }

        /// <summary>
        /// Calls the view's method of that name taking the argument or nothing, if it has one. An
        /// exception in it is logged, as for any engine message.
        /// </summary>
        static void CallUIMethod(UIInfo info, string methodName, BaseEventArg arg)
        {
            if (info.component == null)
            {
                return;
            }
            MethodInfo method = FindUIMethod(info.type, methodName);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(info.component, method.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        static MethodInfo FindUIMethod(Type type, string methodName)
        {
            string key = type.FullName + "." + methodName;
            MethodInfo found;
            if (_mapMethods.TryGetValue(key, out found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo withoutArg = null;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != methodName || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = m.GetParameters();
                    if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(typeof(BaseEventArg)))
                    {
                        found = m;
                        break;
                    }
                    if (parameters.Length == 0 && withoutArg == null)
                    {
                        withoutArg = m;
                    }
                }
            }
            found = found ?? withoutArg;
            _mapMethods[key] = found;
            return found;
        }
    }
}
