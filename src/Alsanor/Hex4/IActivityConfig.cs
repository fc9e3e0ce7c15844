/*
 * Updateable activity configuration. It holds two event maps, each with an id and a list of map
 * names, and the login bonus types that are open now and still to open. It also holds an energy
 * recovery time in seconds, the event-map activities open now, and level bonus rates for score,
 * coins and skill charge with an extra move count. Activities can be looked up by ActivityType,
 * checked for being open, or found by event level ID.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;
using System.Collections.Generic;


namespace Alsanor.Hex4
{
	public interface IActivityConfig : IUpdateable
	{
		int eventMap_1_Id 							{ get; }
		int eventMap_2_Id 							{ get; }
		List<string> 	eventMap_1_Maps 			{ get; }
		List<string> 	eventMap_2_Maps 			{ get; }
		bool 			needRefresh 				{ get; set; }
		List<int> 		currentOpenedLoginBonusType { get; }
		List<int> 		leftOpenLoginBonusType 		{ get; set; }
		int 			recoverEnergySeconds 		{ get; }
		List<IActivity> currentOpendEventMaps 		{ get; }

		float levelScoreUpRate 						{ get; }
		float levelCoinUpRate 						{ get; }
		int levelMoveUpNum 							{ get; }
		float levelSkillChargeUpRate 				{ get; }

		IActivity GetActivity(ActivityType id);
		bool IsOpenedActivity(ActivityType id);
		IActivity GetActivityByEventLevelID(int levelID);

	}

}
