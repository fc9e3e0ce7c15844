using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashLoading : MonoBehaviour {

    private AsyncOperation async = null;


    void Start()
    {
        StartCoroutine("LoadLoadingScene");
    }

    IEnumerator LoadLoadingScene()
    {
        // These are fixed half-second waits before starting the load and before activation.
        yield return new WaitForSeconds(0.5f);
        AsyncOperation async = SceneManager.LoadSceneAsync("Loading", LoadSceneMode.Single);
        // Don't let the Scene activate until you allow it to
        async.allowSceneActivation = false;
        // Unity stops progress at 0.9 while activation is held back, so reaching 0.9 means the
        // load is complete.
        while (async.progress < 0.9f)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        // When the load is finished, activate it
        async.allowSceneActivation = true;
    } 
}
