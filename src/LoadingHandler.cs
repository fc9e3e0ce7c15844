/*
 * Runs the loading scene: it plays the intro Spine animation, then opens the loading view and
 * loads the Main scene asynchronously. Start launches the animation coroutine, and both the
 * animation's natural end and the skip button lead to OnAnimationPause, which a flag lets run only
 * once. The static safeMode records whether a startup marker file was already present from an
 * earlier launch.
 */
#pragma warning disable RECS0039 // Delegate subtraction has unpredictable result
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using Spine.Unity;
using calmefen;
using UnityEngine.SceneManagement;
using calmefen.Base;

public class LoadingHandler : MonoBehaviour
{
    public GameObject content;
    public SkeletonAnimation loadingAnimation;
    public Button buttonSkipAnimation;


    private AsyncOperation _loadLevelAsyncOp;
    private bool _isLoadedLoadingScene;

    public static bool safeMode
    {
        get;
        set;
    }

    void Awake()
    {
        Application.targetFrameRate = 60;

        Promises.MainThreadDispatcher.Init();
    }

    bool HandleSessionTrackingCalls(Dictionary<string, object> data)
    {
        return false;
    }

    void Start()
    {
        calmefen.UIManagerConfig.SetPrefabPath("Assets/Resources/Prefabs/UI/UGUI");
        InitSafeStartUp();
        StartCoroutine(PlayStartAnimation());

        calmefen.UIManager.OpenUI<IntroView_UGUI>();
    }

    IEnumerator PlayStartAnimation()
    {
        // Polls each frame until the skeleton's state exists, then plays the named animation once
        // and waits for its end time.
        while (loadingAnimation.state == null)
        {
            yield return null;
        }

        Spine.TrackEntry entry = GlobalGameFunction.PlaySpineAnimationSafe(loadingAnimation, loadingAnimation.AnimationName, false);
        yield return new WaitForSeconds(entry.AnimationEnd);
        OnAnimationPause();
    }

    public void PlayLoopAnimation()
    {
        GlobalGameFunction.PlaySpineAnimationSafe(loadingAnimation, "title_roop", true);
    }

    public void OnClickSkipAnimation()
    {
        // A huge time scale makes the single Update jump the animation far ahead: at 60 fps, about
        // 0.0167 s times 99999 is roughly 1,667 s of animation time. The scale is then restored to
        // 1.
        loadingAnimation.AnimationState.TimeScale = 99999f;
        loadingAnimation.Update(Time.deltaTime);
        loadingAnimation.AnimationState.TimeScale = 1f;
        OnAnimationPause();
    }

    void OnAnimationPause()
    {
        // Both the coroutine and the skip button reach this; the flag makes any later call return
        // at once.
        if(_isLoadedLoadingScene)
        {
            return;
        }
        _isLoadedLoadingScene = true;
        Destroy(buttonSkipAnimation.gameObject);
        calmefen.UIManager.OpenUI<LoadingView_UGUI>();
        InvokeS.Run(()=>
            {
                // The coroutine is started by name, so renaming LoadMainScene breaks this call
                // without a compile error.
                StartCoroutine("LoadMainScene");
            }, 0.1f);
    }

    void InitSafeStartUp()
    {
        string safeStartUpFileName = Path.Combine(Application.persistentDataPath, "safe_startup");
        // If the file exists from an earlier launch, safeMode is set; otherwise the file is
        // created for the next launch to find.
        if (File.Exists(safeStartUpFileName))
        {
            safeMode = true;
        }
        else
        {
            File.Create(safeStartUpFileName);
            Log.Info("INIT : CREATED SAFE STARTUP FILE");
        }
    }

    IEnumerator LoadMainScene()
    {
        //0.6 is tween time
        yield return new WaitForSeconds(0.6f);
        System.DateTime startTime = Alsanor.ThreadSafe.Time.UtcNow();
        Log.Info("INIT : LOADING MAIN ...");
        Log.Info("INIT : OS = " + SystemInfo.operatingSystem + ", ENV =  " + BuildEnvironmentService.type + ", BUNDLE VERSION = 1.1.3");
        // Single mode unloads the current scenes when Main activates; the elapsed time is logged
        // in seconds afterwards.
        _loadLevelAsyncOp = SceneManager.LoadSceneAsync("Main", LoadSceneMode.Single);
        yield return _loadLevelAsyncOp;
        Log.Info("INIT : LOADING MAIN DONE [" + Alsanor.ThreadSafe.Time.UtcNow().Subtract(startTime).TotalSeconds + " s]");
    }

    public void HideLoading()
    {
        content.gameObject.SetActive(false);
    }

    public void ShowLoading()
    {
		content.gameObject.SetActive(true);

    }
}
