/*
 * Static helpers for building view hierarchies. Prefabs are loaded through ResourcesEx and
 * instantiated under a parent at the origin with unit scale, taking the parent's layer through
 * every child. The helpers also find UI root views by the "UIRoot" tag.
 */
using UnityEngine;
using Alsanor.Strange.Mediators;
using calmefen;

namespace Alsanor
{
    namespace Hex4
    {
        public static class ViewUtilitites {
			public static IMediatableView CreateSubView(string prefabId, GameObject parent)
			{
				GameObject prefab = ResourcesEx.LoadResourcesOrLocal<GameObject>(prefabId);
				GameObject g = CreateChildObjectFromPrefab(prefab, parent);
				IMediatableView view = g.GetComponent(typeof(IMediatableView)) as IMediatableView;
				// The view's viewId is set to the prefab id it was created from.
				view.viewId = prefabId;
				return view;
			}

			public static GameObject CreateChildObjectFromPrefab(string prefabId, GameObject parent) 
			{
				GameObject prefab = ResourcesEx.LoadResourcesOrLocal<GameObject>(prefabId);
				return CreateChildObjectFromPrefab( prefab, parent );
			}
			
			public static GameObject CreateChildObjectFromPrefab(GameObject prefab, GameObject parent)
			{
				// Unit local scale and the parent's layer keep the new object at its authored
				// size. The layer also makes the same cameras that draw the parent render it.
				GameObject g = GameObject.Instantiate(prefab);	
				g.transform.SetParent( parent.transform );
				g.transform.localPosition = Vector3.zero;
				g.transform.localScale = Vector3.one;
				
				SetLayerRecursively(g, parent.layer);

				return g;
			}
			
			public static void AttachGameObjectAsChild(GameObject gameObj, GameObject parent)
			{
				gameObj.transform.SetParent(parent.transform);
				gameObj.transform.localPosition = Vector3.zero;
				gameObj.transform.localScale = Vector3.one;
				
				SetLayerRecursively(gameObj, parent.layer);
			}
			
			public static void SetLayerRecursively( GameObject obj, int newLayer ) 
			{
				if (null == obj)
				{
					return;
				}
				
				obj.layer = newLayer;
				
				// Walks the hierarchy depth-first, so every descendant gets the new layer, not
				// just direct children.
				foreach (Transform child in obj.transform)
				{
					if (null == child)
					{
						continue;
					}
					SetLayerRecursively(child.gameObject, newLayer);
				}
			}
			
			public static IUIRootView[] GetUIRootViews() 
			{
				GameObject[] objs = GameObject.FindGameObjectsWithTag("UIRoot");
				IUIRootView[] uiRootViews = new IUIRootView[objs.Length];
				
				for(int i = 0; i < objs.Length; i++)
				{
					// An entry stays null when a tagged object has no IUIRootView component.
					uiRootViews[i] = objs[i].GetComponent(typeof(IUIRootView)) as IUIRootView;
				}
				
				return uiRootViews;
			}
			
			public static IUIRootView GetUIRootView( UIScreenTypeId type ) 
			{
				IUIRootView uiRootView = null;
				
				IUIRootView[] uiRootViews = GetUIRootViews();
				// Returns the first root whose rootType matches, or null if none does.
				foreach ( IUIRootView view in uiRootViews ) 
				{
					if ( view.rootType == type ) 
					{
						uiRootView = view;
						break;
					}
				}
				return uiRootView;
			}
		}
    }
}
