/*
 * Board view for spider items, like ComponentView but without pooling: layers load from Resources
 * and Remove destroys the object. It relays item events to every ComponentEventReceiverBase on
 * itself and its children and returns the longest reported duration. Receivers are looked up again
 * on each HandleItemEvents call. SetToInitalState uses the list from the last lookup.
 */
namespace Alsanor.Hex4 {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public class SpiderComponentView : RegistryView, IComponentView {
		IDictionary<int, GameObject> _layers = new Dictionary<int, GameObject>();
		ComponentEventReceiverBase[] _evenReceivers = new ComponentEventReceiverBase[0];


		private void Awake()
		{		
			_evenReceivers = GetComponentsInChildren<ComponentEventReceiverBase>();
		}

		/// <summary>
		/// Only sends the Initial event; it does not reactivate the object or reset animations.
		/// </summary>
		public void SetToInitalState()
		{
			ItemEvents.Event initEvent = new ItemEvents.Event { id = ItemEventId.Initial };
			HandleItemEvent (initEvent);
		
		}

		/// <summary>
		/// Refreshes the receiver list first, then removes conflicting events from the caller's
		/// list in place and returns the largest duration.
		/// </summary>
		public float HandleItemEvents(List<ItemEvents.Event> listOfEvents) {
			_evenReceivers = GetComponentsInChildren<ComponentEventReceiverBase> ();
			listOfEvents = RemoveConflictingEvents(listOfEvents);		
			float duration = 0;

			foreach (ItemEvents.Event itemEvent in listOfEvents) {
				duration = Mathf.Max (duration, HandleItemEvent(itemEvent));
			}
			return duration;
		}

		float HandleItemEvent(ItemEvents.Event itemEvent)
		{
			float duration = 0;

			for (int i = 0; i < _evenReceivers.Length; i++) {
				float effectDuration = _evenReceivers [i].OnEvent (itemEvent);
				if (effectDuration > duration) {
					duration = effectDuration;
				}
			}

			return duration;
		}

		public void UpdatePosition(float x, float y) {
			var pos = transform.localPosition;
			pos.x = x;
			pos.y = y;
			transform.localPosition = pos;
		}

		/// <summary>
		/// Pending layer updates on this component are cancelled so only the latest call applies.
		/// </summary>
		public void UpdateLayer(int index, string spriteName, string layerName, int cullingLayer) {
			StopAllCoroutines ();
			StartCoroutine (DelayedUpdateLayerRoutine (index, spriteName, layerName, cullingLayer));
		}

		/// <summary>
		/// Destroys the item after delay seconds; effects parented under it are destroyed with it.
		/// </summary>
		public void Remove(float delay = 0f) {
			Destroy (gameObject, delay);
		}

		GameObject CreateLayer(int index) {
			// Loads a new layer from the resource path and places it under the first child at its
			// origin.
			GameObject go = this.CreateFromResources<GameObject>("Prefabs/Game/BoardItemLayer");
			go.transform.parent = transform.GetChild (0).transform;
			go.transform.localPosition = Vector3.zero;

			_layers [index] = go;
			return go;
		}

		/// <summary>
		/// Same rules as ComponentView: Dissolve and Activated drop Idle, then SpiralIn drops
		/// Dissolve.
		/// </summary>
		List<ItemEvents.Event> RemoveConflictingEvents(List<ItemEvents.Event> listOfEvents) {
			ExcludeEventsOfType(listOfEvents, ItemEventId.Dissolve, ItemEventId.Idle);
			ExcludeEventsOfType(listOfEvents, ItemEventId.Activated, ItemEventId.Idle);
			ExcludeEventsOfType(listOfEvents, ItemEventId.SpiralIn, ItemEventId.Dissolve);		

			return listOfEvents;
		}

		/// <summary>
		/// The break after RemoveAll stops the foreach over a list that just changed, which would
		/// otherwise throw.
		/// </summary>
		static void ExcludeEventsOfType(List<ItemEvents.Event> listOfEvents, ItemEventId lookForID, ItemEventId removeID) {
			foreach (ItemEvents.Event itemEvent in listOfEvents) {
				if (itemEvent.id == lookForID) {
					listOfEvents.RemoveAll(e1 => {
						return e1.id == removeID;
					});

					break;
				}
			}
		}

		/// <summary>
		/// At the end of the frame, a non-null spriteName creates or updates the layer with sprite,
		/// sorting layer, culling layer and scale 0.75; null destroys an existing layer and forgets
		/// its index.
		/// </summary>
		IEnumerator DelayedUpdateLayerRoutine (int index, string spriteName, string layerName, int cullingLayer) {
			yield return new WaitForEndOfFrame ();

			GameObject layer;
			_layers.TryGetValue (index, out layer);

			if (spriteName != null) {
				layer = layer ?? CreateLayer (index);
				layer.layer = cullingLayer;
				var spriteRenderer = layer.GetComponent<SpriteRenderer>();
				spriteRenderer.sprite = spriteRegistry.GetSprite(spriteName);
				spriteRenderer.sortingLayerName = layerName;
				float scale = 0.75f;
				layer.transform.localScale = new Vector3 (scale, scale, 1);
			} else if (layer != null) {
				_layers.Remove (index);
				Destroy (layer);
			}
		}

		public Vector3 GetWorldPosition()
		{
			return transform.position;
		}
	} //SpiderComponentView
} //namespace
