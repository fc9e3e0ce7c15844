/*
 * An updateable activity record with a type id, a string argument, start and over times, a minimum
 * version, a usable flag and a start-to-end level ID range.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using System;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;


namespace Alsanor.Hex4
{
	public interface IActivity : IUpdateable
	{
		string arg 			{ get; set; }
		ActivityType id 	{ get; set; }
		DateTime start_time { get; set; }
		DateTime over_time 	{ get; set; }
		string minVer 		{ get; set; }
		bool  usable 		{ get; set; }
		int startLevelID 	{ get; set; }
		int endLevelID 		{ get; set; }
	}
}
