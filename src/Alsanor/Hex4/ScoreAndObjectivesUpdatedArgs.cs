/*
 * Carries a score and objectives update: the progress of each objective and an overall completion
 * percentage, both settable by whoever raises it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class ScoreAndObjectivesUpdatedArgs : IScoreAndObjectivesUpdatedArgs
    {
        public ScoreAndObjectivesUpdatedArgs()
        {
        }

        public IList<ObjectiveProgress> progress
        {
            get;
            set;
        }

        public float completionPercentage
        {
            get;
            set;
        }

    }
}
