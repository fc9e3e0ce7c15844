using System.Collections.Generic;
using Alsanor.Strange.Mediators;
namespace Alsanor.Hex4
{
    /// <summary>
    /// RootView for UI. 
    /// </summary>
    public interface IUIRootView
    {
        /// <summary>
        /// Gets the type of the root view (e.g. first class ui, second class ui, ...).
        /// </summary>
        /// <value>The type of the root view.</value>
        UIScreenTypeId rootType { get; }

        /// <summary>
        /// Creates a subView for the gameobject with the given id.
        /// </summary>
        /// <returns>The subview.</returns>
        /// <param name="prefabId">ScreenID.</param>
        IMediatableView CreateSubView(string prefabId);

        /// <summary>
        /// Gets the attached prefabs.
        /// </summary>
        /// <value>The attached prefabs.</value>
        IDictionary<string, IMediatableView> attachedPrefabs { get; }
    }
}
