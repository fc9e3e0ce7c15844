/*
 * Plays a rainbow burst that sends one particle and one stretching ribbon from this object toward
 * each target position. Init reads the targets, plays a sound and starts Process. After a delay,
 * Process starts three coroutines per target: one turns the ribbon to face the target, one moves
 * the particle and one grows the ribbon. Run only sets the running flag, and Update then despawns
 * the effect back to GamePool once secondsUntilRemove has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using calmefen;

namespace Alsanor
{
    namespace Hex4
    {
        public class RainbowExplodingParticleEffectView : EffectView {
			private List<Vector3> targetPositions;

            public GameObject particlePrefab;

            public GameObject ribbonPrefab;

            public GameObject rainbowEffect;

            public float shrinkSize;

			public override void Init (IDictionary<string, object> options) {
				// Nothing starts unless "coordinates" is present. The as cast leaves
				// targetPositions null if the value is not a List<Vector3>.
				if (options.ContainsKey("coordinates")) {
					this.targetPositions = options["coordinates"] as List<Vector3>;
                    ModelInstance.Instance.audioService.Play(AudioId.SkillFull, 0.26f, true);
					StartCoroutine(Process());
				}
			}

			IEnumerator Process() {
                rainbowEffect.SetActive(true);

                ModelInstance.Instance.audioService.Play(AudioId.Rainbow, 0.26f, true);
               
                // The rainbow shows alone for 1.2 seconds before any particles leave. It is hidden
                // 0.6 seconds after they are launched.
                yield return new WaitForSeconds(1.2f);

                for (int i = 0; i < this.targetPositions.Count; i++) {
                    Vector3 targetPosition = this.targetPositions[i];

                    GameObject particle = GameObject.Instantiate(particlePrefab);
                    particle.transform.SetParent(transform);
                    particle.transform.position = transform.position;
                    particle.SetActive(true);

                    GameObject ribbon = GameObject.Instantiate(ribbonPrefab);
                    ribbon.transform.SetParent(transform);
                    ribbon.SetActive(true);
                    // The ribbon's local position is set to zero after parenting, so its world
                    // position equals this object's position. That position is both the particle's
                    // start point and the base for the ribbon's direction.
                    ribbon.transform.localPosition = Vector3.zero;
                    ribbon.transform.rotation = Quaternion.identity;

                    // The duration argument of 0 has no effect, because RotateRibbon sets the
                    // rotation at once.
                    StartCoroutine(RotateRibbon(ribbon, (targetPosition - ribbon.transform.position), 0));
                    // The particle and the ribbon both take 0.5 seconds, so the particle's tip and
                    // the ribbon's full length arrive together.
                    StartCoroutine(MoveParticle(particle, ribbon.transform.position, targetPosition, 0.5f));
                    StartCoroutine(ScaleRibbon(ribbon, Vector3.Magnitude((targetPosition - transform.position)),0.5f));
                }

                yield return new WaitForSeconds(0.6f);
                rainbowEffect.SetActive(false);
			}

			/// <summary>
			/// Moves the particle in a straight line by lerping each axis with currentTime /
			/// duration. With duration 0.5, at 0.25 seconds it is halfway. The particle then snaps
			/// exactly onto the target, lingers 0.2 seconds and is destroyed.
			/// </summary>
			IEnumerator MoveParticle(GameObject particle, Vector3 startPos, Vector3 targetPos, float duration) {
                var currentTime = 0f;

                while (currentTime < duration) {
                    float newX = Mathf.Lerp(startPos.x, targetPos.x, currentTime / duration);
                    float newY = Mathf.Lerp(startPos.y, targetPos.y, currentTime / duration);
                    float newZ = Mathf.Lerp(startPos.z, targetPos.z, currentTime / duration);
                    particle.transform.position = new Vector3(newX, newY, newZ);
                    yield return new WaitForEndOfFrame();
                    currentTime += Time.deltaTime;
                }

                particle.transform.position = targetPos;

                yield return new WaitForSeconds(0.2f); 

                GameObject.Destroy(particle);
                yield return 0;
            }

            //根據伸長的目標向量與原始向量長度的比例做縮放
            IEnumerator ScaleRibbon(GameObject ribbon, float scaleY, float duration) {
                var currentTime = 0f;
                var newY = 0f;
                var initX = ribbon.transform.localScale.x;
                var initZ = ribbon.transform.localScale.z;
                while (currentTime < duration) {
                    // Grows the y scale from 0 to scaleY / shrinkSize. For example, a distance of
                    // 4 with shrinkSize 2 ends at a y scale of 2. The x and z scale keep their
                    // starting values.
                    newY = Mathf.Lerp(0, scaleY / shrinkSize, currentTime / duration);
                    ribbon.transform.localScale = new Vector3(initX, newY, initZ);
                    yield return new WaitForEndOfFrame();
                    currentTime += Time.deltaTime;
                }

                ribbon.transform.localScale = new Vector4(initX, scaleY / shrinkSize, initZ);
                // The ribbon is destroyed as soon as it reaches full length, 0.2 seconds before
                // the particle.
                GameObject.Destroy(ribbon);
                yield return 0;
            }

            IEnumerator RotateRibbon(GameObject ribbon, Vector3 vector, float duration) {
                // FromToRotation turns the ribbon's local up axis toward the target, so scaling
                // along y stretches the ribbon in that direction.
                ribbon.transform.rotation = Quaternion.FromToRotation(Vector3.up, vector);
                yield return 0;
            }

			public override void Run(float speed = 1) {
				// Run does not play anything itself; it only lets Update start counting toward
				// despawn.
				_isRunning = true;
			}

			void Update () {
				// After secondsUntilRemove the flag and timer are reset before Despawn, so a
				// pooled instance starts clean when it is reused.
				if (destroyWhenFinished && _isRunning && secondsUntilRemove > 0) {
					_timeElapsed += Time.deltaTime;
					if (_timeElapsed > secondsUntilRemove) {
						_isRunning = false;
						_timeElapsed = 0.0f;
						GamePool.instance.Despawn (transform);
					}
				}
			}
        }
    }
}
