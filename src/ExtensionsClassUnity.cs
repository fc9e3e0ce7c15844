using calmefen;

public static class ExtensionsClassUnity
{
    /// <summary>
    /// Releases what was loaded from the bundle at path, the loaded objects too when
    /// unloadAllLoadedObjects is set.
    /// </summary>
    public static void UnloadAssetBundleResources(string path, bool unloadAllLoadedObjects)
    {
        HotUpdateDataCache.UnloadAssetBundle(path, unloadAllLoadedObjects);
    }
}
