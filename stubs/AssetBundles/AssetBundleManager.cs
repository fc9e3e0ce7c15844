// Stand-in for Unity's AssetBundle Manager sample (AssetBundles): no bundles are built here, so assets come from the project's own assets, as in the sample's simulation mode.
using System;
using UnityEngine;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        static string s_BaseDownloadingURL;

        public static AssetBundleManifest AssetBundleManifestObject { get; set; }

        /// <summary>
        /// Bundles are read from this folder under the application's data folder.
        /// </summary>
        public static void SetSourceAssetBundleDirectory(string relativePath)
        {
            s_BaseDownloadingURL = Application.dataPath + relativePath;
        }

        /// <summary>
        /// With no bundles built there is no manifest to load, so there is nothing to wait for.
        /// </summary>
        public static AssetBundleLoadManifestOperation Initialize()
        {
            return null;
        }

        /// <summary>
        /// The asset "bundle/asset" from Resources, done at once; a missing prefab is a blank
        /// placeholder there. Null, with an error, when there is no such asset.
        /// </summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            UnityEngine.Object asset = Resources.Load(assetBundleName + "/" + assetName, type);
            if (asset == null)
            {
                Debug.LogError("There is no asset with name \"" + assetName + "\" in " + assetBundleName);
                return null;
            }
            return new AssetBundleLoadAssetOperationSimulation(asset);
        }

        /// <summary>
        /// Assets are never taken from loaded bundles, so there is no bundle to unload.
        /// </summary>
        public static void UnloadAssetBundle(string assetBundleName, bool unloadAllLoadedObjects)
        {
        }

        internal static string BundlePath(string assetBundleName)
        {
            return (s_BaseDownloadingURL ?? Application.dataPath + "/") + assetBundleName;
        }
    }

    /// <summary>
    /// Loads one asset from a bundle on disk; something must call Update until IsDone.
    /// </summary>
    public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
    {
        string m_AssetBundleName;
        string m_AssetName;
        string m_DownloadingError;
        Type m_Type;
        protected AssetBundleRequest m_Request;

        public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, Type type)
        {
            m_AssetBundleName = bundleName;
            m_AssetName = assetName;
            m_Type = type;
        }

        public override T GetAsset<T>()
        {
            return m_Request != null && m_Request.isDone ? m_Request.asset as T : null;
        }

        /// <summary>
        /// Reads the bundle and starts the asset request; false, as there is nothing more to
        /// do.
        /// </summary>
        public override bool Update()
        {
            if (m_Request != null || m_DownloadingError != null)
            {
                return false;
            }
            string path = AssetBundleManager.BundlePath(m_AssetBundleName);
            AssetBundle bundle = AssetBundle.LoadFromFile(path);
            if (bundle == null)
            {
                m_DownloadingError = "Failed to load AssetBundle " + m_AssetBundleName + " from " + path;
                Debug.LogError(m_DownloadingError);
                return false;
            }
            m_Request = bundle.LoadAssetAsync(m_AssetName, m_Type);
            return false;
        }

        public override bool IsDone()
        {
            return m_DownloadingError != null || (m_Request != null && m_Request.isDone);
        }
    }

    public static class Utility
    {
        /// <summary>
        /// The bundle folder name for the platform this runs on.
        /// </summary>
        public static string GetPlatformName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Windows";
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return "OSX";
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                default:
                    return "Linux";
            }
        }
    }
}
