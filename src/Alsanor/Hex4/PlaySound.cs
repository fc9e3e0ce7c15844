
/*
 * Sound request component: an audio id that stays AudioId.Default until set, and a delay that the
 * shooting systems align with their hit timing.
 */
namespace Alsanor.Hex4 {
    [Game]
    public class PlaySound : Hex4Component {
        private AudioId defaultAudioId = AudioId.Default;

        public AudioId audioId {
            get { return defaultAudioId; }
            set { defaultAudioId = value; }
        }

        public float delay {
            get;
            set;
        }
    }
}
