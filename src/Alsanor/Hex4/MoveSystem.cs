/*
 * Moves entities along a MovePath each tick. Elapsed time builds up on the path, steps that have
 * already ended are skipped, and the position inside the current step is tweened between the
 * previous and current step targets. Each position write flags UpdateScreenPosition, so
 * RenderPositionSystem pushes the new position to the view later. When a converting item passes
 * the step whose target matches its converter's changeScreenPos, ProcessConverter rebuilds the
 * item through the item factory but keeps its path and screen position. After the last step the
 * item snaps to the final target, gets a bounce event and a sound, and loses its MovePath.
 */
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	// doesn't own anything
	public class MoveSystem : Hex4System
	{
		[Inject]
		public ITimeTicker timeTicker{ get; set; }

		[Inject]
		public IColors colors{ get; set; }

		[Inject]
		public IItemFactory itemFactory{ get; set; }

		protected override int[] GetTypeIds() {
			return new int[]{ CId.MovePath, CId.ScreenPosition };
		}

		/// <summary>
		/// One call can use up several steps when the tick delta covers more than one step. The
		/// loop stops at the first step whose end time (targetTime plus the path delay) is still
		/// ahead.
		/// </summary>
		protected override void Process(Entitas.Entity item) {
			MovePath movePath = item.GetComponent<MovePath>(CId.MovePath);
			movePath.currentTime += timeTicker.delta;

			MoveStep step = movePath.currentStep;

			while (step != null) {
				bool reachedActualTarget = false;

				// The step is still running. Elapsed time is measured from the previous step's end
				// plus the delay. For example, with a previous target time of 1.0, a step target
				// time of 1.5, a delay of 0.2 and a currentTime of 1.45, the tween is at 0.25 of a
				// 0.5 duration. With no previous step, no position is written this tick.
				if (movePath.currentTime < step.targetTime + movePath.delay) {
					MoveStep prevStep = movePath.previousStep;
					if (prevStep != null) {
						float actualStepDuration = step.targetTime - prevStep.targetTime;
						float actualCurrentTime = movePath.currentTime - (prevStep.targetTime + movePath.delay);

						Vector2 prevTargetPos = prevStep.targetPosition;
						Vector2 currentTargetPos = step.targetPosition;

						var next = movePath.nextStep;
						// Easing is used when this step is the last one or is followed by a wait
						// step, so movement into a stop is shaped differently from movement
						// through a waypoint.
						bool easeOut = next == null || next.isWaitStep;
						
						float x = TweenPosition(actualCurrentTime, actualStepDuration, currentTargetPos.x, prevTargetPos.x, easeOut);
						float y = TweenPosition(actualCurrentTime, actualStepDuration, currentTargetPos.y, prevTargetPos.y, easeOut);

						UpdatePosition(item, x, y);
					}

					break;
				} else if (item.HasComponent(CId.Converted)) {
					// update movePath position and converter changeScreenPos
					var converter = item.GetComponent<ConverterType>(CId.ConverterType);
					// The step has already ended. A converting item is converted once it has
					// passed the step whose target equals the converter's changeScreenPos.
					var pos = converter.changeScreenPos;
					if (pos.x == step.targetPosition.x && pos.y == step.targetPosition.y) {
						// change item to converted type
						ProcessConverter(item);
					}
				}

				step = movePath.AdvanceToNextStep();
				
				// adjust next targetTime to previous targetTime
				float previousDurationWeight = 0.8f;
				if (step != null && step.isWaitStep) {
					// A following wait step has its end time pulled 20% of the way toward the
					// current time. For example, a currentTime of 1.0 and a targetTime of 2.0 give
					// 0.2 + 1.6 = 1.8.
					step.targetTime = (1f - previousDurationWeight) * movePath.currentTime + previousDurationWeight * step.targetTime;
				}

			}

			// This runs only once the steps are used up. The item is placed exactly on the last
			// target, and the path is then removed so this system stops selecting the item.
			if (step == null) {
				Vector2 finalPosition = movePath.previousStep.targetPosition;
				UpdatePosition(item, finalPosition.x, finalPosition.y);
				Bounce(item);
				item.RemoveComponent(CId.MovePath);
			}
		}

		/// <summary>
		/// Processes and initializes converted items
		/// </summary>
		/// <param name="item">Item.</param>
		protected void ProcessConverter(Entitas.Entity item) {
			// Components are fetched before the factory call because the factory re-initialises
			// the entity. The saved MovePath and ScreenPosition references are put back
			// afterwards.
			var converter = item.GetComponent<ConverterType>(CId.ConverterType);
			string convertType = converter.id;
			var movePath = item.GetComponent<MovePath>(CId.MovePath);
			var screenPosition = item.GetComponent<ScreenPosition>(CId.ScreenPosition);
			int boardIndex = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
			
			if (ConverterTypeId.Gem == convertType) {
				itemFactory.InitNormalGem(item, boardIndex, colors.GetRandomColor());
			} else if (ConverterTypeId.Bullet == convertType) {
				itemFactory.InitLineBomb(item, boardIndex);
			} else if (ConverterTypeId.Bomb == convertType) {
				itemFactory.InitRoundBomb(item, boardIndex);
			} else if (ConverterTypeId.Cannon == convertType) {
				itemFactory.InitCannonGem(item, boardIndex, colors.GetRandColor(), 7);
			} else if (ConverterTypeId.Ice == convertType) {
				itemFactory.InitDirtGem(item, boardIndex, false);
			} else if (ConverterTypeId.Question == convertType) {
				itemFactory.InitQuestionGem(item, boardIndex, colors.GetRandomColor());
			} else if (ConverterTypeId.Rainbow == convertType) {
				itemFactory.InitRainbow(item, boardIndex);
			} else if (ConverterTypeId.Ranbomb == convertType) {
				// Range with int arguments excludes the upper bound, so rand is 1, 2 or 3, one
				// value per bomb kind.
				int rand = UnityEngine.Random.Range(1, 4);
				if (rand == 1) {
					itemFactory.InitLineBomb(item, boardIndex);
				} else if (rand == 2) {
					itemFactory.InitRoundBomb(item, boardIndex);
				} else {
					itemFactory.InitRainbow(item, boardIndex);
				}
			} else if (ConverterTypeId.RandomIce == convertType) {
				// The ice level is drawn from 1 to 5.
				int iceLevel = UnityEngine.Random.Range(1, 6);
				itemFactory.InitDirtGem(item, boardIndex, false, iceLevel);
			}

			// Need to reset movePath & screenPosition because they were removed in factory
			item.ReplaceComponent(CId.MovePath, movePath);
			item.ReplaceComponent(CId.ScreenPosition, screenPosition);
			// Converted is cleared even for an unmatched converter id, where no factory call was
			// made.
			item.RemoveComponent(CId.Converted);
		}


		/// <summary>
		/// With easeOut, the offset from startPos comes from Equations.QuadEaseIn with a begin of 0
		/// and a change of targetPos - startPos. Otherwise it is a plain Lerp on currentTime /
		/// duration, which Mathf.Lerp clamps to the 0–1 range.
		/// </summary>
		private float TweenPosition(float currentTime, float duration, float targetPos, float startPos, bool easeOut) {
			if (easeOut) {
				float dif = Alsanor.Utils.Equations.QuadEaseIn(currentTime, duration, 0f, targetPos - startPos);
				return startPos + dif;
			} else {
				return Mathf.Lerp(startPos, targetPos, currentTime / duration);
			}
		}

		/// <summary>
		/// Changes the existing ScreenPosition in place and only flags it. The view is moved later
		/// by RenderPositionSystem, which consumes UpdateScreenPosition.
		/// </summary>
		private void UpdatePosition(Entitas.Entity item, float x, float y) {
			var pos = item.GetComponent<ScreenPosition>(CId.ScreenPosition);
			pos.x = x;
			pos.y = y;

			// Set to a new position so that RenderPositionSystem can do the search
			item.EnsureComponent(CId.UpdateScreenPosition);
		}

		private void Bounce(Entitas.Entity item) {
			// ItemEvents is ensured before the early-return check, so the item carries an
			// ItemEvents component even when no bounce is queued.
			var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);

			// No bounce is queued when a Pipe_Out event is already pending or the item carries
			// PreventBounce.
			if (itemEvents.GetEventByID(ItemEventId.Pipe_Out) != null || item.HasComponent(CId.PreventBounce)) {
				return;
			}
			
			ItemEvents.Event itemEvent = new ItemEvents.Event() { id = ItemEventId.Bounce };
			itemEvents.events.Add(itemEvent);
			// PlaySoundSystem later counts down and plays the added PlaySound.
			var playSound = item.AddComponent<PlaySound>(CId.PlaySound);
		}
	}
}
