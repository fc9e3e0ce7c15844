/*
 * View for one board item: handles a list of item events and returns a float, moves, updates
 * sprite layers, removes itself with an optional delay, and reports its world position.
 */
using Entitas;
using Alsanor.Foundation.Json;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IComponentView
	{
		float HandleItemEvents(List<ItemEvents.Event> listOfEvents);
		void UpdatePosition(float x, float y);
		void UpdateLayer(int index, string spriteName, string layerName, int cullingLayer);
		void Remove(float delay = 0.0f);
		UnityEngine.Vector3 GetWorldPosition();
	}
}
