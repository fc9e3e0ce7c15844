/*
 * Audio service that plays nothing. Every playback method is empty, queries report no music, and
 * only the audio registry is stored.
 */
namespace Alsanor.Hex4 {
    public class HeadlessAudioService : IAudioService {

        private AudioRegistry _audioRegistry;

        /// <summary>
        /// Assigning to value only changes the setter's own parameter, so the getter keeps
        /// returning MusicStreamId.Null whatever is set.
        /// </summary>
        public MusicStreamId cucurrentBgm {
            get { return MusicStreamId.Null; }
            set { value = MusicStreamId.Null; }
        }

        public AudioRegistry audioRegistry {
            get { return _audioRegistry; }
            set { _audioRegistry = value; }
        }

        public void Play(AudioId audioEvent, float volume, bool vc) {
        }

        public void SetUserPreferences(bool musicEnabled, bool soundEnabled) {
        }

        /// <summary>
        /// Callers receive null here and must check it before using a stream.
        /// </summary>
        public IMusicStream GetMusicStream(MusicStreamId id) {
            return null;
        }

        public void Crossfade(MusicStreamId to) {
        }

        public bool IsPlay(MusicStreamId id) {
            return false;
        }

        public void StopMusic() {
        }

        public void GoonPlayMusic() {
        }

        public MusicStreamId GetCurrentMusicStreamID() {
            return MusicStreamId.Null;
        }

        public void DelayPlay(AudioId audioId) {
        }

        public void PlayVoice(VoiceId voiceId, float volume = 0.7f, bool volumeCtr = true) {
        }
    }
}
