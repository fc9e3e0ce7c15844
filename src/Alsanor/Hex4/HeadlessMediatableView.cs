/*
 * IMediatableView with no scene object behind it: viewId, sub-view removal and Mediate throw
 * NotSupportedException, Init and Remove do nothing, and this class never raises the mediate or
 * cleanUp events.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class HeadlessMediatableView: Alsanor.Strange.Mediators.IMediatableView
    {
        public string viewId {
            get {
                throw new NotSupportedException ();        
            }
            set {
                throw new NotSupportedException ();
            }
        }
        public Type GetViewType () {
            // Reports the runtime type, so a subclass reports its own type.
            return this.GetType();
        }

        public void RemoveSubView(string path) {
            throw new NotSupportedException ();
        }

        public void RemoveAllSubViews() {
            throw new NotSupportedException ();
        }

        public event System.Action<Alsanor.Strange.Mediators.IMediatableView> mediate;

        public event System.Action cleanUp;

        public void Mediate(Alsanor.Strange.Mediators.IMediatableView view) {
            throw new NotSupportedException();
        }

        public Alsanor.Strange.Mediators.IMediatableView CreateSubView(string prefabId) {
            // Every call returns a fresh headless view and ignores prefabId, so sub-views are
            // headless too.
            return new Alsanor.Hex4.HeadlessMediatableView();
        }


        public string prefabId { get; set; }

        public void Init()
        {
        }

        public void Remove()
        {
        }
    }
}
