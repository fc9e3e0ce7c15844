/*
 * Turns each handled colour cell into a copy of itemType that flies in from startIndex. Cells that
 * are blocked, or whose item carries PreventRainSpawning, are only hit on all layers. For other
 * cells the item is removed without a spawn and dissolved. Its empty replacement is initialised as
 * itemType at startIndex and moved to its cell, with _currentDelay staggering the moves across one
 * Execute.
 */
using strange.extensions.command.impl;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class SpawnItemOnColors : HandleColors
    {
        [Inject]
        public string itemType { get; set; }

		[Inject]
		public int startIndex { get; set; }

		[Inject]
		public HitAllLayersHelper hitAllLayers { get; set; }

		[Inject]
		public RemoveAndScoreItemHelper removeAndScoreItem { get; set; }

		[Inject]
		public DissolveItemHelper dissolveItem { get; set; }

	    [Inject]
	    public InitItemSignal initItem { get; set; }

	    [Inject]
	    public IItemHelper itemHelper { get; set; }

        [Inject]
        public MoveItemToSignal moveItemTo { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		float _currentDelay;

		override public void Execute()
        {
            _currentDelay = 0;
            // _currentDelay is reset before base.Execute so each run's stagger starts at 0.
            base.Execute();
		}

        override protected void HandleColor(int index)
        {
            var blocked = itemHelper.IsBlocked(index);
			if (blocked || board.GetItemAt(LayerId.Items, index).HasComponent(CId.PreventRainSpawning))
			{
                hitAllLayers.Execute(index, false, 0);
				return;
			}

            var originUseSpecialItem = false;
            var origin = board.GetItemAt(LayerId.Items, index);

            // The item at startIndex decides whether each spawned item is given
            // Companion_Skill_Add.
            var companion = board.GetItemAt(LayerId.Items, this.startIndex);
            if (companion.HasComponent(CId.Companion_Skill_Add))
            {
                originUseSpecialItem = true;
            }          

            var delay = origin.EnsureComponent(CId.ItemEventsBaseDelay) as Delay;
            delay.delay += _currentDelay;

			// With spawnItem false, RemoveAndScoreItemHelper puts a fresh placeholder at index;
			// that placeholder is the destination read below.
			removeAndScoreItem.Execute(origin, new RemoveAndScoreItemHelper.Options { removeView = false, spawnItem = false });

			dissolveItem.Execute(origin);

			var destination = board.GetItemAt(LayerId.Items, index);
			initItem.Dispatch(destination, itemType, startIndex, new InitItemOptionsVO { initFromLevelData = false });

            if (originUseSpecialItem)
            {
                destination.AddComponent(CId.Companion_Skill_Add);

                originUseSpecialItem = false;
            }            

			if (destination.HasComponent(CId.Exploding))
			{
				var exploding = destination.GetComponent(CId.Exploding) as Exploding;
				exploding.amount = 1;
			}

			destination.AddComponent(CId.PreventScoring);
			destination.AddComponent<Activated>(CId.Activated);

			moveItemTo.Dispatch(destination, index, settings.rainItemSpawnDuration, false);

			// Moving is read right after the dispatch, so MoveItemToSignal must add it before
			// Dispatch returns.
			var moving = destination.GetComponent(CId.Moving) as Moving;
			moving.delay = _currentDelay;

			// Example: a duration of 0.2 and three cells give move delays of 0, 0.2 and 0.4, and
			// each spawned item gets an event delay of 0.6.
			_currentDelay += settings.rainItemSpawnDuration;

			var eventDelay = destination.EnsureComponent(CId.ItemEventsBaseDelay) as Delay;
			eventDelay.delay = settings.rainItemSpawnDuration * colorIndices.Count;
        }
    }
}
