/*
 * Startup command that registers the injected root views with the UI flow and mediates a view for
 * every screen that is neither recreated nor lazily instantiated. Such a screen reuses the prefab
 * already attached under a root view if there is one; otherwise a sub-view is created from the
 * root view matching its type. Recreated and lazy screens are left for HandleManagedViewEvent to
 * create when they are entered.
 */
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class InitManagedViews : Command
    {
        [Inject] public IUIRootView[] uiRootViews { get; set; }
        [Inject] public IUIFlow uiFlow { get; set; }
        [Inject] public MediateViewSignal mediateViewSignal { get; set; }

        public override void Execute()
        {
            // Stored first so that GetRootView and later events can find the root views.
            uiFlow.uiRootViews = uiRootViews;
            Dictionary<string, IMediatableView> attachedPrefabs = new Dictionary<string, IMediatableView>();
            foreach (IUIRootView rootView in uiRootViews)
            {
                foreach (var pair in rootView.attachedPrefabs)
                {
                    if (!attachedPrefabs.ContainsKey(pair.Key))
                    {
                        // The first root view to list a prefab id keeps it; later duplicates are
                        // only logged.
                        attachedPrefabs[pair.Key] = pair.Value;
                    }
                    else
                    {
                        Log.Warning("UI : IGNORING DUPLICATED ATTACHED PREFAB " + pair.Key);
                    }
                }
            }

            foreach (var pair in uiFlow.screens)
            {
                UIScreen screen = pair.Value;
                if (!screen.recreate && !screen.lazyInstantiate)
                {
                    IMediatableView prefabView = null;
                    if (attachedPrefabs.ContainsKey(screen.prefabId))
                    {
                        Log.Info("UI : FOUND SCREEN " + pair.Key + " (" + screen.prefabId + ":" + screen.type + ")");
                        prefabView = attachedPrefabs[screen.prefabId];
                        prefabView.viewId = screen.prefabId;
                    }
                    else
                    {
                        IUIRootView rootView = uiFlow.GetRootView(screen.type);
                        if (rootView != null)
                        {
                            // A failed creation is caught and logged, which leaves prefabView
                            // null, so that screen is skipped and startup continues.
                            try
                            {
                                prefabView = uiFlow.GetRootView(screen.type).CreateSubView(screen.prefabId);
                                Log.Info("UI : CREATING SCREEN " + pair.Key + " (" + screen.prefabId + ":" + screen.type + ")");
                            }
                            catch (Exception e)
                            {
                                prefabView = null;
                                Log.Info("No Prefab  " + screen.prefabId);
                            }
                        }
                        else
                        {
                            // With no root view of the screen's type, the screen gets no view;
                            // unlike the same case in HandleManagedViewEvent, this is logged as an
                            // error.
                            Log.Error("UI : COULD NOT FIND UIROOT OF TYPE " + screen.type + " REQUIRED BY " + screen.prefabId);
                        }
                    }

                    if (prefabView != null)
                    {
                        mediateViewSignal.Dispatch(prefabView);
                    }
                }
            }
        }
    }
}
