// Stand-in for PathologicalGames PoolManager: named SpawnPools that hand out and take back instances of their prefabs.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>
    /// Every SpawnPool registers here under its poolName when it wakes and leaves when destroyed.
    /// </summary>
    public class SpawnPoolsDict
    {
        public delegate void OnCreatedDelegate(SpawnPool pool);

        readonly Dictionary<string, SpawnPool> m_Pools = new Dictionary<string, SpawnPool>();
        readonly Dictionary<string, OnCreatedDelegate> m_OnCreated = new Dictionary<string, OnCreatedDelegate>();

        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool = Find(poolName);
                if (pool == null)
                {
                    throw new KeyNotFoundException("PoolManager: there is no pool named '" + poolName + "'");
                }
                return pool;
            }
        }

        public bool ContainsKey(string poolName)
        {
            return Find(poolName) != null;
        }

        /// <summary>
        /// The pool lives on a new object named poolName + "Pool".
        /// </summary>
        public SpawnPool Create(string poolName)
        {
            var go = new GameObject(poolName + "Pool");
            SpawnPool pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            Add(pool);
            return pool;
        }

        /// <summary>
        /// Destroys the pool's object and, with it, every instance the pool made.
        /// </summary>
        public bool Destroy(string poolName)
        {
            SpawnPool pool = Find(poolName);
            if (pool == null)
            {
                Debug.LogError("PoolManager: can not destroy '" + poolName + "', there is no pool by that name");
                return false;
            }
            m_Pools.Remove(poolName);
            Object.Destroy(pool.gameObject);
            return true;
        }

        /// <summary>
        /// Runs with the pool of that name when it is created, or at once if it exists already.
        /// </summary>
        public void AddOnCreatedDelegate(string poolName, OnCreatedDelegate createdDelegate)
        {
            OnCreatedDelegate existing;
            m_OnCreated.TryGetValue(poolName, out existing);
            m_OnCreated[poolName] = existing + createdDelegate;
            SpawnPool pool = Find(poolName);
            if (pool != null)
            {
                createdDelegate(pool);
            }
        }

        internal void Add(SpawnPool pool)
        {
            SpawnPool existing = Find(pool.poolName);
            if (existing == pool)
            {
                return;
            }
            if (existing != null)
            {
                Debug.LogError("PoolManager: a pool named '" + pool.poolName + "' exists already");
                return;
            }
            m_Pools[pool.poolName] = pool;
            OnCreatedDelegate created;
            if (m_OnCreated.TryGetValue(pool.poolName, out created) && created != null)
            {
                created(pool);
            }
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool registered;
            if (pool.poolName != null && m_Pools.TryGetValue(pool.poolName, out registered) && ReferenceEquals(registered, pool))
            {
                m_Pools.Remove(pool.poolName);
            }
        }

        SpawnPool Find(string poolName)
        {
            SpawnPool pool;
            return poolName != null && m_Pools.TryGetValue(poolName, out pool) && pool != null ? pool : null;
        }
    }

    /// <summary>
    /// Instances wait inactive under the pool's object. Spawn activates one (or makes a new one) and
    /// sends it OnSpawned(pool); Despawn sends OnDespawned(pool) and puts it back.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        /// <summary>
        /// Left empty, it is taken from the object's name without a trailing "Pool".
        /// </summary>
        public string poolName = "";

        readonly Dictionary<string, PrefabPool> m_PrefabPools = new Dictionary<string, PrefabPool>();
        readonly Dictionary<string, Transform> m_Prefabs = new Dictionary<string, Transform>();
        readonly Dictionary<Transform, PrefabPool> m_Spawned = new Dictionary<Transform, PrefabPool>(ReferenceEqualityComparer.Instance);

        /// <summary>
        /// The pooled prefabs by name.
        /// </summary>
        public IReadOnlyDictionary<string, Transform> prefabs
        {
            get { return m_Prefabs; }
        }

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = name.EndsWith("Pool") ? name.Substring(0, name.Length - 4) : name;
            }
            PoolManager.Pools.Add(this);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
            foreach (Transform instance in m_Spawned.Keys)
            {
                if (instance != null)
                {
                    Destroy(instance.gameObject);
                }
            }
            m_Spawned.Clear();
        }

        /// <summary>
        /// Pools the prefab under its name and makes preloadAmount inactive instances at once.
        /// </summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            string prefabName = prefabPool.prefab.name;
            if (m_PrefabPools.ContainsKey(prefabName))
            {
                Debug.LogError("SpawnPool " + poolName + ": prefab '" + prefabName + "' is pooled already");
                return;
            }
            prefabPool.spawnPool = this;
            m_PrefabPools[prefabName] = prefabPool;
            m_Prefabs[prefabName] = prefabPool.prefab;
            prefabPool.Preload();
        }

        public Transform Spawn(string prefabName)
        {
            return Spawn(prefabName, null);
        }

        /// <summary>
        /// The instance goes under parent (the pool when null) with the prefab's local position,
        /// rotation and scale. Null, with an error, for a prefab this pool does not hold.
        /// </summary>
        public Transform Spawn(string prefabName, Transform parent)
        {
            PrefabPool prefabPool;
            if (prefabName == null || !m_PrefabPools.TryGetValue(prefabName, out prefabPool))
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named '" + prefabName + "' is pooled");
                return null;
            }
            return Place(prefabPool, parent, null, Quaternion.identity);
        }

        /// <summary>
        /// Plays the instance and takes it back once it has stopped.
        /// </summary>
        public AudioSource Spawn(AudioSource prefab)
        {
            AudioSource source = Place(PoolFor(prefab.transform), null, null, Quaternion.identity).GetComponent<AudioSource>();
            return PlayAudio(source);
        }

        public AudioSource Spawn(AudioSource prefab, Vector3 position, Quaternion rotation)
        {
            AudioSource source = Place(PoolFor(prefab.transform), null, position, rotation).GetComponent<AudioSource>();
            return PlayAudio(source);
        }

        /// <summary>
        /// Plays the instance and takes it back once no particle of it is left.
        /// </summary>
        public ParticleSystem Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation)
        {
            ParticleSystem system = Place(PoolFor(prefab.transform), null, position, rotation).GetComponent<ParticleSystem>();
            system.Play(true);
            StartCoroutine(DespawnWhenDone(system.transform, () => system.IsAlive(true)));
            return system;
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && m_Spawned.ContainsKey(instance);
        }

        public void Despawn(Transform instance)
        {
            Despawn(instance, 0f, null);
        }

        public void Despawn(Transform instance, float seconds)
        {
            Despawn(instance, seconds, null);
        }

        /// <summary>
        /// After seconds (at once when 0) the instance is deactivated and goes under parent, or the
        /// pool when null. Anything this pool has not spawned is left alone, with an error.
        /// </summary>
        public void Despawn(Transform instance, float seconds, Transform parent)
        {
            if (seconds > 0f)
            {
                StartCoroutine(DespawnLater(instance, seconds, parent));
                return;
            }
            PrefabPool prefabPool;
            if (instance == null || !m_Spawned.TryGetValue(instance, out prefabPool))
            {
                Debug.LogError("SpawnPool " + poolName + ": " + (instance != null ? instance.name : "null") + " was not spawned by this pool");
                return;
            }
            m_Spawned.Remove(instance);
            instance.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent != null ? parent : transform, false);
            prefabPool.Release(instance);
        }

        Transform Place(PrefabPool prefabPool, Transform parent, Vector3? position, Quaternion rotation)
        {
            Transform instance = prefabPool.Take();
            instance.SetParent(parent != null ? parent : transform, false);
            instance.localScale = prefabPool.prefab.localScale;
            if (position.HasValue)
            {
                instance.position = position.Value;
                instance.rotation = rotation;
            }
            else
            {
                instance.localPosition = prefabPool.prefab.localPosition;
                instance.localRotation = prefabPool.prefab.localRotation;
            }
            m_Spawned[instance] = prefabPool;
            instance.gameObject.SetActive(true);
            instance.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        PrefabPool PoolFor(Transform prefab)
        {
            PrefabPool prefabPool;
            if (!m_PrefabPools.TryGetValue(prefab.name, out prefabPool))
            {
                prefabPool = new PrefabPool(prefab);
                CreatePrefabPool(prefabPool);
            }
            return prefabPool;
        }

        AudioSource PlayAudio(AudioSource source)
        {
            source.Play();
            StartCoroutine(DespawnWhenDone(source.transform, () => source.isPlaying));
            return source;
        }

        IEnumerator DespawnLater(Transform instance, float seconds, Transform parent)
        {
            yield return new WaitForSeconds(seconds);
            if (IsSpawned(instance))
            {
                Despawn(instance, 0f, parent);
            }
        }

        IEnumerator DespawnWhenDone(Transform instance, System.Func<bool> playing)
        {
            do
            {
                yield return null;
            }
            while (IsSpawned(instance) && playing());
            if (IsSpawned(instance))
            {
                Despawn(instance);
            }
        }
    }

    public class PrefabPool
    {
        internal readonly Transform prefab;
        internal SpawnPool spawnPool;

        /// <summary>
        /// Inactive instances made when the pool is created.
        /// </summary>
        public int preloadAmount = 1;

        readonly List<Transform> m_Despawned = new List<Transform>();
        int m_Made;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        internal void Preload()
        {
            while (m_Made < preloadAmount)
            {
                Transform instance = Make();
                instance.gameObject.SetActive(false);
                m_Despawned.Add(instance);
            }
        }

        /// <summary>
        /// The last instance put back, or a new one when none is waiting.
        /// </summary>
        internal Transform Take()
        {
            while (m_Despawned.Count > 0)
            {
                Transform instance = m_Despawned[m_Despawned.Count - 1];
                m_Despawned.RemoveAt(m_Despawned.Count - 1);
                if (instance != null)
                {
                    return instance;
                }
            }
            return Make();
        }

        internal void Release(Transform instance)
        {
            m_Despawned.Add(instance);
        }

        Transform Make()
        {
            m_Made++;
            return Object.Instantiate(prefab, spawnPool.transform);
        }
    }
}
