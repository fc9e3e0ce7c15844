/*
 * While enabled, plays the skill-ready sound in a loop, skipping playback when user.isSeOn is
 * false and waiting settings.skillReadyAudioInterval between passes, read anew each time;
 * disabling stops the loop.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;
using Alsanor.Hex4;

public class PlaySkillReadyAudio : MonoBehaviour
{
    public SkeletonGraphic skillReadyAnim;
    public AudioSource skillReadyAudio;

    private void OnEnable()
    {
        StartCoroutine(PlayAudio());
    }

    IEnumerator PlayAudio()
    {
        while (true)
        {
            if (ModelInstance.Instance.user.isSeOn)
                skillReadyAudio.Play();
            yield return new WaitForSeconds(ModelInstance.Instance.settings.skillReadyAudioInterval);
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
