/*
 * Effect receiver for spider item views, a simpler ComponentEffectView with only direct prefab
 * lists. OnEvent returns the longest effect duration plus delay at once and spawns the prefabs for
 * the event's id after the delay. Tracked effects are destroyed after their EffectView duration by
 * RemoveDelayed. CleanUp then drops their null entries from _currentEffects at the start of the
 * next spawn, so the same effect id can play again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {
	[Serializable]
	[ExecuteInEditMode]
	[RequireComponent(typeof(SpiderComponentView))]
	public class SpiderComponentEffectView : ComponentEventReceiverBase {

		[Serializable]
		public class ListContainer { // hack to make unity serialize the list
			public List<GameObject> list = new List<GameObject>();
		}

		/// <summary>
		/// Indexed by the integer value of ItemEventId, as in ComponentEffectView; ids past Count
		/// play nothing.
		/// </summary>
		public List<ListContainer> activatedEffects = new List<ListContainer>();
		Dictionary<EffectId, GameObject> _currentEffects = new Dictionary<EffectId, GameObject> ();
		float _effectSpeed = 1f;
	

		/// <summary>
		/// _effectSpeed is never set back to 1 here, so after a LastHurrah event every later event
		/// of this instance runs three times as fast and reports a third of the duration.
		/// </summary>
		public override float OnEvent(ItemEvents.Event itemEvent) {
			float duration = 0;

			try {
				if (itemEvent.id == ItemEventId.LastHurrah) {
					_effectSpeed = 3f;
				} 

				if ((int)itemEvent.id < activatedEffects.Count) {
					ListContainer container = activatedEffects [(int)itemEvent.id];
					if (container.list.Count > 0) {
						StartCoroutine (DelayEffect (itemEvent, container.list));
						duration = GetEffectDuration (container.list, itemEvent.options) + itemEvent.delay; 
					}
				}
			} catch (System.Exception) {
				Log.Error("ComponentEffectView OnEvent error is active " 
					+ gameObject.activeInHierarchy , string.Empty);
			}
		
			return duration;
		}
			
		/// <summary>
		/// Destroys this whole game object after delay seconds.
		/// </summary>
		private IEnumerator DelayedCleanup(float delay) {
			yield return new WaitForSeconds (delay);
			Destroy (this.gameObject);
		}

		private IEnumerator DelayEffect(ItemEvents.Event itemEvent, List<GameObject> list) {
			yield return new WaitForSeconds (itemEvent.delay);
			this.CreateEffects (itemEvent, list);
		}
	
		/// <summary>
		/// CleanUp runs first so effects already destroyed by RemoveDelayed no longer count as
		/// running.
		/// </summary>
		void CreateEffects(ItemEvents.Event itemEvent, List<GameObject> list){
			CleanUp ();
			foreach (GameObject effect in list) {
				EffectView effectViewComponent = effect.GetComponent<EffectView>();

				if (!HasEffectRunning (effectViewComponent.id)) {

					// Every prefab is taken from GamePool whether or not it is marked IsCached;
					// Instantiate is the fallback when the pool gives null.
					Transform effectInstance = GamePool.instance.Spawn (effect.transform);
					if (effectInstance == null) {
						effectInstance = (Instantiate (effect, Vector3.zero, Quaternion.identity) as GameObject).transform;

					}
					effectViewComponent = effectInstance.GetComponent<EffectView>();
					if (effectViewComponent != null) {
						Vector3 offset = Vector3.zero;
						object offsetData;

						if (itemEvent.options.TryGetValue ("offset", out offsetData)) {
							offset = (Vector3)offsetData;
						}

						effectInstance.gameObject.SetActive (true);
						effectInstance.transform.parent = effectViewComponent.scope == EffectViewScope.Nested ? this.transform.GetChild (0).transform : this.transform;
						effectInstance.transform.localPosition = offset;
						effectInstance.transform.localScale = Vector3.one;

						if (effectViewComponent.scope == EffectViewScope.Global) {
							effectInstance.transform.parent = null;
						}
					
						// Tracked effects are destroyed after the EffectView's duration field in
						// scaled seconds, not divided by _effectSpeed; the dictionary entry then
						// reads as null until CleanUp prunes it.
						if (!effectViewComponent.destroyWhenFinished) {
							_currentEffects.Add (effectViewComponent.id, effectInstance.gameObject);
							StartCoroutine (RemoveDelayed (effectInstance.gameObject, effectViewComponent.duration));
						}

						RemovePreviousEffects (effectViewComponent);
						effectViewComponent.Init (itemEvent.options);
						effectViewComponent.Run (_effectSpeed);
					}		
				}			
			}		
		}

		bool HasEffectRunning(EffectId id) {
			return _currentEffects.ContainsKey (id);
		}

		/// <summary>
		/// Destroys tracked effects listed in effectsToRemove, pooled or not, and forgets their
		/// ids; entries already destroyed are only removed.
		/// </summary>
		void RemovePreviousEffects(EffectView effectViewComponent) {
			EffectId[] effectsToRemove = effectViewComponent.effectsToRemove;

			if (effectsToRemove.Length > 0) {		
				foreach (EffectId id in effectsToRemove) {
					if (_currentEffects.ContainsKey (id)) {
						GameObject go = _currentEffects [id];
						if (go != null) {
							Destroy (go);
						}
						_currentEffects.Remove (id);
					}				
				}			
			}
		}

		/// <summary>
		/// Drops entries whose object Unity reports as destroyed; iterating a copy lets entries be
		/// removed during the loop.
		/// </summary>
		void CleanUp()
		{
			foreach (var effectPair in new List<KeyValuePair<EffectId, GameObject>> (_currentEffects)) {
				if (effectPair.Value == null) {
					_currentEffects.Remove (effectPair.Key);
				}
			}
		}
		/// <summary>
		/// Longest prefab duration divided by _effectSpeed; 0 for an empty list.
		/// </summary>
		float GetEffectDuration(List<GameObject> list, IDictionary<string, object> options) {
			float maxDuration = 0;
			float duration = 0;

			foreach (GameObject effect in list) {
				EffectView effectViewComponent = effect.GetComponent<EffectView>();
				if (effectViewComponent != null) {
					duration = effectViewComponent.GetDuration(options);

					if (duration > maxDuration) {
						maxDuration = duration;
					}
				}				
			}

			return maxDuration / _effectSpeed;
		}

		private void OnDestroy()
		{
			_currentEffects.Clear ();
		}

		IEnumerator RemoveDelayed(GameObject go, float delay) {
			yield return new WaitForSeconds (delay);
			Destroy (go);
		}
	} //SpiderComponentEffectView
} //namespace
