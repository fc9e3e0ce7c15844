/*
 * Spawns the prefab at this object's position and rotation every spawnInterval seconds, looking up
 * the named pool again on each spawn.
 */
using System.Collections;
using UnityEngine;
using PathologicalGames;

public class ReallySimpleParticleSpawner : MonoBehaviour {

    public string poolName;
    public ParticleSystem prefab;
    public float spawnInterval = 1;

    private void Start() {
        StartCoroutine(ParticleSpawner());
    }

    private IEnumerator ParticleSpawner() {
        while (true) {
            var instance = PoolManager.Pools[poolName].Spawn(prefab, transform.position, transform.rotation);
            yield return new WaitForSeconds(spawnInterval);
        }
    }
}
