/*
 * Moves this object along a PolyBezier once it is running, which starts either in Start when
 * startOnWakeUp is set or when Play is called. Each frame, Update turns Time.time into a curve
 * parameter between 0 and 1 according to clampType and timingType. It then places the object at
 * that curve point, converted to world space, and can turn its up axis along the tangent.
 * onStarted fires once, on the first frame that is both running and has a curve assigned.
 */
using UnityEngine;
using System;

namespace GalveTor
{
    public class PolyBezierAnimator : MonoBehaviour
    {
        public PolyBezier curveToFollow;
        public float speed = 1f;
        public float duration = 1f;

        public bool rotateInCurveDirection;
        public bool startOnWakeUp;
        public ClampType clampType;
        public Timing timingType;

        bool _running;
        bool _started;

        public Action onStarted { get; set; }

        /// <summary>
        /// -1 marks that the Once mode has not yet recorded its start time.
        /// </summary>
        float _startTime = -1f;

        void Start()
        {
            if (startOnWakeUp)
                _running = true;
        }

        void Update()
        {
            if (_running && curveToFollow != null)
            {
                if (!_started)
                {
                    _started = true;
                    if (onStarted != null)
                        onStarted();
                }
                
                float curveVal = 0f;
                switch (clampType)
                {
                    // PingPong and Loop use Time.time directly, so the position does not restart
                    // from the curve's start when playback begins.
                    case ClampType.PingPong:
                        if (timingType == Timing.SPEED)
                            curveVal = Mathf.PingPong(Time.time * speed, 1);
                        else
                            curveVal = Mathf.PingPong(Time.time / duration, 1);
                        break;
                    // Example: speed 0.5 at Time.time 3 gives 1.5 % 1 = 0.5, which is halfway
                    // along the curve.
                    case ClampType.Loop:
                        if (timingType == Timing.SPEED)
                            curveVal = (Time.time * speed) % 1;
                        else
                            curveVal = (Time.time / duration) % 1;
                        break;
                    // Time is measured from the first running frame. With duration 2, one second
                    // later gives 0.5; after two seconds the value clamps at 1 and the object
                    // holds at the curve end.
                    case ClampType.Once:
                        if (_startTime == -1f)
                            _startTime = Time.time;
                        if (timingType == Timing.SPEED)
                            curveVal = Mathf.Clamp((Time.time - _startTime) * speed, 0f, 1f);
                        else
                            curveVal = Mathf.Clamp((Time.time - _startTime) / duration, 0f, 1f);
                        break;
                }
                transform.position = curveToFollow.transform.TransformPoint(curveToFollow.GetPointAtTime(curveVal));

                if(rotateInCurveDirection)
                {
                    transform.rotation = Quaternion.FromToRotation(Vector3.up, curveToFollow.GetTangentAtTime(curveVal));
                }
            }
        }

        public void Play()
        {
            _running = true;
        }
    }
}
