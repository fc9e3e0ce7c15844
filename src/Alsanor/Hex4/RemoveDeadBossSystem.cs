/*
 * Turns each DeadBoss entity, as produced by the cleanups in ResolveBossDamageSystem, into an
 * empty item on the Items layer at its board index, and registers it with the board again.
 */
namespace Alsanor.Hex4
{
	// changes everything!
	class RemoveDeadBossSystem : Hex4System
	{
		public RemoveDeadBossSystem ()
		{
		}
		
		[Inject]
		public IItemFactory factory {get; set;}

		[Inject]
		public IBoard board { get; set;}

		[Inject]
		public IEntityCache entityCache { get; set;}

		protected override int[] GetTypeIds()
		{
			return new int[] { CId.DeadBoss };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			// Replace Boss by an Empty item so it can be removed.
			int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
			// The board index is read just before this line because InitEmptyItem re-initialises
			// the entity.
			factory.InitEmptyItem(item, index, LayerId.Items);
			board.SetItemAt(LayerId.Items, item, index, false);
			item.RemoveComponent(CId.DeadBoss);
		}
	}
}
