/*
 * Unlocks achievements by string id and keeps a readable, writable count of ad spins.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;

namespace Alsanor.Hex4
{
	public interface IAchievementsService 
	{
		void Unlock(string id);

		int amountAdSpins {get; set;}
	}
}
