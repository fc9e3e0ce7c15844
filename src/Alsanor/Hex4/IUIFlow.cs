using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Defines an interface for the UIFlow class.
    /// </summary>
    public interface IUIFlow : IUpdateable
    {
        /// <summary> 
        /// Dictionary of all app screens. Key is a string like "start_gui|startScreen".
        /// </summary>
        IDictionary<string, UIScreen> screens
        {
            // Keys combine the bundle and screen names with '|', so lookups need the full combined
            // string.
            get;
        }

        /// <summary> 
        /// A list of all screen to screen transitions.
        /// </summary>
        IList<UITransition> transitions
        {
            get;
        }

        /// <summary> 
        /// Screen the flow should end in.
        /// </summary>        
        string defaultFinalState
        {
            // Flows stop at this screen unless an event has its own final state from
            // GetEventFinalState.
            get;
        }
        
        /// <summary>
        /// Current screen stack as a single string; screenStackHistory keeps earlier values.
        /// </summary>
        string screenStack
        {
            get;
            set;
        }

        List<string> screenStackHistory
        {
            get;
        }

        /// <summary>
        /// One root view for each UIScreenTypeId, which GetRootView picks by type.
        /// </summary>
        IUIRootView[] uiRootViews
        {
            get;
            set;
        }

		/// <summary>
		/// While false, transitions run only when explicitly requested.
		/// </summary>
		bool autoTransitionsEnabled {
			get;
			set;
		}
		
		#region helper functions
        /// <summary> 
        /// Gets a screen id by a prefab id. Returns null if prefab id not found.
        /// </summary>
        string GetScreenId(string prefabId);

        /// <summary> 
        /// Retrieves the final uiflow state that is configured for a given event id.
        /// </summary>
        string GetEventFinalState(string eventId);

        /// <summary>
        /// Returns the viewstate for a given screenId. If screenId is unknown, state is "DEAD".
        /// </summary>
        UIFlow.ViewState GetViewState(string screenId);

        /// <summary> 
        /// Updates the uiflow with startflow json data(adds new screens and transitions).
        /// </summary>
        void Add(JSONNode data);

        /// <summary>
        /// Returns a rootView for a specific UIScreenTypeId.
        /// </summary>
        IUIRootView GetRootView(UIScreenTypeId type);
		#endregion
    }
}
