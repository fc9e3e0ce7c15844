/*
 * Demonstrates pooled audio. One coroutine keeps spawning a sound at this object with a random
 * pitch between 0.7 and 1.4. An optional second coroutine spawns the music prefab three times, two
 * seconds per round.
 */
using System.Collections;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// This is a really simple class for demonstration purposes only
/// </summary>
public class ReallySimpleAudioSpawner : MonoBehaviour {

    public AudioSource prefab;
    public AudioSource musicPrefab;

    public float spawnInterval = 2;
    private SpawnPool pool;

    private void Start() {
        // The SpawnPool must sit on this same GameObject, and it is fetched before either
        // coroutine starts because both of them use it.
        pool = GetComponent<SpawnPool>();
        StartCoroutine(Spawner());

        if (musicPrefab != null)
            StartCoroutine(MusicSpawner());
    }

    private IEnumerator MusicSpawner() {
        AudioSource music = pool.Spawn(musicPrefab);
        yield return new WaitForSeconds(2);
        pool.Despawn(music.transform);

        yield return new WaitForSeconds(1);
        music = pool.Spawn(musicPrefab);
        yield return new WaitForSeconds(2);
        // The second and third rounds only stop the source instead of despawning it.
        music.Stop();

        yield return new WaitForSeconds(1);
        music = pool.Spawn(musicPrefab);
        yield return new WaitForSeconds(2);
        music.Stop();
    }

    private IEnumerator Spawner() {
        while (true) {
            var instance = pool.Spawn(prefab, transform.position, transform.rotation);
            instance.pitch = Random.Range(0.7f, 1.4f);
            yield return new WaitForSeconds(spawnInterval);
        }
    }
}
