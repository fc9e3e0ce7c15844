/*
 * Compares a server update list with the local copy, downloads each file whose md5 is new or
 * differs into a local root, and records progress, bytes and errors. CheckUpdate resets the
 * counters and starts the DownloadUpdate coroutine on the HotUpdateImportBehaviour from GameEntry;
 * the coroutine fetches the list, downloads changed files one at a time, rewrites the local list
 * with what arrived, then raises the event. HotUpdateImportInstance holds one static instance,
 * HotUpdateHelper reads and writes the "path md5" lists, and HotUpdateDataCache keeps loaded
 * objects by key until unloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using calmefen.Base;

namespace calmefen
{
    /// <summary>
    /// Downloads an update into the download folder. The server folder holds UPDATE_LIST_NAME, one
    /// "relative/path md5" a line; every file whose md5 differs from the local copy of the list is
    /// downloaded next to it. When the list cannot be fetched there is no update. At the end,
    /// completed or failed, an InitialSyncDataArg is raised.
    /// </summary>
    public class HotUpdateImportWWW
    {
        public const string UPDATE_LIST_NAME = "update_list.txt";
        const int TIME_OUT_SECONDS = 15;

        /// <summary>
        /// Stays false until the coroutine ends, and ends false if any file failed.
        /// </summary>
        bool _isCompleted;
        string _lastError = string.Empty;
        /// <summary>
        /// Zero until the remote list has been compared, and stays zero when nothing changed or no
        /// list came.
        /// </summary>
        int _totalCount;
        int _downloadedCount;
        long _downloadedBytes;
        DateTime _startTime;

        /// <summary>
        /// An empty localPath downloads into the folder ResourcesEx reads.
        /// </summary>
        public void CheckUpdate(string url, string localPath = "")
        {
            _isCompleted = false;
            _lastError = string.Empty;
            _totalCount = 0;
            _downloadedCount = 0;
            _downloadedBytes = 0;
            // The speed is averaged from here over the whole check, list fetch included.
            _startTime = DateTime.Now;
            string localRoot = string.IsNullOrEmpty(localPath) ? FileHelper.GetDownloadPath() : localPath;
            GameEntry.GetComponentInstance<HotUpdateImportBehaviour>().StartCoroutine(DownloadUpdate(url, localRoot));
        }

        public bool IsCompleted()
        {
            return _isCompleted;
        }

        public bool HasError()
        {
            return !string.IsNullOrEmpty(_lastError);
        }

        public string GetLastError()
        {
            return _lastError;
        }

        /// <summary>
        /// Downloaded files over the files to download, 1 once completed.
        /// </summary>
        public float GetDownloadResourceProgress()
        {
            // With nothing to download: 0 while waiting, 1 once done; a missing list sets no
            // error, so progress then reads 1.
            if (_totalCount == 0)
            {
                return _isCompleted ? 1f : 0f;
            }
            // 3 of 4 files gives 0.75.
            return (float)_downloadedCount / _totalCount;
        }

        public string GetDownloadSpeedFormatString()
        {
            // The 0.001 floor avoids dividing by zero. Example: 3,145,728 bytes over 2 s is
            // 1,572,864 B/s, shown as 1.5MB/s; 512,000 bytes over 2 s shows 250.0KB/s.
            double seconds = Math.Max((DateTime.Now - _startTime).TotalSeconds, 0.001);
            double bytesPerSecond = _downloadedBytes / seconds;
            if (bytesPerSecond >= 1024 * 1024)
            {
                return (bytesPerSecond / (1024 * 1024)).ToString("0.0") + "MB/s";
            }
            return (bytesPerSecond / 1024).ToString("0.0") + "KB/s";
        }

        IEnumerator DownloadUpdate(string url, string localRoot)
        {
            string remoteListText = null;
            using (UnityWebRequest request = CreateRequest(url.ContactPath(UPDATE_LIST_NAME)))
            {
                yield return request.SendWebRequest();
                // A failed list fetch is only a warning, so the check completes with nothing
                // downloaded.
                if (request.isNetworkError || request.isHttpError)
                {
                    Log.Warning("HotUpdateImportWWW CheckUpdate: no update list, url=" + url + " error=" + request.error);
                }
                else
                {
                    remoteListText = request.downloadHandler.text;
                }
            }
            if (remoteListText != null)
            {
                string localListPath = localRoot.ContactPath(UPDATE_LIST_NAME);
                Dictionary<string, string> localList = HotUpdateHelper.ReadList(localListPath);
                Dictionary<string, string> remoteList = HotUpdateHelper.ParseList(remoteListText);
                List<string> changedFiles = new List<string>();
                foreach (var item in remoteList)
                {
                    string localMD5;
                    // Files missing locally or with another md5 are queued; local entries absent
                    // from the remote list are kept.
                    if (!localList.TryGetValue(item.Key, out localMD5) || localMD5 != item.Value)
                    {
                        changedFiles.Add(item.Key);
                    }
                }
                _totalCount = changedFiles.Count;
                foreach (string file in changedFiles)
                {
                    using (UnityWebRequest request = CreateRequest(url.ContactPath(file)))
                    {
                        yield return request.SendWebRequest();
                        if (request.isNetworkError || request.isHttpError)
                        {
                            _lastError = "download " + file + " failed: " + request.error;
                            // The first failure stops the loop; files already written stay, and
                            // leaving the using block still disposes the request.
                            break;
                        }
                        byte[] data = request.downloadHandler.data;
                        string localFile = localRoot.ContactPath(file);
                        Directory.CreateDirectory(Path.GetDirectoryName(localFile));
                        File.WriteAllBytes(localFile, data);
                        _downloadedBytes += data.Length;
                        ++_downloadedCount;
                        // The entry changes only after its file is written, so a failed or skipped
                        // file keeps its old md5 and is fetched next time.
                        localList[file] = remoteList[file];
                    }
                }
                // Written even after a failure, so files that did arrive are not fetched again.
                HotUpdateHelper.WriteList(localListPath, localList);
            }
            _isCompleted = !HasError();
            // Raised in both outcomes; listeners tell them apart with IsCompleted and HasError.
            EventManager.InvokeEvent(this, new GameDataEventArgs.InitialSyncDataArg());
        }

        static UnityWebRequest CreateRequest(string url)
        {
            UnityWebRequest request = new UnityWebRequest(url, "GET");
            request.downloadHandler = new DownloadHandlerBuffer();
            request.timeout = TIME_OUT_SECONDS;
            return request;
        }
    }

    /// <summary>
    /// Runs the download coroutines.
    /// </summary>
    public class HotUpdateImportBehaviour : MonoBehaviour
    {
    }

    public static class HotUpdateImportInstance
    {
        static HotUpdateImportWWW _www = new HotUpdateImportWWW();

        public static HotUpdateImportWWW GetWWW()
        {
            return _www;
        }
    }

    public static class HotUpdateHelper
    {
        const string CONFIG_MAIN_NAME = "Configuration";

        /// <summary>
        /// Forgets the downloaded configuration: its files are deleted, so reads fall back to
        /// Resources, and dropped from the local list, so the next update fetches them again.
        /// </summary>
        public static void DeleteAssetbundleConfigMainMD5()
        {
            string localRoot = FileHelper.GetDownloadPath();
            string configFolder = localRoot.ContactPath(CONFIG_MAIN_NAME);
            if (Directory.Exists(configFolder))
            {
                Directory.Delete(configFolder, true);
            }
            string localListPath = localRoot.ContactPath(HotUpdateImportWWW.UPDATE_LIST_NAME);
            Dictionary<string, string> localList = ReadList(localListPath);
            List<string> configFiles = new List<string>();
            foreach (string file in localList.Keys)
            {
                // The separator is part of the prefix, so "ConfigurationOld/x" would not match
                // while "Configuration/x" does.
                if (file.StartsWith(CONFIG_MAIN_NAME + FileDefine.PATH_FLAG_SPLIT))
                {
                    configFiles.Add(file);
                }
            }
            // Keys are collected first because the dictionary cannot change while its keys are
            // enumerated.
            foreach (string file in configFiles)
            {
                localList.Remove(file);
            }
            WriteList(localListPath, localList);
        }

        internal static Dictionary<string, string> ParseList(string text)
        {
            Dictionary<string, string> list = new Dictionary<string, string>();
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; ++i)
            {
                // Removing empty entries accepts CRLF endings and repeated spaces: "ui/a.png
                // abc\r" gives ["ui/a.png", "abc"]. Lines with fewer than two parts are skipped,
                // extra parts ignored, and a repeated path keeps its last md5.
                string[] parts = lines[i].Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length >= 2)
                {
                    list[parts[0]] = parts[1];
                }
            }
            return list;
        }

        internal static Dictionary<string, string> ReadList(string path)
        {
            // A missing local list counts as empty, so a first update downloads every listed file.
            return File.Exists(path) ? ParseList(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        internal static void WriteList(string path, Dictionary<string, string> list)
        {
            List<string> lines = new List<string>();
            foreach (var item in list)
            {
                // Written in the "path md5" form ParseList reads back.
                lines.Add(item.Key + " " + item.Value);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines.ToArray());
        }
    }

    /// <summary>
    /// Objects read from the downloaded data, kept until unloaded.
    /// </summary>
    public static class HotUpdateDataCache
    {
        static Dictionary<string, UnityEngine.Object> _mapObjects = new Dictionary<string, UnityEngine.Object>();

        public static UnityEngine.Object Read(string path, string name)
        {
            string key = path.ContactPath(name);
            UnityEngine.Object obj;
            // An entry Unity reports as null, destroyed or never loaded, is loaded again instead
            // of returned.
            if (!_mapObjects.TryGetValue(key, out obj) || obj == null)
            {
                obj = ResourcesEx.LoadResourcesOrLocal(key);
                _mapObjects[key] = obj;
            }
            return obj;
        }

        public static void Unload()
        {
            _mapObjects.Clear();
        }

        /// <summary>
        /// Drops the objects read under the path, unloading them too when unloadAllLoadedObjects
        /// is set; false when there were none.
        /// </summary>
        public static bool UnloadAssetBundle(string path, bool unloadAllLoadedObjects)
        {
            List<string> keys = new List<string>();
            foreach (string key in _mapObjects.Keys)
            {
                // A plain prefix test: a path "ui" also matches keys under "ui2".
                if (key.StartsWith(path))
                {
                    keys.Add(key);
                }
            }
            foreach (string key in keys)
            {
                // Unloaded only when asked and still alive; the entry is removed either way.
                if (unloadAllLoadedObjects && _mapObjects[key] != null)
                {
                    Resources.UnloadAsset(_mapObjects[key]);
                }
                _mapObjects.Remove(key);
            }
            return keys.Count > 0;
        }
    }
}
