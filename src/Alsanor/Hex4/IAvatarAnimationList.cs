/*
 * Finds an avatar animation by ID, or by avatar ID, equipped item IDs, mini ID and a type string.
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
	public interface IAvatarAnimationList : IUpdateable
	{
		IAvatarAnimation GetAnimationOfType(int avatarID, List<int> itemIDs,int miniID, string type);
		IAvatarAnimation GetAnimationByID(int id);
	}
}
