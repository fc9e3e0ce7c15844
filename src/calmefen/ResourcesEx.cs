using System;
using System.IO;
using UnityEngine;
using calmefen.Base;

namespace calmefen
{
    /// <summary>
    /// Loads like Resources.Load, but a downloaded copy in the download folder wins. Downloaded
    /// files are text (.json, .txt, .bytes) and load as a TextAsset; every other asset comes from
    /// Resources.
    /// </summary>
    public static class ResourcesEx
    {
        public const string DEFAULT_PREFIX_PATH = "HotUpdate";

        static readonly string[] LOCAL_FILE_EXTENSIONS = { ".json", ".txt", ".bytes" };

        /// <summary>
        /// True when the path has a downloaded file or a text resource.
        /// </summary>
        public static bool ExistsResourcesOrLocal(string path)
        {
            return GetLocalFile(path) != null || Resources.Load(path, typeof(TextAsset)) != null;
        }

        public static UnityEngine.Object LoadResourcesOrLocal(string path, Type systemType = null)
        {
            if (systemType == null || systemType.IsAssignableFrom(typeof(TextAsset)))
            {
                string localFile = GetLocalFile(path);
                if (localFile != null)
                {
                    return new TextAsset(File.ReadAllText(localFile));
                }
            }
            // Resources paths carry no file extension.
            string resourcePath = Path.HasExtension(path) ? path.Substring(0, path.Length - Path.GetExtension(path).Length) : path;
            return systemType == null ? Resources.Load(resourcePath) : Resources.Load(resourcePath, systemType);
        }

        public static T LoadResourcesOrLocal<T>(string path) where T : UnityEngine.Object
        {
            return LoadResourcesOrLocal(path, typeof(T)) as T;
        }

        /// <summary>
        /// The downloaded file for a Resources path, or null.
        /// </summary>
        static string GetLocalFile(string path)
        {
            string localPath = FileHelper.GetDownloadPath().ContactPath(path);
            if (Path.HasExtension(path) && File.Exists(localPath))
            {
                return localPath;
            }
            for (int i = 0; i < LOCAL_FILE_EXTENSIONS.Length; ++i)
            {
                if (File.Exists(localPath + LOCAL_FILE_EXTENSIONS[i]))
                {
                    return localPath + LOCAL_FILE_EXTENSIONS[i];
                }
            }
            return null;
        }
    }
}
