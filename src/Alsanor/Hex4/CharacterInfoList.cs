/*
 * Keeps character definitions keyed by avatar id, rebuilt from the content array on each Update,
 * and offers lookups by id, by mini character and over the avatars a player can see.
 */
using Alsanor.Foundation.Json;
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4 {

    public class CharacterInfoList : ICharacterInfoList, IUpdateable { 
        Dictionary<int, ICharacterInfo> _characters = new Dictionary<int, ICharacterInfo>();

		public CharacterInfoList() {

		}
		public Dictionary<int, ICharacterInfo> characters {
            get {
                return _characters;
            }
        }

        /// <summary>
        /// 通过ID获取角色数据
        /// </summary>
        /// <returns>The character by I.</returns>
        /// <param name="id">Identifier.</param>
        public ICharacterInfo GetCharacterByID(int id) {
            // Returns null for an unknown id.
            if (characters.ContainsKey(id)) {
                return characters[id];
            }
            return null;
        }
		//根据miniID，返回第一个匹配的avatar
		public ICharacterInfo GetCharacterByMiniID(int miniId) {
			// Dictionary enumeration order decides which match comes first when several characters
			// share a miniChar.
			foreach (var key in characters.Values) {
				if (key.miniChar == miniId) {
					return key;
				}
			}
			return null;
		}

		public List<int> GetAllAvatarID(List<int> gotIDs, List<int> allMini) {
			List<int> allIDs = new List<int>();
			// Owned ids come first in their given order; then each visible character whose
			// miniChar is in allMini and whose id is not owned is appended. E.g. owned [3] with
			// visible characters 3, 4 and 5 on mini 1 and allMini [1] give [3] followed by 4 and
			// 5.
			allIDs.AddRange(gotIDs);
			foreach (var kv in characters) {
				if(kv.Value.visible && allMini.Contains(kv.Value.miniChar) && !gotIDs.Contains(kv.Value.id)) {
					allIDs.Add(kv.Value.id);
				}
			}
			return allIDs;
		}

        public List<KeyValuePair<ICharacterInfo, bool>> GetAvatarMapOfType(IList<int> gotIds, List<int> allMini, int avatarId) {
            return null;
		}

		public List<int> GetOpenAvatarIDByLevel(int level) {

			List<int> openAvatarIDs = new List<int>();
			return openAvatarIDs;
		}

		public int GetCurrentOpenAvatarIDByLevel(int level) {
			return 0;
		}

		public int GetAvatarType(int avatarID) {
            return 0;
		}

		public List<int> GetAvatarTypes(List<int> avatarIDs) {
			List<int> avatarTypes = new List<int>();
			// Keeps each distinct type once, in first-seen order.
			for (int i = 0; i < avatarIDs.Count; i++) {
				int avatarType = GetAvatarType(avatarIDs[i]);
				if(!avatarTypes.Contains(avatarType)){
					avatarTypes.Add(avatarType);
				}
			}
			return avatarTypes;
		}

  
        public void Update(JSONNode data) {
            characters.Clear();
			JSONArray contents = data.GetCollection("content");
			foreach(JSONNode node in contents){
				ICharacterInfo info = new CharacterInfo();
				info.Update(node);
				// A later entry with the same id replaces an earlier one.
				characters[info.id] = info;
			}
        }
    }

}
