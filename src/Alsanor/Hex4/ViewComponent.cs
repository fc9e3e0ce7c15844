/*
 * Links an entity to its view. prefabId names the prefab to use, for example a gem resource path
 * set by AdjustRefilledColorsSystem, and view holds the view instance.
 */
namespace Alsanor.Hex4 {

    [Game]
    public class ViewComponent : Hex4Component {

        public ViewComponent() {
        }
        public string prefabId {
            get;
            set;
        }

        public IComponentView view {
            get;
            set;
        }

    }
}
