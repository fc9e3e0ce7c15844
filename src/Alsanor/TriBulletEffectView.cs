/*
 * Fires triple bullets along board directions. Each listed direction uses one TriBullet and its
 * opposite uses a second one. Each TriBullet holds three child effects. Per call, optional
 * exclusion lists in the options hide the middle child or one side child, and the whole object is
 * turned to face the direction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor
{
    namespace Hex4
    {

    public class TriBullet : MonoBehaviour {
        public GameObject[] bulletEffects;
        public void HideAt(int index) {
            bulletEffects[index].SetActive(false);
        }
    }

    public class TriBulletEffectView : EffectView {
        public TriBullet bulletPrefab;

        public TriBullet bulletPrefab_oppsite;

        private readonly float _angle = 360 / BoardNeighbors.COUNT;

        public float angleOffset = 4;
        private readonly float[] _angleOffsets = new float[] { 0, 1, -1, 0, 1, -1 };
        public override void Init(IDictionary<string, object> options) {
            // Nothing fires unless both "triple" and "directions" are present.
            if (options.ContainsKey("triple") && options.ContainsKey("directions")) {
                var dirs = (int[])options["directions"];
                // The same two objects serve every listed direction. Each call re-enables all
                // child effects and resets the rotation, so with several directions only the last
                // one's look remains.
                foreach (var d in dirs) {
                    ShootTriBullet(d, bulletPrefab, options, false);
                    ShootTriBullet(BoardNeighbors.OPPOSITE_OF(d), bulletPrefab_oppsite, options, true);
                }
            }
        }

        void ShootTriBullet(int dir, TriBullet triBullet, IDictionary<string, object> options, bool oppsite) {
            foreach (var effect in triBullet.bulletEffects) {
                effect.SetActive(true);
            }
            triBullet.gameObject.SetActive (true);     
            List<int> exDirs = new List<int>();
            
            // A direction in "ex_direction" hides the middle child, index 1. The direction checked
            // is the one passed in, which for the opposite call is the opposite direction.
            if (options.ContainsKey("ex_direction")) {
                exDirs.AddRange((List<int>)options["ex_direction"]);
                if(exDirs.Contains(dir))
                {
                    triBullet.HideAt(1);
                }
            }
            // For "ex_direction_m_1" and "ex_direction_p_1", the side that is hidden is swapped
            // for the opposite bullet (2 instead of 0, and 0 instead of 2). Each list is cleared
            // before it is read, so only that key's entries are tested.
            if (options.ContainsKey("ex_direction_m_1")) {
                exDirs.Clear();
                exDirs.AddRange((List<int>)options["ex_direction_m_1"]);
                if(exDirs.Contains(dir))
                {
                    if(oppsite)
                    {
                        triBullet.HideAt(2);
                    }
                    else
                    {
                        triBullet.HideAt(0);
                    }    
                         
                }
            }
            if (options.ContainsKey("ex_direction_p_1")) {
                
                exDirs.Clear();
                exDirs.AddRange((List<int>)options["ex_direction_p_1"]);
                if(exDirs.Contains(dir))
                {
                    if(oppsite)
                    {
                        triBullet.HideAt(0);
                    }
                    else
                    {
                        triBullet.HideAt(2);
                    }
                }            
            }

            triBullet.transform.parent = transform;
            // The angle is worked out the same way as in StarBulletEffectView: the direction times
            // the negative angular step, minus a nudge for that direction.
            var _offset = angleOffset * _angleOffsets[dir];
            var _angle = dir * -this._angle - _offset;
            triBullet.transform.localRotation = Quaternion.identity;
            triBullet.transform.Rotate(new Vector3(0, 0, _angle));
            triBullet.transform.localPosition = Vector3.zero;
        }
    }
    }
}
