/*
 * Converts every item in the activated cell's row into pre-activated horizontal line bombs that
 * explode at once.
 */
using System.Collections.Generic;
using Entitas;
using DG.Tweening;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ActivateSkillForceRowBulletCompanion: SkillPlaceSpecialCompanion
	{
		/// <summary>
		/// Accepts the cell if any entity on any of its layers has hitpoints.
		/// </summary>
		protected override bool CanPlaceSpecial(int index)
		{
			IList<Entity> items = board.GetItemsAt (index);
			bool canPlace = false;

			foreach (Entity item in items) 
			{
				canPlace |= item.HasComponent(CId.Hitpoints);
			}

			return canPlace;
		}
		/// <summary>
		/// The passed item is ignored. Each row item is rebuilt in place with the horizontal
		/// prefab, marked Activated, and given an Exploding component with radius 0, amount 1 and
		/// all layers destroyed. BulletShooting is removed.
		/// </summary>
		protected override void InitSpecial(Entity _item, int index)
		{
			skillType = CompanionTypeId.S_ActivateForceRowBullet;
			List<Entity> items = board.FindItemsAtSameRow (index);
			for (int i = 0; i < items.Count; i++)
			{
				Entity item = items [i];
				int x = item.GetComponent<BoardPosition> (CId.BoardPosition).index;
	            itemFactory.InitLineBomb(item,x);
	            ViewComponent viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
	            viewComponent.prefabId = "Prefabs/Game/Items/Bomb/LineBombPrefab_Horizontal";
	            item.AddComponent<Activated>(CId.Activated);
	            item.RemoveComponent(CId.BulletShooting);
	            Exploding exploding = item.AddComponent<Exploding>(CId.Exploding);
	            exploding.radius = 0;
	            exploding.amount = 1;
	            exploding.destroyAllLayers = true;

			}
		}
	}
}
