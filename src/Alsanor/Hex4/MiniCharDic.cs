/*
 * Keeps mini character definitions keyed by id, rebuilt from the content array on each Update, and
 * finds them by id, by a list of ids or by level.
 */
using Alsanor.Foundation.Json;
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4 {
	
	public class MiniCharDic : IMiniCharDic, IUpdateable { 
		Dictionary<int, IMiniChar> _miniChars = new Dictionary<int, IMiniChar>();
		public MiniCharDic() {

		}

		//Minichar字典
		public IDictionary<int, IMiniChar> miniChars {
			get { return _miniChars; }
		}
		//根据minichar的id来取值  (get MiniChar using id)
		public IMiniChar getMiniCharByID(int id){
			// TryGetValue leaves info null for an unknown id, so the method returns null instead
			// of throwing.
			IMiniChar info = null;
			miniChars.TryGetValue(id, out info);
			return info;
		}

        /// <summary>
        /// 根据ID集合获取角色集合
        /// </summary>
        /// <returns>The mini chars by I.</returns>
        /// <param name="ids">Identifiers.</param>
        public List<IMiniChar> GetMiniCharsByID(List<int> ids) {

            List<IMiniChar> minichars = new List<IMiniChar>();
            // Each id adds one entry in input order before sorting; an unknown id adds null.
            for (int i = 0; i < ids.Count; i++) {
                IMiniChar mini = getMiniCharByID(ids[i]);
                minichars.Add(mini);
            }
            if (minichars.Count > 0) {
                // Sorted ascending by unlock_stars; e.g. stars 5, 1, 3 become 1, 3, 5. List.Sort
                // is not stable, so equal star counts may change order.
                minichars.Sort((IMiniChar a, IMiniChar b) => {
                    return a.unlock_stars.CompareTo(b.unlock_stars);
                } );
            }
            return minichars;
        }

        /// <summary>
        /// 通过等级获取对应avatar
        /// </summary>
        /// <returns>The mini chars by I.</returns>
        /// <param name="level">ID.</param>
        public IMiniChar GetMiniCharByLevel(int level) {
            IMiniChar charInfo = null;
            var minichars = miniChars.Values;
            foreach (var info in minichars) {
                // Compares against mini_levels, which holds each configured level minus one; the
                // first mini in dictionary order containing level wins, and no match gives null.
                if(info.mini_levels.Contains(level)) {
                    charInfo = info;
                    break;
                }
            }
            return charInfo;
        }

        public void Update(JSONNode data) { 
            miniChars.Clear();
			JSONArray contents = data.GetCollection("content");
			foreach(JSONNode node in contents){
                IMiniChar info = new MiniChar();
				info.Update(node);
				// A later entry with the same id replaces an earlier one.
				miniChars[info.id] = info;
			}
		}


	}
}
