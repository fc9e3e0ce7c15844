/*
 * Plays the front and back Spine clips of a quoits effect from their start. One frame after both
 * begin, moves the effect from (100, 100, 0) to the target plus the board offset. The back
 * renderer is drawn at sorting order 5 at first and dropped to -2 after 0.44 seconds, when its
 * layer name is also set back. Only the Quoits type starts this, and disabling hides both
 * skeletons.
 */
using Alsanor.Hex4;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prineza
{
	public class QuoitsEffectView : Alsanor.Hex4.EffectView
	{
		public Spine.Unity.SkeletonAnimation frontAni;
		public Spine.Unity.SkeletonAnimation backAni;
		
		
		void OnDisable()
		{
			this.frontAni.gameObject.SetActive(false);
			this.backAni.gameObject.SetActive(false);
		}

		public override void Init(IDictionary<string, object> options)
		{
			this.secondsUntilRemove = 0.8f;
			this.duration = 0.8f;
			ProjectileType type = (ProjectileType)options["type"];
			Vector3 pos = (Vector3)options["targetPosition"] + GlobalConstants.BOARD_OFFSET;
			this.gameObject.transform.position = new Vector3(100, 100, 0);

			switch (type)
			{
			case ProjectileType.Quoits:
				StartCoroutine(this.PlayAnimation(pos));
				break;
			}
		}
		
		IEnumerator PlayAnimation(Vector3 pos)
		{
			this.frontAni.gameObject.SetActive(true);
			this.backAni.gameObject.SetActive(true);
			// Both states must exist before either clip plays.
			while(frontAni.state == null || backAni.state == null)
			{
				yield return null;
			}
			MeshRenderer backMeshRender = backAni.GetComponent<MeshRenderer> ();
			// 原始 sorting 用来恢复
			string layerName = backMeshRender.sortingLayerName;
			backMeshRender.sortingOrder = 5;
			Spine.TrackEntry entry = GlobalGameFunction.PlaySpineAnimationSafe(this.frontAni, "front", false);
			entry.AnimationStart = 0;
			entry = GlobalGameFunction.PlaySpineAnimationSafe(this.backAni, "back", false);
			entry.AnimationStart = 0;
			yield return null;
			this.gameObject.transform.position = pos;
			// 等0.44秒后背景板落到最下层（避免挡住冰块）
			yield return new WaitForSeconds (0.44f);
			backMeshRender.sortingOrder = -2;
			// Only the layer name read earlier is restored; the order stays at -2.
			backMeshRender.sortingLayerName = layerName;
		}
	}
}
