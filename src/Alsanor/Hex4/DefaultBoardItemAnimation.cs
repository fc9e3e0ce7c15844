/*
 * Plays legacy Animation clips on a board item in response to item events, driven by three static
 * tables: the events it reacts to, a clip name for each event, and a duration reported back for
 * each event. Reset events (Idle, Initial and both swaps) stop playback and restore the local
 * transform. LastHurrah triples the speed used for later clips. Each other accepted event starts a
 * coroutine that plays its clip after the event's delay, and waits for "onGem_appear" to finish if
 * that clip is still playing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {
	[RequireComponent(typeof(UnityEngine.Animation))]
	public class DefaultBoardItemAnimation : ComponentEventReceiverBase {
		/// <summary>
		/// Events not in this list start nothing, but a duration is still returned for them.
		/// </summary>
		private static readonly List<ItemEventId> acceptedEvents = new List<ItemEventId>
		{
			ItemEventId.Bounce,
			ItemEventId.Triggered,
			ItemEventId.Hint,
			ItemEventId.Dissolve,
			ItemEventId.Idle,
			ItemEventId.LastHurrah,
			ItemEventId.Remove,
			ItemEventId.Appear,
			ItemEventId.Throw,
			ItemEventId.SpiralIn,
			ItemEventId.SwapActive,
			ItemEventId.SwapPassive,
			ItemEventId.Hit,
			ItemEventId.Clamp,
			ItemEventId.Pipe_Out,
			ItemEventId.Pipe_In,
			ItemEventId.Switch_in,
			ItemEventId.Initial,
			ItemEventId.Bomb_Standby
		};

		/// <summary>
		/// Triggered and Hint share the hint clip, and Switch_in reuses the pipe-in clip. An
		/// accepted event with no entry here, such as Bomb_Standby, plays nothing.
		/// </summary>
		private static readonly Dictionary<ItemEventId, string> eventAnimationMapping =
			new Dictionary<ItemEventId, string>
		{
			{ItemEventId.Bounce, "onGem_bounce"},
			{ItemEventId.Hint, "onGem_hint"},
			{ItemEventId.Triggered, "onGem_hint"},
			{ItemEventId.Dissolve, "onGem_dissolve"},
			{ItemEventId.Remove, "onGem_remove"},
			{ItemEventId.Appear, "onGem_appear"},
			{ItemEventId.Throw, "onGem_throw"},
			{ItemEventId.SpiralIn, "onGem_spiralIn"},
			{ItemEventId.SwapActive, "onGem_swap_active"},
			{ItemEventId.SwapPassive, "onGem_swap_passive"},
			{ItemEventId.Hit, "onGem_hit"},
			{ItemEventId.Clamp, "onGem_clamp"},
			{ItemEventId.Pipe_In, "onGem_pipe_in"},
			{ItemEventId.Pipe_Out, "onGem_pipe_out"},
			{ItemEventId.Switch_in, "onGem_pipe_in"}
		};

		/// <summary>
		/// OnEvent returns these fixed values instead of the delay, including Merge and Copy, which
		/// are not accepted and start no clip.
		/// </summary>
		private static readonly Dictionary<ItemEventId, float> animationDuration = new Dictionary<ItemEventId, float>
		{
			{ItemEventId.Appear, 0.25f},
			{ItemEventId.Hit, 1.0f},
			{ItemEventId.Dissolve, 0.4f},
			{ItemEventId.Merge, 0.4f},
			{ItemEventId.Copy, 0.6f},
			{ItemEventId.Switch_in, 0.4f}
		};

		float _animationSpeed = 1.0f;

		public DefaultBoardItemAnimation() {
		}

		public override float OnEvent(ItemEvents.Event itemEvent) {
			if (GetComponent<UnityEngine.Animation>() != null && acceptedEvents.Contains(itemEvent.id)) {
				// Cancels any delayed clip still waiting, so the newest accepted event wins.
				StopAllCoroutines();
				if (itemEvent.id == ItemEventId.Idle ||
					itemEvent.id == ItemEventId.Initial ||
					itemEvent.id == ItemEventId.SwapActive ||
					itemEvent.id == ItemEventId.SwapPassive) {
					
					var animation = GetComponent<UnityEngine.Animation>();
					if (animation != null) {
						animation.Stop();
					}

					// Restores the normal speed after a LastHurrah raised it.
					_animationSpeed = 1.0f;

					this.transform.localRotation = UnityEngine.Quaternion.identity;
					this.transform.localScale = UnityEngine.Vector3.one;
					this.transform.localPosition = UnityEngine.Vector3.zero;
				}
				else if (itemEvent.id == ItemEventId.LastHurrah) {
					GetComponent<UnityEngine.Animation>().Stop();
					transform.localScale = UnityEngine.Vector3.one;

					InitLastHurrah();
				}
				else {
					StartCoroutine(PlayAnimationDelayed(itemEvent.id, itemEvent.delay));
				}
			}
			// For example, Hit with delay 0.2 returns 1.0, while Bounce with delay 0.2 returns
			// 0.2.
			return animationDuration.ContainsKey(itemEvent.id) ? animationDuration[itemEvent.id] : itemEvent.delay;
		}

		private void InitLastHurrah() {
			_animationSpeed = 3.0f;
		}

		private System.Collections.IEnumerator PlayAnimationDelayed(ItemEventId eventId, float delay) {
			if (!eventAnimationMapping.ContainsKey(eventId)) {
				yield break;
			}

			//setup animation for Animation component
			GlobalUtility.BeginProfilerSample("GetComponent<Animation>() ");
			string animationId = eventAnimationMapping[eventId];
			// The state is looked up before the wait; if the clip is missing, the coroutine ends
			// without playing anything.
			AnimationState aniState = this.GetComponent<UnityEngine.Animation>()[animationId];
			GlobalUtility.EndProfilerSample("GetComponent<Animation>() ");

			if (null != aniState) {
				yield return new WaitForSeconds(delay);
				GlobalUtility.BeginProfilerSample("PlayAnimatin " + animationId);
				Animation animationTarget = this.GetComponent<UnityEngine.Animation>();
				
				// if GameObject Animation component is already playing "onGem_appear"
				// then set up listener for playing "onGem_appear" end first, then play the "animationId"
				if (animationTarget.IsPlaying(eventAnimationMapping[ItemEventId.Appear])) {
					// Deferring the play until the appear clip ends keeps StopAll from cutting
					// that clip short.
					calmefen.UnityHelper.CallOnAnimationEnd(animationTarget,
					                                     new calmefen.UnityHelper.CALL_FUNC_ANIMATION(() => {
						animationTarget[animationId].speed = _animationSpeed;
						animationTarget.Play(animationId, PlayMode.StopAll);
					}));
				}else{ //directly play animation
					animationTarget[animationId].speed = _animationSpeed;
					// PlayMode.StopAll stops every other clip on the component before this one
					// starts.
					animationTarget.Play(animationId, PlayMode.StopAll);
				}				
				GlobalUtility.EndProfilerSample("PlayAnimatin " + animationId);
			}
		}
	}
}
