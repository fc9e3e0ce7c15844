/*
 * Fades one AudioSource toward a target volume in FixedUpdate and stops the source once it reaches
 * silence. FadeIn jumps straight to playbackVolume after a delay, while FadeOut sets the target to
 * 0 and leaves the ramp to do the fading.
 */
using UnityEngine;
using System.Collections;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
public class MusicStream : MonoBehaviour, IMusicStream
{

    public float playbackVolume;

	const float fadeSpeed = 0.01f;
    float _targetVolume;
    bool _playing;
	bool _enabled;
    bool _fadeIn;

    void Awake()
    {
        GetComponent<AudioSource>().volume = _targetVolume = 0f;
    }

    /// <summary>
    /// Steps are 0.01, so going from 0.5 to 0 takes 50 steps, about one second at Unity's default
    /// fixed timestep; overshoot is clamped to the target.
    /// </summary>
    void FixedUpdate()
    {
        if (GetComponent<AudioSource>().volume < _targetVolume)
        {
            GetComponent<AudioSource>().volume += fadeSpeed;
            if (GetComponent<AudioSource>().volume >= _targetVolume)
            {
                GetComponent<AudioSource>().volume = _targetVolume;
            }
        }
        else if (GetComponent<AudioSource>().volume > _targetVolume)
        {
            GetComponent<AudioSource>().volume -= fadeSpeed;
            if (GetComponent<AudioSource>().volume <= _targetVolume)
            {
                GetComponent<AudioSource>().volume = _targetVolume;
                if (_targetVolume == 0)
                {
                    GetComponent<AudioSource>().Stop();
                }
            }
        }
    }
	
	/// <summary>
	/// Acts on the source only while the stream counts as playing; otherwise it just stores the
	/// value for the next FadeIn.
	/// </summary>
	public bool enabled
	{
		set
		{
			if (_playing)
			{
				if (value && !_enabled)
				{
					GetComponent<AudioSource>().Play();
				}
				else if (!value && _enabled)
				{
					GetComponent<AudioSource>().Stop();
				}
			}
			_enabled = value;
		}
	}
    public bool IsPlay()
    {
        return _playing;
    }

    public void FadeIn(float delay)
    {
        // Cancels a pending delayed fade-in so only the latest request applies.
        StopAllCoroutines();
        _fadeIn = true;
        StartCoroutine(DelayFadeIn(delay));
    }

    IEnumerator DelayFadeIn(float delay)
    {
        yield return new WaitForSeconds(delay);
        if(_fadeIn)
        {
            _targetVolume = playbackVolume;
			GetComponent<AudioSource>().volume = _targetVolume;
			if (! GetComponent<AudioSource>().isPlaying && _enabled)
            {
                GetComponent<AudioSource>().Play();
            }
            _playing = true;
        }
    }

    public bool FadeOut()
    {
        // Stopping coroutines also cancels a fade-in still waiting on its delay.
        StopAllCoroutines();
        _fadeIn = false;
        bool wasPlaying = _playing;
        _targetVolume = 0f;
        _playing = false;
        return wasPlaying;
    }
}
}
