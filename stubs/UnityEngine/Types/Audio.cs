// Stand-in for UnityEngine (AudioModule): AudioSource - playback is tracked in game time, no sound is made.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        private bool _playing;
        private bool _paused;
        private float _startTime;
        private float _pausedAt;
        private float _oneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        // Playing from Play until the clip's length has passed in game time, or until Stop when
        // looping; a one-shot counts until its own clip has passed.
        public bool isPlaying
        {
            get
            {
                if (Time.time < _oneShotEnd)
                {
                    return true;
                }
                if (!_playing || _paused || m_Clip == null)
                {
                    return false;
                }
                return m_Loop || Elapsed(_startTime) < m_Clip.length;
            }
        }

        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            // A paused source carries on from where it was.
            _startTime = _paused ? Time.time - _pausedAt : Time.time;
            _playing = true;
            _paused = false;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _oneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (_playing && !_paused)
            {
                _pausedAt = Time.time - _startTime;
                _paused = true;
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            float end = Time.time + (m_Pitch != 0f ? clip.length / Math.Abs(m_Pitch) : 0f);
            _oneShotEnd = Math.Max(_oneShotEnd, end);
        }

        private float Elapsed(float since)
        {
            return (Time.time - since) * Math.Abs(m_Pitch);
        }
    }
}
