using System.Collections.Generic;
using Alsanor.Strange.Mediators;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// A root of the managed UI flow (tagged "UIRoot"): the views placed under it in the scene are
    /// its attached prefabs, keyed by their object's name; other screens are created under it from
    /// their prefab.
    /// </summary>
    public class UIRootView : MonoBehaviour, IUIRootView
    {
        public UIScreenTypeId type = UIScreenTypeId.UGUI;

        public UIScreenTypeId rootType
        {
            get { return type; }
        }

        public IDictionary<string, IMediatableView> attachedPrefabs
        {
            get
            {
                var result = new Dictionary<string, IMediatableView>();
                foreach (Transform child in transform)
                {
                    var view = child.GetComponent(typeof(IMediatableView)) as IMediatableView;
                    if (view != null && !result.ContainsKey(child.name))
                    {
                        result[child.name] = view;
                    }
                }
                return result;
            }
        }

        public IMediatableView CreateSubView(string prefabId)
        {
            return ViewUtilitites.CreateSubView(prefabId, gameObject);
        }
    }
}
