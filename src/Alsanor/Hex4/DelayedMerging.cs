using System;
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
    /// <summary>
    /// DelayedMerging.
    /// </summary>
    public class DelayedMerging : Hex4Component
    {
        /// <summary>
        /// Runs merge steps in order; currentStep is null once the index passes the last step.
        /// </summary>
        public int currentStepIndex;
        public float currentTime;
        public IList<MergeStep> steps = new List<MergeStep>();

        public MergeStep currentStep
        {
            // Returns null on an empty list or after the last step instead of throwing.
            get { return currentStepIndex < steps.Count ? steps[currentStepIndex] : null; }
        }

        /// <summary>
        /// Adds a step.
        /// </summary>
        /// <param name="time">Time.</param>
        /// <param name="typeId">Type identifier.</param>
        public void AddStep(float time, string typeId)
        {
            steps.Add(new MergeStep()
            {
                time = time,
                typeId = typeId
            });
        }

        /// <summary>
        /// Advances to next step.
        /// </summary>
        /// <returns>The to next step.</returns>
        public MergeStep AdvanceToNextStep()
        {
            // Moving past the last step leaves the index out of range, and currentStep then
            // reports null.
            currentStepIndex++;
            return currentStep;
        }
    }

    /// <summary>
    /// Merge step.
    /// </summary>
    public class MergeStep
    {
        public float time;
        public string typeId;
    }
}
