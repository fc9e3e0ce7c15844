/*
 * Component extension helpers that pass asset-bundle release requests on to UIManager and
 * HotUpdateDataCache; for auto-unload, the component is passed along with the path.
 */
using UnityEngine;
using calmefen;
using calmefen.Base;

public static class UIExtensionClass
{
    /// <summary>
    /// 默认将资源进行自动检测回收
    /// </summary>
    public static string AutoUnload(this UnityEngine.Component target, string pathAssetBundle, bool unloadAllLoadedObjects = true)
    {
        calmefen.UIManager.SetAutoUnloadAssetBundle(target, pathAssetBundle, unloadAllLoadedObjects);
        // Returns the same path, so the call can wrap a path argument inline.
        return pathAssetBundle;
    }

    /// <summary>
    /// 卸载ab对象
    /// </summary>
    public static bool UnloadAssetBundle(this UnityEngine.Component target, string pathAssetBundle, bool unloadAllLoadedObjects = true)
    {
        return calmefen.HotUpdateDataCache.UnloadAssetBundle(pathAssetBundle, unloadAllLoadedObjects);
    }
}
