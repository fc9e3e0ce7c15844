/*
 * Indexes characters by id and by mini id. From owned IDs and mini IDs it builds a per-type list
 * with a bool per character and a list of all avatar IDs. It also gives avatar types and the
 * avatars opened at a level.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface ICharacterInfoList : IUpdateable
    {
        Dictionary<int,ICharacterInfo> characters { get; }

        ICharacterInfo GetCharacterByID (int id);

		ICharacterInfo GetCharacterByMiniID (int miniId);


		List<KeyValuePair<ICharacterInfo, bool>> GetAvatarMapOfType(IList<int> gotIDs, List<int> allMini, int avatarType);
		List<int> GetAllAvatarID(List<int> gotIDs, List<int> allMini);
		List<int> GetAvatarTypes(List<int> avatarIDs);
		int GetAvatarType(int avatarID);
		List<int> GetOpenAvatarIDByLevel(int level);
		int GetCurrentOpenAvatarIDByLevel(int level); 
    }
}
