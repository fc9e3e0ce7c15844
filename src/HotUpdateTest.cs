/*
 * An IMGUI test panel whose buttons load the "Loading" scene asynchronously, instantiate an avatar
 * prefab through ResourcesEx, and tear down loaded objects. Download callbacks copy progress and
 * speed from a HotUpdateImportWWW instance into NGUI labels. Read callbacks fetch assets from
 * HotUpdateDataCache by path and name. Spawned instances are kept in _readPrefab and _readSpine so
 * Cleanup can destroy them before unloading the cache.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using calmefen.Base;
using calmefen;

public class HotUpdateTest : MonoBehaviour
{
    public string PrefabPath;
    public string SpinePath;
    public string SpineName;
    /// <summary>
    /// 超大数据的文件名
    /// </summary>
    public string UserFilePath;
    public string UserFileName;
    public string UserFileName2;
    public bool BakeObjects;
    public GameObject NGUIRoot;
    public UILabel LabelProgressPrecision;  //精确进度
    public UILabel LabelProgressImprecise;  //粗糙进度
    public UILabel LabelDownloadSpeed;
    /// <summary>
    /// Created with the component and queried for progress, speed, completion and error state.
    /// </summary>
    HotUpdateImportWWW _updateServer = new HotUpdateImportWWW();

    public string UrlVersion = string.Empty;

    private GameObject _readPrefab;
    private GameObject _readSpine;

    void OnGUI()
    {
        float width = 120;
        float height = 30;
        // Scales the base size fourfold, so the sized buttons are 480 by 120.
        width *= 4f;
        height *= 4f;

        if(GUILayout.Button("Check Update", GUILayout.Width(width), GUILayout.Height(height)))
        {
        }

        if (GUILayout.Button("LoadScene", GUILayout.Width(width), GUILayout.Height(height)))
        {
            SceneManager.LoadSceneAsync ("Loading");
        }

        // Takes no size options, so it gets the default layout size.
        if (GUILayout.Button("tmp"))
        {
            var tmp = calmefen.ResourcesEx.LoadResourcesOrLocal("Prefabs/Avatar/3001");
            Instantiate(tmp);
        }

        if (GUILayout.Button("Cleanup", GUILayout.Width(width), GUILayout.Height(height)))
        {
            // Each instance is destroyed only if present and then cleared, so pressing Cleanup
            // again skips it.
            if(null != _readPrefab)
            {
                Destroy(_readPrefab);
                _readPrefab = null;
            }
            if (null != _readSpine)
            {
                Destroy(_readSpine);
                _readSpine = null;
            }
            // Runs after the instances are destroyed, whether or not any existed.
            HotUpdateDataCache.Unload();
        }
    }
    private void OnDownloadDataCallBack()
    {
        LabelProgressPrecision.text = _updateServer.GetDownloadResourceProgress().ToString();
        LabelDownloadSpeed.text = "Speed:" + _updateServer.GetDownloadSpeedFormatString();

        // Completion and error are checked separately, so one call can both continue loading and
        // log an error.
        if (_updateServer.IsCompleted())
        {
            OnLoadPrefabByMemoryCallBack();
        }
        if (_updateServer.HasError())
        {
            Debug.LogError(string.Format("download data time out"));
        }
    }
    //读取内存中的预制
    private void OnLoadPrefabByMemoryCallBack()
    {
        if(string.IsNullOrEmpty(PrefabPath))
        {
            return;
        }
    }
    //读取内存中的动画
    private void OnLoadSpineByMemoryCallBack()
    {
        UnityEngine.Object o = HotUpdateDataCache.Read(SpinePath, SpineName);
        // The cast gives null if the read object is not a GameObject.
        _readSpine = Instantiate(o) as GameObject;
        UnityHelper.ResetShader(_readSpine);
        // Parents the instance under NGUIRoot.
        UnityHelper.ChangeParentLocalPosition(_readSpine, NGUIRoot);
    }
    //读取超大数据
    private void OnLoadLargeFileByMemoryCallBack()
    {
        // Each result stays null when its file name is empty, and the log then shows it as empty.
        UnityEngine.Object o = null;
        UnityEngine.Object o2 = null;
        if(!string.IsNullOrEmpty(UserFileName))
        {
            o = HotUpdateDataCache.Read(UserFilePath, UserFileName);
        }
        if(!string.IsNullOrEmpty(UserFileName2))
        {
            o2 = HotUpdateDataCache.Read(UserFilePath, UserFileName2);
        }
        Debug.Log(string.Format("load large file obj={0}", o));
        Debug.Log(string.Format("load large file obj2={0}", o2));
    }
}
