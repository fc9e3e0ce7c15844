/*
 * Holds the companion boost commands. Two of them scan Items-layer entities with an ItemType and
 * hit all layers at the position of each Cream or Dirt item. BoostPlaceSpecialCompanion checks the
 * activated cell and, if allowed, re-initialises that cell's Items-layer entity as a special item,
 * reports the activation and enters the item-handling phase. Subclasses pick the special by
 * overriding InitSpecial, while the _R variant ignores the activated cell and turns randomly found
 * items into rainbows.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class BoostDissolveCreamCompanion : Command
	{
		[Inject] public IBoard board { get; set; }
		[Inject] public HitAllLayersHelper hitAllLayers { get; set; }

		public override void Execute()
		{
			IEnumerable<Entity> entities = board.FindItemsWithComponent(LayerId.Items, CId.ItemType);
			foreach (Entity entity in entities)
			{
				ItemType type = entity.GetComponent<ItemType>(CId.ItemType);
				if (type.id == ItemTypeId.Cream)
				{
					BoardPosition position = entity.GetComponent<BoardPosition>(CId.BoardPosition);
					// Items without a BoardPosition are skipped rather than hit.
					if (position != null)
					{
						hitAllLayers.Execute(position.index, false);
					}
				}
			}
		}
	}

	public class BoostDissolveDirtCompanion : Command
	{
		[Inject] public IBoard board { get; set; }
		[Inject] public HitAllLayersHelper hitAllLayers { get; set; }

		public override void Execute()
		{
			IEnumerable<Entity> entities = board.FindItemsWithComponent(LayerId.Items, CId.ItemType);
			foreach (Entity entity in entities)
			{
				ItemType type = entity.GetComponent<ItemType>(CId.ItemType);
				if (type.id == ItemTypeId.Dirt)
				{
					BoardPosition position = entity.GetComponent<BoardPosition>(CId.BoardPosition);
					if (position != null)
					{
						hitAllLayers.Execute(position.index, false);
					}
				}
			}
		}
	}

	public class BoostPlaceSpecialCompanion : BoostActivateCompanion
	{
		[Inject] public IItemFactory itemFactory { get; set; }

		public override void Execute()
		{
			// When the cell is rejected, nothing is added, no activation is reported and the phase
			// is left unchanged.
			if (CanPlaceSpecial(activatedIndex))
			{
				AddSpecial(activatedIndex);
				ActivatedCompanion();
				EnterHandleItemsPhase();
			}
		}

		/// <summary>
		/// Allows placement only if no entity in the stack has SwapBlocking and at least one has
		/// ItemColor without Climbing or NoChangeColor; a coloured gem under a SwapBlocking cover
		/// is therefore rejected.
		/// </summary>
		protected virtual bool CanPlaceSpecial(int index)
		{
			IList<Entity> items = board.GetItemsAt(index);
			bool canPlace = false;
			bool canReplace = false;
			foreach (Entity item in items)
			{
				canPlace |= item.HasComponent(CId.SwapBlocking);
				canReplace |= item.HasComponent(CId.ItemColor)
				              && !item.HasComponent(CId.Climbing)
				              && !item.HasComponent(CId.NoChangeColor);
			}
			return !canPlace && canReplace;
		}

		protected virtual void AddSpecial(int index)
		{
			// The existing entity is re-initialised in place and then written back to the same
			// cell, not replaced by a new one.
			Entity item = board.GetItemAt(LayerId.Items, index);
			InitSpecial(item, index);
			board.SetItemAt(LayerId.Items, item, index);
		}

		protected virtual void InitSpecial(Entity item, int index)
		{
			itemFactory.InitNormalGem(item, index, ColorId.Color1);
		}
	}

	public class BoostReplaceBombCompanion : BoostPlaceSpecialCompanion
	{
		protected override void InitSpecial(Entity item, int index)
		{
			itemFactory.InitSkillBomb(item, index);
		}
	}

	public class BoostReplaceCrossLineCompanion : BoostPlaceSpecialCompanion
	{
		protected override void InitSpecial(Entity item, int index)
		{
			itemFactory.InitSkillCrossLine(item, index);
		}
	}

	public class BoostReplaceDoubleBombCompanion : BoostPlaceSpecialCompanion
	{
		protected override void InitSpecial(Entity item, int index)
		{
			itemFactory.InitSkillDoubleBomb(item, index);
		}
	}

	public class BoostReplaceLineCompanion : BoostPlaceSpecialCompanion
	{
		protected override void InitSpecial(Entity item, int index)
		{
			itemFactory.InitLineBomb(item, index);
		}
	}

	public class BoostReplaceRainBombCompanion : BoostPlaceSpecialCompanion
	{
		protected override void InitSpecial(Entity item, int index)
		{
			itemFactory.InitRainbow(item, index);
		}
	}

	public class BoostReplaceRainBombCompanion_R : BoostPlaceSpecialCompanion
	{
		protected override void AddSpecial(int index)
		{
			// The activated index is ignored here, and InitSpecial ignores both arguments.
			InitSpecial(null, 0);
		}

		protected override void InitSpecial(Entity item, int index)
		{
			// Every entity in the returned index-to-entity map becomes a rainbow at its own index.
			var indexItems = board.FindRandomItemWithComponent(LayerId.Items, 1);
			foreach (int indexPos in indexItems.Keys)
			{
				Entity indexitem = indexItems[indexPos];
				itemFactory.InitRainbow(indexitem, indexPos);
			}
		}
	}

	public class BoostReplaceTriLineCompanion : BoostPlaceSpecialCompanion
	{
		protected override void InitSpecial(Entity item, int index)
		{
			itemFactory.InitTriLineBomb(item, index);
		}
	}
}
