using System.IO;
using UnityEngine;

namespace calmefen.Base
{
    public static class FileDefine
    {
        public const string PATH_FLAG_SPLIT = "/";
    }

    public static class FileHelper
    {
        /// <summary>
        /// Joins two paths with exactly one separator, e.g. "a/" and "/b" give "a/b". An empty
        /// part gives the other part.
        /// </summary>
        public static string ContactPath(this string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1))
            {
                return path2;
            }
            if (string.IsNullOrEmpty(path2))
            {
                return path1;
            }
            return path1.TrimEnd('/', '\\') + FileDefine.PATH_FLAG_SPLIT + path2.TrimStart('/', '\\');
        }

        /// <summary>
        /// The folder under Application.persistentDataPath that holds the downloaded files.
        /// </summary>
        public static string GetDownloadPath()
        {
            return ContactPath(Application.persistentDataPath, ResourcesEx.DEFAULT_PREFIX_PATH);
        }

        /// <summary>
        /// The last level parts of the path, e.g. "a/b/c.mp3" with level 2 gives "b/c", or "b/c.mp3"
        /// when isIncludeExtension is set.
        /// </summary>
        public static string GetLastFileNameLevel(string path, string splitFlag, bool isIncludeExtension, int level)
        {
            string[] parts = path.Split(new string[] { splitFlag }, System.StringSplitOptions.None);
            int start = parts.Length > level ? parts.Length - level : 0;
            string result = string.Join(splitFlag, parts, start, parts.Length - start);
            if (!isIncludeExtension)
            {
                int dotIndex = result.LastIndexOf('.');
                if (dotIndex > result.LastIndexOf(splitFlag))
                {
                    result = result.Substring(0, dotIndex);
                }
            }
            return result;
        }

        public static void DeleteByUserPath(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public static bool isNumber(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            for (int i = 0; i < str.Length; ++i)
            {
                if (!char.IsDigit(str[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
