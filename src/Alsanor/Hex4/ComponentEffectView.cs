/*
 * Plays visual effects for a board item in response to item events, looked up by the event's
 * numeric id. OnEvent picks the prefab list and the asset-bundle list stored at that id. It starts
 * coroutines that wait the event delay and then spawn the effects, and it returns at once with how
 * long they will take. Spawned effects that do not destroy themselves are tracked by EffectId in
 * _currentEffects, which HasEffectRunning, RemovePreviousEffects and CleanUp share. ComponentView
 * calls AddEffectPrefabToCache when it resets the item and CleanUp when it removes it.
 */
namespace Alsanor.Hex4 {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// Component effect view.
	/// For every ItemEvent are effect prefabs registered. On the event the prefabs are instanced and played.
	/// </summary>
	[Serializable]
	[ExecuteInEditMode]
	[RequireComponent(typeof(ComponentView))]
	public class ComponentEffectView : ComponentEventReceiverBase {
		/// <summary>
		/// Wraps one event's prefab list so Unity can serialize a list of lists; activatedEffects
		/// holds one per event id.
		/// </summary>
		[Serializable]
		public class ListContainer { // hack to make unity serialize the list
			public List<GameObject> list = new List<GameObject>();
		}

		/// <summary>
		/// Same wrapper for asset-bundle entries, each a string of bundle name, "|", effect name,
		/// split apart by CreateAssetBundleEffects and GetAssetBundleEffectDuration.
		/// </summary>
		[Serializable]
		public class AssetBundleListContainer { // hack to make unity serialize the list
			public List<string> list = new List<string>();
		}
		/// <summary>
		/// Indexed by the integer value of ItemEventId: entry 3 holds the prefabs for the event
		/// whose id casts to 3; ids at or past Count play nothing.
		/// </summary>
		public List<ListContainer> activatedEffects = new List<ListContainer>();
		/// <summary>
		/// Indexed the same way as activatedEffects, but entries name pooled prefabs held by
		/// GameObjectAndAssetBundleManager.
		/// </summary>
		public List<AssetBundleListContainer> activatedEffectAssetBundle = new List<AssetBundleListContainer>();

		/// <summary>
		/// Live effects that do not destroy themselves, keyed by EffectId; used to avoid starting
		/// an effect twice and to end it later.
		/// </summary>
		Dictionary<EffectId, GameObject> _currentEffects = new Dictionary<EffectId, GameObject> ();
		/// <summary>
		/// Playback speed for the current event: 3 for LastHurrah, otherwise 1. Durations are
		/// divided by it and Run receives it.
		/// </summary>
		float _effectSpeed = 1f;

		/// <summary>
		/// Registers every prefab in activatedEffects whose EffectView is marked IsCached with
		/// GamePool so later spawns can reuse instances; asset-bundle entries are not registered
		/// here.
		/// </summary>
		public void AddEffectPrefabToCache()
		{
			Transform effect = null;
			for (int i = 0; i < activatedEffects.Count; i++) {
				for (int j = 0; j < activatedEffects [i].list.Count; j++) {			
					if(activatedEffects[i] == null || activatedEffects [i].list [j] == null){
						Debug.LogError("name is " + gameObject.name);
					}
					effect = activatedEffects [i].list [j].transform;
					EffectView effectViewComponent = effect.GetComponent<EffectView>();
					if (effectViewComponent.IsCached) {
						GamePool.instance.AddPrefab (effect);
					}
				}			
			}
		}

		/// <summary>
		/// Returns the seconds until this event's effects end, computed immediately, while the
		/// effects start only after itemEvent.delay. Example: delay 0.5, prefab durations 1.2 and
		/// 0.6, LastHurrah speed 3 gives 1.2 / 3 + 0.5 = 0.9.
		/// </summary>
		public override float OnEvent(ItemEvents.Event itemEvent) {
			float duration = 0;

			try {
				// Set before the duration calculation because GetEffectDuration divides by it; the
				// coroutine reads it again when it fires, so an event arriving within the delay
				// decides the speed the effects run at.
				if (itemEvent.id == ItemEventId.LastHurrah) {
					_effectSpeed = 3f;
				} else {
					_effectSpeed = 1f;
				}

				// handle normal effect
				if ((int)itemEvent.id < activatedEffects.Count) {
					ListContainer container = activatedEffects [(int)itemEvent.id];
					if (container.list.Count > 0) {
						StartCoroutine (DelayEffect (itemEvent, container.list));
						duration = GetEffectDuration (container.list, itemEvent.options) + itemEvent.delay; 
					}
				}

				// handle asset bundle effect
				if ((int)itemEvent.id < activatedEffectAssetBundle.Count) {
					AssetBundleListContainer container = activatedEffectAssetBundle [(int)itemEvent.id];
					if (container.list.Count > 0) {
						StartCoroutine (DelayAssetBundleEffect (itemEvent, container.list));
						duration =  GetAssetBundleEffectDuration (container.list, itemEvent.options) + itemEvent.delay; 
					}
				}
			} catch (System.Exception) {
				ListContainer container = activatedEffects [(int)itemEvent.id];				
				Log.Error("ComponentEffectView OnEvent error is active " 
					+ gameObject.activeInHierarchy + " container " + container.ToString() , string.Empty);
			}		
			return duration;
		}

		/// <summary>
		/// Waits the event delay in scaled time, then spawns the given list.
		/// </summary>
		private IEnumerator DelayEffect(ItemEvents.Event itemEvent, List<GameObject> list) {
			yield return new WaitForSeconds (itemEvent.delay);
			this.CreateEffects (itemEvent, list);
		}

		private IEnumerator DelayAssetBundleEffect(ItemEvents.Event itemEvent, List<string> list) {
			yield return new WaitForSeconds (itemEvent.delay);		
			this.CreateAssetBundleEffects (itemEvent, list);
		}

		/// <summary>
		/// Spawns each named effect from the asset-bundle manager. A missing pool logs and returns,
		/// so the remaining entries of the list are skipped too.
		/// </summary>
		void CreateAssetBundleEffects(ItemEvents.Event itemEvent, List<string> list){
			foreach (string url in list) {
				string[] tempStr = url.Split ("|");
				string assetBundleName = tempStr [0];
				string effectName = tempStr [1];

				Transform effect;
				if (GameObjectAndAssetBundleManager.Instance.HasPrefabPool (assetBundleName, effectName)) {
					effect = GameObjectAndAssetBundleManager.Instance.GetPrefab (assetBundleName, effectName);
				} else {
					Debug.LogError ("No assetbundle ,the name is " + url);
					return;
				}		

				EffectView effectViewComponent = effect.GetComponent<EffectView>();

				// The check uses the prefab's EffectView id, so a tracked effect with that id
				// blocks a second copy.
				if (!HasEffectRunning (effectViewComponent.id)) {
					GlobalUtility.BeginProfilerSample ("effectPrefabViewComponent");
					Transform spawnedEffect = GameObjectAndAssetBundleManager.Instance.Spawn (assetBundleName, effectName);					
					EffectView effectPrefabViewComponent = spawnedEffect.GetComponent<EffectView> ();
					GlobalUtility.EndProfilerSample ("effectPrefabViewComponent");

				
					// An instance without EffectView cannot be positioned or run, so it goes
					// straight back to the manager.
					if (effectPrefabViewComponent == null) {
						GameObjectAndAssetBundleManager.Instance.Despawn (spawnedEffect);
						Debug.LogError ("CreateAssetBundleEffects effectInstance has no EffectView");
						return;
					}

					Vector3 offset = Vector3.zero;
					object offsetData;

					if (itemEvent.options.TryGetValue ("offset", out offsetData)) {
						offset = (Vector3)offsetData;
					}

					spawnedEffect.gameObject.SetActive (true);
					// Nested effects go under the first child, which ComponentView also uses as
					// the parent of its sprite layers; others go under this object. Local position
					// is the "offset" option or zero.
					spawnedEffect.transform.parent = effectPrefabViewComponent.scope == EffectViewScope.Nested ? this.transform.GetChild (0).transform : this.transform;
					spawnedEffect.transform.localPosition = offset;
					spawnedEffect.transform.localScale = Vector3.one;

					// Clearing the parent keeps the world position, so a Global effect starts at
					// the item plus offset but no longer follows it.
					if (effectPrefabViewComponent.scope == EffectViewScope.Global) {
						spawnedEffect.transform.parent = null;
					}


					// Only effects that outlive their run are tracked; Dictionary.Add throws on a
					// duplicate id, which the HasEffectRunning check guards for the prefab's id.
					if (!effectPrefabViewComponent.destroyWhenFinished) {
						_currentEffects.Add (effectPrefabViewComponent.id, spawnedEffect.gameObject);
					}

					// Runs after the new effect is tracked and before Init and Run, so the effects
					// it replaces end as it starts.
					RemovePreviousEffects (effectPrefabViewComponent);
					effectPrefabViewComponent.Init (itemEvent.options);
					effectPrefabViewComponent.Run (_effectSpeed);
				}			
			}		
		}


		/// <summary>
		/// Same steps as CreateAssetBundleEffects for direct prefab references: cached prefabs come
		/// from GamePool, and Instantiate is used when the prefab is not cached or the pool returns
		/// null.
		/// </summary>
		void CreateEffects(ItemEvents.Event itemEvent, List<GameObject> list){
			foreach (GameObject effect in list) {
				EffectView effectViewComponent = effect.GetComponent<EffectView>();

				if (!HasEffectRunning (effectViewComponent.id)) {
					GameObject effectInstance = effect;
					effectInstance = null;
					GlobalUtility.BeginProfilerSample ("CreateEffects");
					if (effectViewComponent.IsCached) {
						effectInstance = GamePool.instance.Spawn (effect.transform).gameObject;
					}
					if (effectInstance == null) {
						effectInstance = Instantiate (effect, Vector3.zero, Quaternion.identity) as GameObject;
					}
					effectViewComponent = effectInstance.GetComponent<EffectView>();
					GlobalUtility.EndProfilerSample ("CreateEffects");
					// An instance without EffectView is left spawned and untracked.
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

						if (!effectViewComponent.destroyWhenFinished) {
							_currentEffects.Add (effectViewComponent.id, effectInstance.gameObject);
						}

						RemovePreviousEffects (effectViewComponent);
						effectViewComponent.Init (itemEvent.options);
						effectViewComponent.Run (_effectSpeed);
					}	
				}			
			}
		}

		/// <summary>
		/// Ends every tracked effect whose id the new effect lists in effectsToRemove. Cached ones
		/// go back to the pool that spawned them: the asset-bundle manager if it reports the
		/// transform as its own, otherwise GamePool. Uncached ones are destroyed, and ids that are
		/// not tracked are ignored.
		/// </summary>
		private void RemovePreviousEffects(EffectView effectViewComponent) {
			EffectId[] effectsToRemove = effectViewComponent.effectsToRemove;

			if (effectsToRemove.Length > 0) {			
				foreach (EffectId id in effectsToRemove) {
					if (_currentEffects.ContainsKey (id)) {
						GameObject go = _currentEffects [id];
						EffectView effectViewComponentInstance = go.GetComponent<EffectView>();
						if (effectViewComponentInstance.IsCached) {
							if (GameObjectAndAssetBundleManager.Instance.IsPuzzleEffectSpawned (go.transform)) {
								GameObjectAndAssetBundleManager.Instance.Despawn (go.transform);
							} else {
								GamePool.instance.Despawn (go.transform);
							}
						} else {
							Destroy (go);
						}
						_currentEffects.Remove (id);
					}				
				}			
			}
		}

		private bool HasEffectRunning(EffectId id) {
			return _currentEffects.ContainsKey (id);
		}		
		
		/// <summary>
		/// Returns every tracked effect to its pool or destroys it, as RemovePreviousEffects does,
		/// and empties the dictionary. Keys are copied first because removing from a Dictionary
		/// while enumerating it throws.
		/// </summary>
		public void CleanUp()
		{
			List<EffectId> keys = new List<EffectId> (_currentEffects.Keys);
			EffectId effectId; 
			GameObject gameObject;
			for (int i = 0; i < keys.Count; i++) {
				effectId = keys[i];
				gameObject = _currentEffects [effectId];
				// Unity reports destroyed objects as null; such entries are only dropped from the
				// dictionary.
				if (gameObject != null) {
					EffectView effectViewComponentInstance = gameObject.GetComponent<EffectView>();
					if (effectViewComponentInstance.IsCached) {
						if (GameObjectAndAssetBundleManager.Instance.IsPuzzleEffectSpawned (gameObject.transform)) {
							GameObjectAndAssetBundleManager.Instance.Despawn (gameObject.transform);
						} else {
							GamePool.instance.Despawn (gameObject.transform);
						}
					} else {
						Destroy (gameObject);
					}
				}
				_currentEffects.Remove (effectId);
			}		
		}


		/// <summary>
		/// Longest EffectView duration among the named prefabs, divided by _effectSpeed. Any
		/// missing pool makes the whole result 0, and entries without EffectView are ignored.
		/// </summary>
		float GetAssetBundleEffectDuration (List<string> list, IDictionary<string, object> options)
		{
			float maxDuration = 0;
			float duration = 0;
			foreach (string url in list) {
				string[] tempStr = url.Split ("|");
				string assetBundleName = tempStr [0];
				string effectName = tempStr [1];

				Transform effect;
				if (GameObjectAndAssetBundleManager.Instance.HasPrefabPool (assetBundleName, effectName)) {
					effect = GameObjectAndAssetBundleManager.Instance.GetPrefab (assetBundleName, effectName);
				} else {
					Debug.LogError ("No assetbundle ,the name is " + url);
					return 0;
				}
				EffectView effectViewComponent = effect.GetComponent<EffectView> ();
				if (effectViewComponent != null) {
					duration = effectViewComponent.GetDuration (options);

					if (duration > maxDuration) {
						maxDuration = duration;
					}
				}
			}

			return maxDuration / _effectSpeed;
		}


		/// <summary>
		/// Longest prefab duration divided by _effectSpeed; an empty list, or one with no
		/// EffectView, gives 0.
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

		/// <summary>
		/// Forgets tracked effects without despawning or destroying them.
		/// </summary>
		private void OnDestroy()
		{
			_currentEffects.Clear ();
		}
	} //ComponentEffectView
} //namespace
