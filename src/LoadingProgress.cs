/*
 * Exposes the loading bar through a static Instance set in Awake, so the copy that woke most
 * recently wins. SetProgress writes the fill directly. The max progress, 0.05 by default, is only
 * stored and returned here. isInitialized is true from Awake until the object is disabled.
 */
using UnityEngine;

public class LoadingProgress : MonoBehaviour
{
    static LoadingProgress _instance;


    float _fMaxProgress = 0.05f;
    public UISprite progressBar;

    public bool isInitialized = false;
    float lastValue = 2f;
    float BASE = 100.0f;

    public static LoadingProgress Instance
    {
        get { return _instance; }
    }


    void Awake()
    {
        _instance = this;
        isInitialized = true;

        lastValue = 0;
    }

    void OnDisable()
    {
        isInitialized = false;
    }


    public void SetProgress(float value)
    {
        progressBar.fillAmount = value;
    }

    public void SetMaxProgress(float value)
    {
        _fMaxProgress = value;
    }

    public float GetMaxProgress()
    {
        return _fMaxProgress;
    }

    public float GetProgress()
    {
        return progressBar.fillAmount;
    }



}
