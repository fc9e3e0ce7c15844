using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances of board and effect prefabs, keyed by prefab name. Despawned instances wait
/// inactive under the pool's object; Spawn hands them out again active and without a parent. The
/// pool belongs to the level being played: tagged "Game", it goes with the level's objects when
/// the level is removed (their sprite layers come from the level's own pool), and the next level
/// starts a new one.
/// </summary>
public class GamePool : MonoBehaviour
{
    static GamePool _instance;

    readonly Dictionary<string, Transform> _prefabs = new Dictionary<string, Transform>();
    readonly Dictionary<string, List<Transform>> _idle = new Dictionary<string, List<Transform>>();
    readonly Dictionary<Transform, string> _spawned = new Dictionary<Transform, string>();

    public static GamePool instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("GamePool");
                go.tag = "Game";
                _instance = go.AddComponent<GamePool>();
            }
            return _instance;
        }
    }

    public bool HasPrefabPool(string prefabName)
    {
        Transform prefab;
        return _prefabs.TryGetValue(prefabName, out prefab) && prefab != null;
    }

    public void AddPrefab(Transform prefab)
    {
        if (prefab == null)
        {
            return;
        }
        _prefabs[prefab.name] = prefab;
        if (!_idle.ContainsKey(prefab.name))
        {
            _idle[prefab.name] = new List<Transform>();
        }
    }

    /// <summary>
    /// A prefab not added yet is added first.
    /// </summary>
    public Transform Spawn(Transform prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        if (!HasPrefabPool(prefab.name))
        {
            AddPrefab(prefab);
        }
        return Spawn(prefab.name);
    }

    /// <summary>
    /// Null when no prefab of that name was added.
    /// </summary>
    public Transform Spawn(string prefabName)
    {
        if (!HasPrefabPool(prefabName))
        {
            return null;
        }
        List<Transform> idle = _idle[prefabName];
        Transform instance = null;
        while (idle.Count > 0 && instance == null)
        {
            instance = idle[idle.Count - 1];
            idle.RemoveAt(idle.Count - 1);
        }
        if (instance == null)
        {
            instance = Instantiate(_prefabs[prefabName]);
            instance.name = prefabName;
        }
        instance.SetParent(null, false);
        instance.gameObject.SetActive(true);
        _spawned[instance] = prefabName;
        return instance;
    }

    /// <summary>
    /// Returns a spawned instance to the pool, after delay seconds if given. Anything the pool
    /// did not spawn is destroyed.
    /// </summary>
    public void Despawn(Transform instance, float delay = 0f)
    {
        if (instance == null)
        {
            return;
        }
        if (delay > 0f)
        {
            StartCoroutine(DespawnLater(instance, delay));
            return;
        }
        string prefabName;
        if (!_spawned.TryGetValue(instance, out prefabName))
        {
            Destroy(instance.gameObject);
            return;
        }
        _spawned.Remove(instance);
        instance.gameObject.SetActive(false);
        instance.SetParent(transform, false);
        _idle[prefabName].Add(instance);
    }

    IEnumerator DespawnLater(Transform instance, float delay)
    {
        yield return new WaitForSeconds(delay);
        Despawn(instance);
    }
}
