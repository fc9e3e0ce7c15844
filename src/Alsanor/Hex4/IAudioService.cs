/*
 * Audio playback: one-shot sounds and voices by id, and background music streams that are
 * crossfaded, stopped, resumed and queried. It also applies the user's music and sound
 * preferences. When callers leave out the volume, sounds play at 0.26 and voices at 0.7, each with
 * volumeCtr defaulting to true.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.injector;

namespace Alsanor.Hex4
{
    public interface IAudioService
    {
        AudioRegistry audioRegistry { get; set; }
        MusicStreamId cucurrentBgm { get; set; }

        void Play(AudioId audioId, float volume = 0.26f, bool volumeCtr = true);
        void DelayPlay(AudioId audioId);

        void SetUserPreferences(bool musicEnabled, bool soundEnabled);

        IMusicStream GetMusicStream(MusicStreamId id);
        void Crossfade(MusicStreamId to);

        bool IsPlay(MusicStreamId id);
        void StopMusic();
        void GoonPlayMusic();

        MusicStreamId GetCurrentMusicStreamID();
        void PlayVoice(VoiceId voiceId, float volume = 0.7f, bool volumeCtr = true); 
    }
}
