/*
 * Attaches an item event with the injected id to the origin entity. The event carries the world
 * positions of the affected items and the color. A dissolve delay is then set on every non-Empty
 * entity at those board indices.
 */
using System.Collections.Generic;
using UnityEngine;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class ShowLightningBoltEffect : Command
	{
		[Inject]
		public ItemEventId itemEventId { get; set; }

		[Inject]
		public Entity origin { get; set; }

		[Inject]
		public List<int> colorIndices { get; set; }
		
		[Inject]
		public ColorId colorId { get; set; }
		
		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IColors colors { get; set; }

		private const float GEMS_DISSOLVE_DELAY = 2.0f;

		public override void Execute()
		{
			ItemEvents itemEvents = origin.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event evt = new ItemEvents.Event();
			evt.id = itemEventId;
			evt.options["coordinates"] = GatherEffectCoordinates(colorIndices);
			evt.options["color"] = colors.GetColor(colorId);
			itemEvents.events.Add (evt);

			AddAnimationDelay(colorIndices, GEMS_DISSOLVE_DELAY, CId.ItemEventsBaseDelay);
		}

		/// <summary>
		/// Positions are taken from the Items layer entity at each index and keep the order of the
		/// given indices. Each of those entities is expected to have a ViewComponent.
		/// </summary>
		protected List<Vector3> GatherEffectCoordinates(List<int> affectedIndices)
		{
			List<Vector3> coordinates = new List<Vector3>(); 
			for(int i = 0, count = affectedIndices.Count; i < count; i++)
			{
				int index = affectedIndices[i];
				Entity entity = board.GetItemAt(LayerId.Items, index);
				ViewComponent viewComponent = entity.GetComponent<ViewComponent>(CId.ViewComponent);
				coordinates.Add(viewComponent.view.GetWorldPosition()); 
			}
			return coordinates;
		}

		/// <summary>
		/// The delay is set on entities from every layer at each index, skipping those marked
		/// Empty. The given delay is returned unchanged.
		/// </summary>
		protected float AddAnimationDelay(List<int> affectedIndices, float delay, int delayComponent)
		{
			for(int i = 0, count = affectedIndices.Count; i < count; i++)
			{
				int index = affectedIndices[i];
				IList<Entity> entities = board.GetItemsAt (index);
				for(int j = 0; j < entities.Count; j++)
				{
					Entity entity = entities[j];
					if(!entity.HasComponent(CId.Empty))
					{
						Delay delayCmp = entity.EnsureComponent<Delay>(delayComponent);
						delayCmp.delay = delay;
					}
				}
			}
			return delay;
		}
	}
}
