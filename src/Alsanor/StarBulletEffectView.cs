/*
 * Shows star bullets along board directions. Each listed direction fires its own bullet and the
 * one opposite to it, except directions listed under "ex_direction". Bullets are preassigned
 * objects indexed by direction, hidden on Init and then re-shown and turned to face their
 * direction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor
{
    namespace Hex4
    {
        public class StarBulletEffectView : EffectView {
			public GameObject[] bulletPrefabs;

            /// <summary>
            /// 360 / BoardNeighbors.COUNT is computed with integers before being stored as a float.
            /// </summary>
            private readonly float _angle = 360 / BoardNeighbors.COUNT;
	        public float angleOffset = 4;
	        /// <summary>
	        /// These per-direction factors are multiplied by angleOffset to nudge certain
	        /// directions. There are six entries, so direction indexes are expected to be 0 to 5.
	        /// </summary>
	        private readonly float[] _angleOffsets = new float[] { 0, 1, -1, 0, 1, -1 };			
            public override void Init (IDictionary<string, object> options) {
				for (int i = 0; i < bulletPrefabs.Length; i++) {
					bulletPrefabs [i].SetActive (false);
				}
				if (options.ContainsKey("directions")) {
					// Firing the same direction twice reuses one object, since bullets are picked
					// by direction index rather than created.
					int[] dirs = (int[])options["directions"];
                    List<int> exDirs = new List<int>();
    			    if (options.ContainsKey("ex_direction")) {
						exDirs.AddRange((List<int>)options["ex_direction"]);
					}
					for (int i = 0; i < dirs.Length; i++) {
						int d = dirs [i];
						if(!exDirs.Contains(d))
						{
							ShootBullet (d);
						}
						if(!exDirs.Contains(BoardNeighbors.OPPOSITE_OF (d)))
						{
							ShootBullet (BoardNeighbors.OPPOSITE_OF (d));
						}
					}
				}
            }

			void ShootBullet(int dir) {
                var bullet = bulletPrefabs [dir];
                bullet.SetActive (true);
                bullet.transform.parent = transform;
                var _offset = angleOffset * _angleOffsets [dir];
                // With a 60-degree step and angleOffset 4, direction 1 turns to -60 - 4 = -64
                // degrees around z.
                var _angle = dir * -this._angle - _offset;
                bullet.transform.localRotation = Quaternion.identity;
                bullet.transform.Rotate(new Vector3(0, 0, _angle));
                bullet.transform.localPosition = Vector3.zero;
			}
        }
    }
}
