/*
 * Turns a pending CreatingSuperGem request into a special bomb on the board. If the target cell is
 * blocked, the requesting entity is recycled unless it already sits in that cell. Otherwise
 * whatever occupied the cell is recycled, and CreateSuperGems picks the bomb type from the match
 * count. The entity is then placed in the Items layer with an Appear event queued. Match lengths
 * come from the game state's special-length table, and each created bomb bumps a round statistic
 * and plays a sound.
 */
using calmefen;
using calmefen.Base;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class CreateSuperGemsSystem : Hex4System
	{
		public CreateSuperGemsSystem ()
		{
		}
		[Inject] public IItemFactory itemFactory { get; set; }
		[Inject] public IBoard board { get; set; }
		[Inject] public IRound round { get; set; }
		[Inject] public IRoundStats roundStats { get; set; }
		[Inject] public IAudioService audioService { get; set; }
		[Inject] public IObjectives objectives { get; set; }
		[Inject] public IItemHelper itemHelper { get; set; }
		[Inject] public InitItemSignal initItem { get; set; }
		[Inject] public IUIState uiState { get; set; }

		protected override int[] GetTypeIds ()
		{
			return new int[] {
				CId.CreatingSuperGem
			};
		}
		
		protected override void Process (Entity item)
		{

			// RemoveComponent returns the removed request, so its data is read while the request
			// is consumed on this pass.
			CreatingSuperGem createSuperGem = item.RemoveComponent<CreatingSuperGem> (CId.CreatingSuperGem);
			int count = createSuperGem.count;
			int index = createSuperGem.index;
			int direction = createSuperGem.direction;
			ColorId color = createSuperGem.colorId;

			Entity oldItem = this.board.GetItemAt (LayerId.Items, index);

			if (itemHelper.IsBlocked (index))
			{
				// On a blocked cell nothing is created; an entity that is not the cell's occupant
				// is recycled so it does not linger.
				if (oldItem != item)
				{
					item.AddComponent (CId.Recycle);
				}
				return;
			}

			if (oldItem != item)
			{
				oldItem.AddComponent (CId.Recycle);
			}

			this.CreateSuperGems (count, oldItem, item, index);

			// Set after the old occupant is marked for recycling and the new bomb is initialized,
			// so the cell now points at this entity.
			this.board.SetItemAt (LayerId.Items, item, index);

			ItemEvents events = item.EnsureComponent<ItemEvents> (CId.ItemEvents);
			ItemEvents.Event evt = new ItemEvents.Event { id = ItemEventId.Appear };
			events.events.Add (evt);
		}

		private void CreateSuperGems (int count, Entity oldItem, Entity item, int index)
		{
			// Only the tri-round check uses >=, and it runs first, so any count at or above its
			// length gives that bomb even if another length matches too. The others need an exact
			// match, and a count matching none of the four lengths initializes nothing. E.g. if
			// the tri-round length were 5, counts 5, 6 and 7 all give a tri-round bomb.
			if (count >= uiState.gameState.GetSpecialLength(ItemTypeId.TriRoundBomb))
			{
				
				ItemType type = oldItem.GetComponent<ItemType> (CId.ItemType);

				itemFactory.InitTriRoundBomb (item, index);
				
				roundStats.rainbowsCreated++;
		        audioService.Play(AudioId.CreateTripleBomb, 0.26f, true);
			}
			else if (count == uiState.gameState.GetSpecialLength(ItemTypeId.RoundBomb))
			{
				itemFactory.InitRoundBomb (item, index);
				roundStats.bombsCreated++;
		        audioService.Play(AudioId.CreateBomb, 0.26f, true);
			}
			else if (count == uiState.gameState.GetSpecialLength(ItemTypeId.LineBomb))
			{
				ItemType type = oldItem.GetComponent<ItemType> (CId.ItemType);
				itemFactory.InitLineBomb (item, index);
				roundStats.bulletsCreated++;
				audioService.Play(AudioId.CreateBullet, 0.26f, true);

			}
			else if (count == uiState.gameState.GetSpecialLength(ItemTypeId.DoubleRoundBomb))
			{
				ItemType type = oldItem.GetComponent<ItemType>(CId.ItemType);
				itemFactory.InitDoubleRoundBomb(item, index);
				roundStats.bulletsCreated++;
		        audioService.Play(AudioId.CreateDoubleBomb, 0.26f, true);
			}



		}

	}
}
