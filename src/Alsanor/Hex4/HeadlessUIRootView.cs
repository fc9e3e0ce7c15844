/*
 * UI root that creates no views: it reports no screen type, and it logs and returns null for
 * sub-view requests.
 */
using System.Collections.Generic;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4 {
    public class HeadlessUIRootView : IUIRootView {

        public UIScreenTypeId rootType {
            get { return UIScreenTypeId.None; }
        }

        public IDictionary<string, IMediatableView> attachedPrefabs {
            // A new empty dictionary is built on each get, so anything added to it is lost.
            get { return new Dictionary<string, IMediatableView>(); }
        }

        public IMediatableView CreateSubView(string prefabId) {
            Log.Info("IGNORING SUB VIEW CREATION " + prefabId);
            return null;
        }
    }
}
