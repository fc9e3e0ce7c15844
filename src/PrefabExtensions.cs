using System.Collections.Generic;
using UnityEngine;
using calmefen;

/// <summary>
/// Plain pools of prefab instances keyed by the prefab's resource path. A recycled instance is
/// made inactive where it is and handed out again, active, by the next InstantiateWithPool of
/// the same path. Instances destroyed from outside are skipped.
/// </summary>
public static class PrefabExtensions
{
    class Pool
    {
        public readonly List<GameObject> idle = new List<GameObject>();
        public readonly List<GameObject> all = new List<GameObject>();
    }

    static readonly Dictionary<string, Pool> _pools = new Dictionary<string, Pool>();
    static readonly Dictionary<GameObject, string> _paths = new Dictionary<GameObject, string>();

    public static GameObject InstantiateWithPool(this string prefabPath)
    {
        Pool pool = GetPool(prefabPath);
        while (pool.idle.Count > 0)
        {
            GameObject reused = pool.idle[pool.idle.Count - 1];
            pool.idle.RemoveAt(pool.idle.Count - 1);
            if (reused != null)
            {
                reused.SetActive(true);
                return reused;
            }
            Forget(pool, reused);
        }

        GameObject prefab = ResourcesEx.LoadResourcesOrLocal<GameObject>(prefabPath);
        if (prefab == null)
        {
            calmefen.Log.Error("PrefabExtensions InstantiateWithPool error: missing prefab " + prefabPath);
            return null;
        }
        GameObject instance = Object.Instantiate(prefab);
        pool.all.Add(instance);
        _paths[instance] = prefabPath;
        return instance;
    }

    /// <summary>
    /// Puts a pooled instance back into its pool; anything else is destroyed.
    /// </summary>
    public static void DestroyWithPool(this GameObject target)
    {
        if (!Recycle(target))
        {
            Object.Destroy(target);
        }
    }

    public static void RecyclingWithPool(this GameObject target)
    {
        if (!Recycle(target))
        {
            calmefen.Log.Error("PrefabExtensions RecyclingWithPool error: not from a pool " + target);
        }
    }

    /// <summary>
    /// Destroys every instance of the path, in use or idle, and forgets the pool.
    /// </summary>
    public static void DestroyAllGameObjectsWithPool(string prefabPath)
    {
        Pool pool;
        if (!_pools.TryGetValue(prefabPath, out pool))
        {
            return;
        }
        _pools.Remove(prefabPath);
        foreach (GameObject instance in pool.all)
        {
            _paths.Remove(instance);
            if (instance != null)
            {
                Object.Destroy(instance);
            }
        }
    }

    /// <summary>
    /// Puts every instance of the path that is in use back into the pool.
    /// </summary>
    public static void RecyclingAllGameObjectsWithPool(string prefabPath)
    {
        Pool pool;
        if (!_pools.TryGetValue(prefabPath, out pool))
        {
            return;
        }
        foreach (GameObject instance in pool.all.ToArray())
        {
            Recycle(instance);
        }
    }

    static Pool GetPool(string prefabPath)
    {
        Pool pool;
        if (!_pools.TryGetValue(prefabPath, out pool))
        {
            pool = new Pool();
            _pools[prefabPath] = pool;
        }
        return pool;
    }

    static bool Recycle(GameObject target)
    {
        string prefabPath;
        if ((object)target == null || !_paths.TryGetValue(target, out prefabPath))
        {
            return false;
        }
        Pool pool = GetPool(prefabPath);
        if (target == null)
        {
            Forget(pool, target);
            return true;
        }
        if (!pool.idle.Contains(target))
        {
            target.SetActive(false);
            pool.idle.Add(target);
        }
        return true;
    }

    static void Forget(Pool pool, GameObject instance)
    {
        pool.all.Remove(instance);
        _paths.Remove(instance);
    }
}
