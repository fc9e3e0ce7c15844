/*
 * Repeatedly spawns a particle prefab from a named pool in a fixed cycle: wait, spawn one and poll
 * until it has finished, spawn a second and hand it back to the pool with a delay of 2, then wait
 * and spawn a third. The spawn position and rotation are read once, from the prefab's own
 * transform.
 */
using System.Collections;
using UnityEngine;
using PathologicalGames;

public class ParticleWaitTest : MonoBehaviour {

    public string particlesPoolName;
    public ParticleSystem particleSystemPrefab;
    public float spawnInterval = 0.25f;

    private IEnumerator Start() {
        SpawnPool particlesPool = PoolManager.Pools[particlesPoolName];

        var prefab = particleSystemPrefab;
        var prefabXform = particleSystemPrefab.transform.position;
        var prefabRot = particleSystemPrefab.transform.rotation;

        while (true) {

            yield return new WaitForSeconds(spawnInterval);

            ParticleSystem emitter = particlesPool.Spawn(prefab, prefabXform, prefabRot);

            // IsAlive(true) also counts child particle systems, and the check repeats every 3
            // seconds until the emitter is done.
            while (emitter.IsAlive(true)) {
                yield return new WaitForSeconds(3f);
            }

            ParticleSystem inst = particlesPool.Spawn(prefab, prefabXform, prefabRot);
            particlesPool.Despawn(inst.transform, 2);

            yield return new WaitForSeconds(2);
            particlesPool.Spawn(prefab, prefabXform, prefabRot);
        }
    }
}
