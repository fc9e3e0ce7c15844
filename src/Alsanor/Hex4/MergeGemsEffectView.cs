using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// When Init gets a "targetPosition" option, moves a merge effect from its current position to
    /// that target plus the board offset. The move is a linear interpolation lasting about 0.4
    /// seconds.
    /// </summary>
    public class MergeGemsEffectView : EffectView
    {
        Vector3 startPosition;
        Vector3 targetPosition;

        public MergeGemsEffectView()
        {
        }

        public override void Init(IDictionary<string, object> options)
        {
            if (options.ContainsKey("targetPosition"))
            {
                // The Vector2 option converts to a Vector3 with z set to 0.
                Vector3 targetPosition = (Vector2) options["targetPosition"];

                startPosition = transform.position;
                this.targetPosition = targetPosition + GlobalConstants.BOARD_OFFSET;

                StartCoroutine(Move());
            }
        }

        private IEnumerator Move()
        {
            var time = 0.0f;

            yield return new WaitForEndOfFrame();

            while (time < 1)
            {
                // Progress grows by 2.5 times Time.deltaTime each step, reaching 1 after 0.4
                // seconds of accumulated deltaTime. It is clamped so the last step lands exactly
                // on the target.
                time += Time.deltaTime*2.5f;
                if (time > 1) {
                    time = 1;
                }
                
                transform.position = Vector3.Lerp(startPosition, targetPosition, time);
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
