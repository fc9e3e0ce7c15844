/*
 * Tracks whether the app is in the foreground or background from Unity's OnApplicationPause, and
 * turns each change into a signal dispatch. Both signals fire only in Unity mode and only when
 * assigned. In Native mode the state is still updated and logged, but nothing is dispatched.
 */
using UnityEngine;

namespace Alsanor.Hex4 
{
    public class LifeCycleService : MonoBehaviour, ILifeCycleService
    {
        public enum Mode
        {
            Unity,
            Native
        }

        public enum State
        {
            Foreground,
            Background
        }

        private Mode _mode;

        public LifeCycleService()
        {
            // Unity is the default mode, so signals dispatch unless mode is switched to Native.
            mode = Mode.Unity;
        }

        public State state {
            get;
            private set;
        }

        public Mode mode
        {
            get { return _mode; }
            set { this._mode = value; }
        }

        public AwakeFromBackgroundSignal awakeFromBackgroundSignal
        {
            get;
            set;
        }

        public GoToBackgroundSignal goToBackgroundSignal
        {
            get;
            set;
        }

        /// <summary>
        /// paused false means the app came back to the foreground. State is updated before the
        /// signal so listeners read the new value.
        /// </summary>
        private void OnApplicationPause(bool paused) {
            if (!paused) {
                state = State.Foreground;
                OnAwakeFromBackground ();
            }
            else {
                state = State.Background;
                OnGotToBackground ();
            }
        }

        private void OnAwakeFromBackground()
        {
            Log.Info("LIFE CYCLE : AWAKE FROM BACKGROUND [" + mode + "]");
            if (awakeFromBackgroundSignal != null && mode == Mode.Unity) {
                awakeFromBackgroundSignal.Dispatch ();
            }
        }

        private void OnGotToBackground()
        {
            Log.Info("LIFE CYCLE : GO TO BACKGROUND [" + mode + "]");
            if (goToBackgroundSignal != null && mode == Mode.Unity) {
                goToBackgroundSignal.Dispatch ();
            }
        }

        /// <summary>
        /// Quitting is only logged; no signal is dispatched.
        /// </summary>
        private void OnApplicationQuit()
        {
            Log.Info("LIFE CYCLE : QUIT APP " + mode);
        }
    }
}
