/*
 * Singleton that loads the asset bundle manifest on Start and, when asked, preloads a fixed set of
 * effect prefabs into a PoolManager spawn pool. Each effect is keyed as "bundle|asset".
 * InstantiateGameObjectAsync loads each effect and stores an inactive instance in a map under its
 * key. InitPuzzleEffectPrefabPool then registers those instances as pool prefabs with preload
 * counts. Spawn, Despawn and HasPrefabPool work on that pool, and Clear removes the pool and the
 * cached instances and unloads their bundles. Theme widgets use a separate cache of prefabs loaded
 * by path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using calmefen;
using AssetBundles;

public class GameObjectAndAssetBundleManager : MonoBehaviour {
    /// <summary>
    /// The same name is used to create the pool and, in Clear, to destroy it through
    /// PoolManager.Pools.
    /// </summary>
    public const string PUZZLE_EFFECT_SPAWN_POOL = "PuzzleEffect";
    private   SpawnPool puzzleEffectSpawnPool;
    /// <summary>
    /// Set in Awake, so it stays null until an instance has woken, and the last one to wake wins.
    /// </summary>
    private static GameObjectAndAssetBundleManager _instance = null;

    /// <summary>
    /// False while InitPuzzleEffectSpawnPool runs and true once every pool has been registered;
    /// callers can poll it.
    /// </summary>
    public bool isPuzzleEffectPreloadOK = false;

    /// <summary>
    /// Holds inactive instantiated copies, not the bundle assets themselves, keyed "bundle|asset".
    /// They serve as pool prefabs and as the results of GetPrefab.
    /// </summary>
    Dictionary<string, GameObject> _assetBundlePath_prefab_map = new Dictionary<string, GameObject>();

    #region EffectResources
    /// <summary>
    /// Each key is split at '|' into a bundle name and an asset name, and each value is the pool's
    /// preload amount. For example, "bomb_idle|bomb_idle" gives bundle bomb_idle, asset bomb_idle
    /// and 2 preloaded copies. Asset names may differ in case from the bundle name, as in
    /// "flyitem|FlyItem".
    /// </summary>
    Dictionary<string, int> preloadAssetBundle = new Dictionary<string, int>()
    {
        { "stage_gem_green_dissolve|stage_gem_green_dissolve", 5},
        { "stage_gem_orange_dissolve|stage_gem_orange_dissolve", 5},
        { "stage_gem_pink_dissolve|stage_gem_pink_dissolve", 5},
        { "stage_gem_white_dissolve|stage_gem_white_dissolve", 5},
        { "stage_gem_yellow_dissolve|stage_gem_yellow_dissolve", 5},
        { "stage_gem_purple_dissolve|stage_gem_purple_dissolve", 5},
        //===== v1.0.4加入 
        { "bullet_idle|bullet_idle", 2 },
        { "bullet_trigger|bullet_trigger", 2 },
        { "line_exploding|line_exploding", 2 },

        { "bomb_idle|bomb_idle", 2 },
        { "bomb_trigger|bomb_trigger", 2 },
        { "bomb_exploding_particle|bomb_exploding_particle", 2 },

        { "doublebomb_idle|doublebomb_idle", 2 },
        { "doublebomb_trigger|doublebomb_trigger", 2 },
        { "double_bomb_exploding_particle|double_bomb_exploding_particle", 2 },

        { "bomb_3_idle|bomb_3_idle", 2 },
        { "tri_bomb_exploding_particle|tri_bomb_exploding_particle", 2 },

        { "bulletbomb_idle|bulletbomb_idle", 2 },
        { "bulletbomb_trigger|bulletbomb_trigger", 2 },
        { "tri_line_exploding|tri_line_exploding", 2 },

        { "bulletstar_idle|bulletstar_idle", 2 },
        { "bulletstar_trigger|bulletstar_trigger", 2 },
        { "star_exploding|star_exploding", 2 },

        { "doublerainbow_idle|doublerainbow_idle", 2 },
        { "doublerainbow_trigger|doublerainbow_trigger", 2 },
        { "doulbe_rainbow_exploding|doulbe_rainbow_exploding", 2 },

        { "rainbow_idle|rainbow_idle", 2 },
        { "rainbow_trigger|rainbow_trigger", 2 },
        { "rainbowexplodingparticleeffectview|RainbowExplodingParticleEffectView", 2 },
        { "rainbow_exploding|rainbow_exploding", 2 },

        //===== v1.0.5加入
        { "stage_combo|stage_combo", 4 },
        { "puzzle_target_erase|puzzle_target_erase", 10 },
        { "flyitem|FlyItem", 10 },

        //===== v1.0.7
        { "bomb_merge|bomb_merge", 5 },
        { "skill_charge|skill_charge", 1 },

        //===== v1.0.7
        { "defaultboarditemanimationprefab|DefaultBoardItemAnimationPrefab", 1}
    };
    #endregion

    #region THEME_WIDGETS_PATH
    string theme_widget_prefix = string.Empty;

    string THEME_WIDGETS_PATH = "Kikirara/Theme/";

    /// <summary>
    /// Holds loaded theme widget prefabs keyed by full path (prefix plus name). It is filled lazily
    /// by GetThemeWidgetsInstance and trimmed by UnloadThemeWidgetAssetBundle.
    /// </summary>
    Dictionary<string, GameObject> _theme_widget_assetBundlePath_prefab_dic = new Dictionary<string, GameObject> ();
    #endregion

    public static GameObjectAndAssetBundleManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Starts the preload and returns at once; watch isPuzzleEffectPreloadOK to learn when the pool
    /// is ready.
    /// </summary>
    public void InitPuzzleEffectPool()
    {
        StartCoroutine(InitPuzzleEffectSpawnPool());
    }

    public IEnumerator InitPuzzleEffectSpawnPool()
    {
        // The pool is created only on the first call; later calls reuse the held reference.
        if (puzzleEffectSpawnPool == null)
        {
            puzzleEffectSpawnPool = PoolManager.Pools.Create(PUZZLE_EFFECT_SPAWN_POOL);
        }
        isPuzzleEffectPreloadOK = false;
        // Waits for every bundle load and pool registration before raising the flag.
        yield return StartCoroutine(InitPuzzleEffectPrefabPool());

        isPuzzleEffectPreloadOK = true;
    }

    private IEnumerator InitPuzzleEffectPrefabPool()
    {
        var startTime = Time.realtimeSinceStartup;

        // Loads run one after another, each awaited, so the map is filled before any pool is
        // built. Because the indexer below throws KeyNotFoundException for a missing key, every
        // load is expected to succeed.
        foreach (var item in preloadAssetBundle.Keys)
        {
            yield return StartCoroutine (InstantiateGameObjectAsync (item));
        }

        foreach (var key in preloadAssetBundle.Keys)
        {
            // Skips keys the pool already holds.
            if (!puzzleEffectSpawnPool.prefabs.ContainsKey(key))
            {
                Transform prefabTransform = _assetBundlePath_prefab_map[key].transform;
                // Renamed to the key so the pool registers the prefab under the same string that
                // Spawn and HasPrefabPool build.
                prefabTransform.name = key;
                PrefabPool prefabPool = new PrefabPool(prefabTransform);
                prefabPool.preloadAmount = preloadAssetBundle[key];
                puzzleEffectSpawnPool.CreatePrefabPool(prefabPool);
            }
        }
        var elapsedTime = Time.realtimeSinceStartup - startTime;

    }

    public bool HasPrefabPool(string assetbundeName , string assetName)
    {
        // Builds the same "bundle|asset" key the preload list uses. Returns false before the pool
        // exists or for an effect that is not registered.
        string name =assetbundeName +  "|" + assetName;

        if (puzzleEffectSpawnPool == null)
        {
            return false;
        }

        if (!puzzleEffectSpawnPool.prefabs.ContainsKey(name))
        {
            return false;
        }
        return true;
    }

    public bool IsPuzzleEffectSpawned(Transform obj)
    {
        if (puzzleEffectSpawnPool.IsSpawned (obj)) {
            return true;
        }
        return false;
    }
        
    /// <summary>
    /// Returns the transform of the cached inactive instance, not a new copy. It logs an error and
    /// returns null for unknown keys.
    /// </summary>
    public Transform GetPrefab(string assetbundeName , string assetName)
    {
        string name =assetbundeName +  "|" + assetName;
        if (_assetBundlePath_prefab_map.ContainsKey (name)) {
            return _assetBundlePath_prefab_map [name].transform;
        }

        Debug.LogError ("SpawnPool has no prefab ,name is " + name);
        return null;
    }

    /// <summary>
    /// Returns null for effects that are not registered. The spawned object is activated explicitly
    /// because the cached instances were deactivated before pooling.
    /// </summary>
    public Transform Spawn(string assetbundeName ,string assetName)
    {
        string name = assetbundeName + "|" + assetName;
        Transform transform = null;
        if (puzzleEffectSpawnPool.prefabs.ContainsKey(name))
        {
            transform = puzzleEffectSpawnPool.Spawn(name);
            transform.gameObject.SetActive(true);
            return transform;
        }
        return null;
    }

    /// <summary>
    /// An object owned by the pool returns to it after the delay and is placed under the pool's
    /// transform. Any other object is destroyed after the same delay.
    /// </summary>
    public void Despawn(Transform obj, float delay = 0)
    {
        if (puzzleEffectSpawnPool.IsSpawned(obj))
        {
            puzzleEffectSpawnPool.Despawn(obj, delay, puzzleEffectSpawnPool.transform);
        }
        else
        {
            Destroy(obj.gameObject, delay);
        }
    }

    public void Clear ()
    {
        //清除特效池
        if (PoolManager.Pools.ContainsKey(PUZZLE_EFFECT_SPAWN_POOL))
        {
            PoolManager.Pools.Destroy(PUZZLE_EFFECT_SPAWN_POOL);
        }

        //清除特效动画资源
        List<GameObject> allObjects = new List<GameObject> (_assetBundlePath_prefab_map.Values);
        // The keys and values are copied into lists first; the map itself is cleared only after
        // the instances are destroyed and the bundles unloaded.
        List<string> allKeys = new List<string> (_assetBundlePath_prefab_map.Keys);

        for (int i = 0; i < allObjects.Count; i++) {
            Destroy (allObjects [i]);
        }

        for (int i = 0; i < allKeys.Count; ++i) {
            // Only the bundle part of each key is needed to unload it.
            string[] strings = allKeys[i].Split ("|");
            string assetbundleName = strings [0];

            AssetBundleManager.UnloadAssetBundle (assetbundleName, true);
        }

        _assetBundlePath_prefab_map.Clear ();
    }

    private void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start () {
        // Only sets up the bundle manager; effect preloading starts separately through
        // InitPuzzleEffectPool.
        StartCoroutine (Initialize ());
    }

    private IEnumerator Initialize()
    {
        yield return StartCoroutine (InitializeAssetBundleManager());
    }

    private IEnumerator InitializeAssetBundleManager()
    {
        // Don't destroy this gameObject as we depend on it to run the loading script
        DontDestroyOnLoad (gameObject);
		InitializeSourceURL ();
        // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
        AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
        
        // A null request means no manifest load was started, so the coroutine ends at once.
        if (request != null)
            yield return StartCoroutine(request);
    }

    void InitializeSourceURL()
    {
        // The source path for the assetBundle.
        //
        //
        // Linux, Mac, Windows, UWP 
        // "path/AssetBundles/{PlatformName}/"
        //
        // iPhone:
        // "path/AssetBundles/iOS/"
        //		
        // Android:
        // "path/AssetBundles/Android/"
        AssetBundleManager.SetSourceAssetBundleDirectory ("/AssetBundles/" + Utility.GetPlatformName() + "/");
    }

    protected IEnumerator InstantiateGameObjectAsync(string assetbundlePath)
	{
        // Expects "bundle|asset": a key without '|' makes splitStr[1] throw
        // IndexOutOfRangeException.
        string[] splitStr = assetbundlePath.Split("|");
        string assetBundleName = splitStr[0];
        string assetName = splitStr[1];

        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
		// On a null request the error is logged and the key never enters the map.
		if (request == null) {
			Debug.LogError ("Failed AssetBundleLoadAssetOperation on " + assetName + " from the AssetBundle " + assetBundleName + ".");
			yield break;
		} else {
            yield return StartCoroutine(request);
        }

        GameObject prefab = request.GetAsset<GameObject>();
        if (prefab != null) {

                // The copy is parented to this object, which DontDestroyOnLoad keeps across scene
                // loads.
                GameObject prefabGame = Instantiate<GameObject>(prefab);
                prefabGame.transform.SetParent(transform);

                prefabGame.ResetShader();

                //假设资源ab为asset，资源名称为EntityA，则其key值等于asset|EntityA
                _assetBundlePath_prefab_map.Add(assetBundleName + "|" + assetName, prefabGame);
                // Deactivated so the cached copy stays hidden. Dictionary.Add throws
                // ArgumentException if the same key is loaded a second time.
                prefabGame.gameObject.SetActive(false);
        } else {
            Debug.LogError("Failed to GetAsset from request");
        }
    }
    #region ResourcesManager

    public void UnloadAssetBundle(string assetbundeName , bool isRemoveAssets)
    {
        AssetBundleManager.UnloadAssetBundle (assetbundeName, isRemoveAssets);
    }

    /// <summary>
    /// Loads each path once through ResourcesEx.LoadResourcesOrLocal and caches the result, then
    /// returns a new instance on every call. For example, "Foo" becomes the key
    /// "Kikirara/Theme/Foo".
    /// </summary>
    public GameObject GetThemeWidgetsInstance(string theme_widgets_prefab)
    {
        string key = THEME_WIDGETS_PATH + theme_widgets_prefab;
        if (_theme_widget_assetBundlePath_prefab_dic.ContainsKey (key)) {
        } else {
            GameObject prefab = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject> (key); 
            _theme_widget_assetBundlePath_prefab_dic [key] = prefab;
        }
            
        GameObject prefab_test = _theme_widget_assetBundlePath_prefab_dic [key];
        return Instantiate<GameObject> (prefab_test);
    }

    /// <summary>
    /// Removes the cache entry and unloads by the same full path; unknown names do nothing.
    /// Instances already created are left in place.
    /// </summary>
    public void UnloadThemeWidgetAssetBundle(string theme_widgets_prefab)
    {
        string key = THEME_WIDGETS_PATH + theme_widgets_prefab;
        if (_theme_widget_assetBundlePath_prefab_dic.ContainsKey (key)) {
            _theme_widget_assetBundlePath_prefab_dic.Remove (key);
            UIExtensionClass.UnloadAssetBundle (this, key, true);
        }
    }

    #endregion
}
