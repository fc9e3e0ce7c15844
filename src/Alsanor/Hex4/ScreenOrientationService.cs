/*
 * Polls Screen.orientation every frame and, when it differs from the last value seen, raises
 * prepareOrientationChange and then orientationHasChanged. A static helper locks the app to
 * portrait.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class ScreenOrientationService : MonoBehaviour, IScreenOrientationService
    {
        private ScreenOrientation _currentOrientation;
        /// <summary>
        /// Any value other than Unknown replaces the device orientation, so a change can be forced
        /// from the inspector.
        /// </summary>
        public ScreenOrientation testOrientation = ScreenOrientation.Unknown;
        /// <summary>
        /// The empty delegates let the events be raised without a null check.
        /// </summary>
        public event Action<ScreenOrientation> prepareOrientationChange = delegate {};
        public event Action<ScreenOrientation> orientationHasChanged = delegate {};

        public ScreenOrientation currentOrientation
        {
            get
            {
                return _currentOrientation;
            }
        }

        void Start()
        {
            // Taken at Start, so the first Update raises nothing unless the orientation has
            // changed.
            _currentOrientation = Screen.orientation;
        }

        void Update()
        {
            var newOrientation = Screen.orientation;

            if (testOrientation != ScreenOrientation.Unknown)
            {
                newOrientation = testOrientation;
            }
            
            if (newOrientation != _currentOrientation)
            {
                _currentOrientation = newOrientation;
                Log.Info("DEVICE ORIENTATION : SCREEN ORIENTATION CHANGED TO " + _currentOrientation);

                prepareOrientationChange(_currentOrientation);
                orientationHasChanged(_currentOrientation);
            }
        }
        
        public static void SetupScreenOrientation()
        {
            bool isLandscapeEnabled = false;

            // With isLandscapeEnabled fixed at false, this sets Portrait and turns off all four
            // autorotation flags.
            Screen.orientation = isLandscapeEnabled ? ScreenOrientation.AutoRotation : ScreenOrientation.Portrait;
            Screen.autorotateToLandscapeLeft = isLandscapeEnabled;
            Screen.autorotateToLandscapeRight = isLandscapeEnabled;

            Screen.autorotateToPortrait = isLandscapeEnabled;
            Screen.autorotateToPortraitUpsideDown = isLandscapeEnabled;
            Log.Info("DEVICE ORIENTATION ENABLED = " + isLandscapeEnabled);
        }
    }
}
