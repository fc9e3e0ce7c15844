/*
 * Plays background music on the loading screen when the saved "is_bgm_on" setting is true, which
 * is the default. A coroutine picks the dark theme at night and the normal theme by day.
 */
using UnityEngine;
using System.Collections;
using calmefen;
using calmefen.Base;

public class LoadingAudioPlayer : MonoBehaviour
{
    public AudioSource audioSource;

    /// <summary>
    /// The night window wraps past midnight: hours 18 to 23 and 0 to 5 are dark, so hour 5 is dark
    /// and hour 6 is not.
    /// </summary>
    private const int NIGHT_TIME_START = 18; // 1800
    private const int NIGHT_TIME_END = 6; // 600


    void Start()
    {
        if (DataSave.ReadBool("is_bgm_on", true))
        {
            StartCoroutine(PlayAudio());
        }
    }

    IEnumerator PlayAudio()
    {
        while (true)
        {
            var timeNow = GlobalUtility.TimeNow;
            if (timeNow.Hour >= NIGHT_TIME_START || timeNow.Hour < NIGHT_TIME_END)
            {
                audioSource.clip = calmefen.ResourcesEx.LoadResourcesOrLocal<AudioClip>("Kikirara/Audio/BGM/bgm_main_theme_dark");
            }
            else
            {
                audioSource.clip = calmefen.ResourcesEx.LoadResourcesOrLocal<AudioClip>("Kikirara/Audio/BGM/bgm_main_theme");
            }

            audioSource.Play();
            // Waits one clip length, then checks the hour again, so a switch at 6 or 18 takes
            // effect on the next play.
            yield return new WaitForSeconds(audioSource.clip.length);
        }
    }
}
