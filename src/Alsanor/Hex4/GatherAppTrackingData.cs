/*
 * Fills the shared AppTrackingData with the user's currencies, friend points, config version and
 * furthest level, then adds a reason string taken from the UI screen history. Execute copies the
 * values and calls GetReason, which scans the history for known screen names.
 */
using System.Collections.Generic;
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class GatherAppTrackingData : strange.extensions.command.impl.Command
    {
        [Inject]
        public AppTrackingData appTracking { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IGeneral general { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public IUIFlow uiFlow { get; set; }

        public override void Execute()
        {
            appTracking.configVersion = general.configVersion;
            appTracking.currency = user.currency;
            appTracking.softCurrency = user.coin;
            appTracking.maxLevel = user.maxWillClearLevelID;
            appTracking.fp = user.friendPoint;

            // maxLevel is 1-based: a value of 3 reads levels[2]. Zero, a negative value or one
            // past the end of the list gives an empty name instead of an index error.
            if (appTracking.maxLevel > 0 && appTracking.maxLevel - 1 < levelList.levels.Count)
            {
                appTracking.maxLevelName = levelList.levels[appTracking.maxLevel - 1].name;
            }
            else
            {
                appTracking.maxLevelName = string.Empty;
            }

            appTracking.reason = GetReason();
        }

        /// <summary>
        /// Walks the history from its last entry backwards and stops at the first name containing
        /// worldmap, extramoves or addlives, compared in lower case. For example ["WorldMap",
        /// "ExtraMovesPopup"] yields out_of_moves, because the last entry is checked first; no
        /// match or no history gives an empty string.
        /// </summary>
        string GetReason()
        {
            string reason = string.Empty;

            if (uiFlow.screenStackHistory != null && uiFlow.screenStackHistory.Count > 0)
            {
                List<string> screenStack = uiFlow.screenStackHistory;

                for (int i = screenStack.Count - 1; i >= 0; i--)
                {
                    string screenName = screenStack[i];

                    if (screenName.ToLower().Contains("worldmap"))
                    {
                        reason = "World";
                    }
                    else if (screenName.ToLower().Contains("extramoves"))
                    {
                        reason = "out_of_moves";
                    }
                    else if (screenName.ToLower().Contains("addlives"))
                    {
                        reason = "out_of_life";
                    }

                    if (reason != string.Empty)
                    {
                        break;
                    }
                }
            }

            return reason;
        }
    }
}
