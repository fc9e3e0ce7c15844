/*
 * Handles a UI event string of the form "caller!event" by moving the UI flow to the screen stack
 * that the event's matching transition resolves to. It drops the event if the flow has no
 * transitions yet, if the caller screen is neither visible nor in the background, or if the target
 * equals the current stack. Before the new stack is assigned, CheckRecreate creates and mediates
 * views for entering screens marked recreate, or lazily instantiated without an attached prefab.
 * Setting uiFlow.screenStack then rebuilds the flow's visible and background lists and adds to its
 * history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class HandleManagedViewEvent : Command
    {
        [Inject] public string commandId { get; set; }
        [Inject] public IUIFlow uiFlow { get; set; }
        [Inject] public MediateViewSignal mediateView { get; set; }

        /// <summary>
        /// Characters used to break a stack string into screen ids.
        /// </summary>
        private static char[] _separators = new char[]{ UIFlow.SCREEN_STACK_SEPARATOR[0], UIFlow.VISIBLE_SCREENS_SEPARATOR[0] };

        public override void Execute()
        {
            Log.Debug("UI : CURRENT STACK = " + uiFlow.screenStack);
            // Events that arrive before any transitions are loaded are dropped.
            if (uiFlow.transitions.Count == 0)
            {
                Log.Info("UI : NOT INITIALIZED. IGNORING " + commandId);
                return;
            }

            string[] ids = commandId.Split('!');
            Log.Assert(ids.Length == 2, "HandleManagedViewEvent : Event id should contain two strings separated by a !");

            string caller = ids[0];
            string eventName = ids[1];

            // An empty stack, or a caller of "" or "*", accepts any event, so "*!back" works from
            // every state.
            bool validCaller = (uiFlow.screenStack.Length == 0)
                || caller == string.Empty
                || caller == "*"
                || uiFlow.GetViewState(caller) == UIFlow.ViewState.Visible
                || uiFlow.GetViewState(caller) == UIFlow.ViewState.Background;

            if (!validCaller)
            {
                Log.Info("UI : IGNORING " + commandId + " => INVALID CALLER");
                return;
            }

            // Resolving can pop entries from the flow's history when the target contains "<".
            string finalState = uiFlow.GetEventFinalState(eventName); 

            if (finalState != null)
            {
                if (finalState == uiFlow.screenStack) 
                {
                    Log.Info("UI : IGNORING DUPLICATED TRANSITION TO CURRENT STATE " + caller + "!" + eventName + "  ->  " + finalState);
                }
                else
                {
                    Log.Info("UI : TRANSITION   " + caller + "!" + eventName + "  ->  " + finalState);
                    // This must run before the assignment below, because it compares screens
                    // against the outgoing stack so that screens already showing are not rebuilt.
                    CheckRecreate(finalState);
                    uiFlow.screenStack = finalState;
                }
            }
        }

        /// <summary>
        /// For each screen id in the target stack, creates a new view through the root view of that
        /// screen's type. This happens only when the screen is not in the current stack and is
        /// either marked recreate or lazily instantiated with no attached prefab. Example: with
        /// current "menu", target "menu&gt;shop" and shop.recreate set, only shop is created.
        /// </summary>
        private void CheckRecreate(string finalStack)
        {
            // An empty target stack names no screens, so nothing is created.
            if (finalStack == string.Empty)
            {
                return;
            }

            string[] screenIds = GetScreens(finalStack);
            Dictionary<string, IMediatableView> attachedPrefabs = GetAttachedPrefabs();

            for (int i = 0, iMax = screenIds.Length; i < iMax; ++i)
            {
                string screenId = screenIds[i];
                if (!Log.Assert(uiFlow.screens.ContainsKey(screenId), "UIFlow.screens did not contain screenId " + screenId))
                {
                    continue;
                }

                UIScreen screen = uiFlow.screens[screenId];
                string[] screensInCurrentStack = uiFlow.screenStack.Split(_separators);
                // Array.IndexOf matches whole ids, so "shop" is not found inside "shopItems".
                bool isCurrentScreen = Array.IndexOf(screensInCurrentStack, screenId) != -1;
                bool lazyInstantiateMissing = screen.lazyInstantiate && !attachedPrefabs.ContainsKey(screen.prefabId);

                if (!isCurrentScreen)
                {
                    if (screen.recreate || lazyInstantiateMissing)
                    {
                        Log.Info("UI : CREATING SCREEN " + screenId + " (" + screen.prefabId + ")" + (lazyInstantiateMissing ? " LAZY" : " RECREATE"));
                        IMediatableView newScreenView = null;
                        IUIRootView rootView = uiFlow.GetRootView(screen.type);
                        if (rootView != null)
                        {
                            newScreenView = rootView.CreateSubView(screen.prefabId);
                            // Hands the new view to the mediation signal, as InitManagedViews does
                            // for startup screens.
                            mediateView.Dispatch(newScreenView);
                        }
                        else
                        {
                            Log.Warning("UI : COULD NOT FIND UIROOT OF TYPE " + screen.type + " REQUIRED BY " + screen.prefabId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits on both separators when either is present, and otherwise returns the stack as its
        /// only id; "a&gt;b|c" gives a, b and c, and "a" gives a.
        /// </summary>
        private static string[] GetScreens(string stack)
        {
            string[] result;
            if (stack.Contains(">") || stack.Contains("|"))
            {
                result = stack.Split(_separators);
            }
            else
            {
                result = new string[]{stack};
            }

            return result;
        }

        /// <summary>
        /// Combines the attached prefabs of every root view, keyed by prefab id. The first root
        /// view listing a key wins, and later duplicates are only logged. Returns an empty map
        /// before root views are set.
        /// </summary>
        private Dictionary<string, IMediatableView> GetAttachedPrefabs()
        {
            Dictionary<string, IMediatableView> map = new Dictionary<string, IMediatableView>();

            if (uiFlow.uiRootViews != null)
            {
                foreach (IUIRootView rootView in uiFlow.uiRootViews)
                {
                    foreach (var pair in rootView.attachedPrefabs)
                    {
                        if (!map.ContainsKey(pair.Key))
                        {
                            map[pair.Key] = pair.Value;
                        }
                        else
                        {
                            Log.Warning("UI : IGNORING DUPLICATED ATTACHED PREFAB " + pair.Key);
                        }
                    }
                }
            }

            return map;
        }
    }
}
