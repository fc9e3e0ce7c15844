/*
 * Places a star bomb on the activated cell and marks it Activated at once, so it fires in the same
 * handling phase.
 */
using Entitas;
using DG.Tweening;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ActivateStarDroidCompanion : ActivatePlaceSpecialCompanion
	{
		protected override void InitSpecial(Entity item, int index)
		{
			skillType = CompanionTypeId.StarDroid;
			
			itemFactory.InitStarBomb(item, index);
			item.AddComponent<Activated>(CId.Activated);
		}
	}
}
