using System.Collections.Generic;
using Entitas;
using Alsanor.Utils.Math;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Moving.
    /// 计划行动组件
    /// </summary>
    class MovePath : Hex4Component
    {
        public float currentTime;
        public int currentStepIndex;
        public IList<MoveStep> steps = new List<MoveStep>();

        float _delay;
        /// <summary>
        /// Stays false until a delay is assigned, which tells a zero delay apart from no delay.
        /// </summary>
        bool _hasDelay = false;

        public float delay {
            get {
                return _delay;
            } set {
                _delay = value;
                _hasDelay = true;
            }
        }

        public bool hasDelay {
            get {
                return _hasDelay;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has steps.
        /// </summary>
        public bool hasSteps {
            get { 
                return steps.Count > 0;
            }
        }

        /// <summary>
        /// Gets the current step.
        /// </summary>
        /// <value>The current step.</value>
        public MoveStep currentStep {
            // Returns null past the last step or on an empty path.
            get { return currentStepIndex < steps.Count ? steps [currentStepIndex] : null; }
        }

        /// <summary>
        /// Gets the previous step.
        /// </summary>
        public MoveStep previousStep {
            get {
                var index = currentStepIndex - 1;
                var isValid = index >= 0 && index < steps.Count;
                return isValid ? steps [index] : null;
            }
        }

        /// <summary>
        /// Gets the next step.
        /// </summary>
        public MoveStep nextStep {
            get {
                // Despite its name, isLast is true when a step follows the current one, so the
                // last step yields null.
                var isLast = currentStepIndex < steps.Count - 1;
                return isLast ? steps [currentStepIndex + 1] : null;
            }
        }

        /// <summary>
        /// Gets the last step.
        /// </summary>
        public MoveStep lastStep {
            get { return steps.Count > 0 ? steps [steps.Count - 1] : null; }
        }

        /// <summary>
        /// Advances to next step.
        /// </summary>
        /// <returns>The to next step.</returns>
        public MoveStep AdvanceToNextStep() {
            currentStepIndex++;
            return currentStep;
        }

        /// <summary>
        /// 计划行动下标
        /// Trims the waiting steps at end.
        /// </summary>
        public void TrimWaitingStepsAtEnd()
        {
            // Removes wait steps only from the tail and stops at the first real move, so waits
            // between moves are kept.
            for (int i = steps.Count - 1; i >= 0; i--)
            {
                if (steps[i].isWaitStep)
                {
                    steps.RemoveAt(i);
                } else {
                    break;
                }
            }
        }

        /// <summary>
        /// 加一步计划行动
        /// Adds a step.
        /// </summary>
        /// <param name="targetPosition">Target position.</param>
        /// <param name="targetTime">Target time.</param>
        /// <param name="direction">Direction.</param>
        public void AddStep(Vector2 targetPosition, float targetTime, int direction, bool isWaitStep = false)
        {
            var step = new MoveStep()
            {
                targetPosition = targetPosition,
                targetTime = targetTime,
                direction = direction,
                isWaitStep = isWaitStep,
            };
            steps.Add(step);
        }
    }

    /// <summary>
    /// Move step.
    /// 一步计划行动
    /// </summary>
    class MoveStep
    {
        public Vector2 targetPosition;
        public float targetTime;
        public int direction;
        public bool isWaitStep;
    }
}
