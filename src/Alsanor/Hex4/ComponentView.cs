/*
 * Board item view that forwards item events to every ComponentEventReceiverBase on itself or its
 * children and reports the longest effect duration. Receivers are collected once in Awake, so
 * later event handling only reaches receivers present then. Sprite layers are created or removed
 * at the end of the frame in a coroutine and kept by index in _layers. Remove cleans up effects
 * and returns the item to the pool it came from.
 */
namespace Alsanor.Hex4 {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public class ComponentView : RegistryView, IComponentView {
		/// <summary>
		/// Sprite layer objects by layer index, filled by CreateLayer and emptied when a layer is
		/// cleared.
		/// </summary>
		IDictionary<int, GameObject> _layers = new Dictionary<int, GameObject>();
		ComponentEventReceiverBase[] _evenReceivers = new ComponentEventReceiverBase[0];


		private void Awake()
		{		
			// GetComponentsInChildren includes this object, so a ComponentEffectView on the same
			// object is found.
			_evenReceivers = GetComponentsInChildren<ComponentEventReceiverBase>();
		}

		/// <summary>
		/// Resets a reused item: reactivates it, stops its animation, resets the alpha animation
		/// and registers cached effect prefabs. It then sends the Initial event so receivers set
		/// their start state.
		/// </summary>
		public void SetToInitalState()
		{
			gameObject.SetActive (true);
			Animation animation = GetComponentInChildren<Animation>(true);
			if (animation != null) {
				animation.Stop ();
			}

			NormalGermAlphaAnimation normalGermAlphaAnim = GetComponentInChildren<NormalGermAlphaAnimation>(true);
			if (normalGermAlphaAnim != null) {
				normalGermAlphaAnim.Reset();
			}

			ComponentEffectView effectView = GetComponentInChildren<ComponentEffectView>(true);
			if (effectView != null) {
				effectView.AddEffectPrefabToCache();
			}

			var initEvent = new ItemEvents.Event { id = ItemEventId.Initial };
			HandleItemEvent (initEvent);

		}


		/// <summary>
		/// Removes conflicting events from the caller's list in place, then returns the longest
		/// duration any event reports; an empty list gives 0.
		/// </summary>
		public float HandleItemEvents(List<ItemEvents.Event> listOfEvents) {
			listOfEvents = RemoveConflictingEvents(listOfEvents);		
			float duration = 0;

			foreach (ItemEvents.Event itemEvent in listOfEvents) {
				duration = Mathf.Max (duration, HandleItemEvent(itemEvent));
			}
			return duration;
		}

		/// <summary>
		/// Asks every receiver and keeps the largest reply; for example, replies of 0.4 and 1.1
		/// give 1.1.
		/// </summary>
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
		/// StopAllCoroutines cancels any pending layer update on this component so only the latest
		/// call applies; StartCoroutine needs an active object, hence the check.
		/// </summary>
		public void UpdateLayer(int index, string spriteName, string layerName, int cullingLayer) {
			StopAllCoroutines ();

			if (gameObject.activeInHierarchy) {
				StartCoroutine (DelayedUpdateLayerRoutine (index, spriteName, layerName, cullingLayer));
			} else {
				Debug.LogError ("xxxxxxxxxx");
			}

		}

		/// <summary>
		/// Tracked effects are despawned first. The item then goes back to the TmpGame pool if it
		/// was spawned there, unparented first, or otherwise to GamePool, in both cases after delay
		/// seconds.
		/// </summary>
		public void Remove(float delay = 0f) {
			ComponentEffectView effectView = GetComponentInChildren<ComponentEffectView>(true);
			if (effectView != null) {
				effectView.CleanUp();
			} 

			if (PathologicalGames.PoolManager.Pools ["TmpGame"].IsSpawned (transform)) {
				transform.SetParent (null);
				PathologicalGames.PoolManager.Pools ["TmpGame"].Despawn (transform, delay);
			} else {
				GamePool.instance.Despawn (transform, delay);
			}
		}

		/// <summary>
		/// Spawns a layer from the TmpGame pool and places it under the first child at its origin.
		/// </summary>
		GameObject CreateLayer(int index) {
			GameObject go = PathologicalGames.PoolManager.Pools["TmpGame"].Spawn ("BoardItemLayer", transform).gameObject;
			go.transform.parent = transform.GetChild (0).transform;
			go.transform.localPosition = Vector3.zero;

			_layers [index] = go;
			return go;
		}

		/// <summary>
		/// Order matters: Dissolve and Activated drop Idle, then SpiralIn drops Dissolve. Example:
		/// SpiralIn, Dissolve, Idle becomes just SpiralIn, as Idle and then Dissolve are removed.
		/// </summary>
		List<ItemEvents.Event> RemoveConflictingEvents(List<ItemEvents.Event> listOfEvents) {
			ExcludeEventsOfType(listOfEvents, ItemEventId.Dissolve, ItemEventId.Idle);
			ExcludeEventsOfType(listOfEvents, ItemEventId.Activated, ItemEventId.Idle);
			ExcludeEventsOfType(listOfEvents, ItemEventId.SpiralIn, ItemEventId.Dissolve);		

			return listOfEvents;
		}

		/// <summary>
		/// If any event has lookForID, removes every event with removeID. The break is needed
		/// because RemoveAll changes the list, and continuing the foreach would throw.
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
		/// A non-null spriteName creates or updates the layer at index with that sprite, sorting
		/// layer, culling layer and scale 0.86. A null spriteName removes an existing layer,
		/// despawning it to TmpGame or destroying it.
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
				float scale = 0.86f;
				layer.transform.localScale = new Vector3 (scale, scale, 1);
			} else if (layer != null) {
				_layers.Remove (index);
				if (PathologicalGames.PoolManager.Pools ["TmpGame"].IsSpawned (layer.transform)) {
					layer.transform.SetParent (null);
					PathologicalGames.PoolManager.Pools ["TmpGame"].Despawn (layer.transform, 0);
				} else {
					Destroy (layer, 0f);
				}
			}

		}

		public Vector3 GetWorldPosition()
		{
			return transform.position;
		}
	} //ComponentView
} //namespace
