/*
 * Keeps Buff definitions keyed by id, replaced wholesale from the content array on each Update.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;

namespace Alsanor.Hex4 {
	public class BuffDic : IBuffDic, IUpdateable { 
		Dictionary<int, IBuff> _buffs = new Dictionary<int, IBuff>();
		public BuffDic() {

		}

        public IDictionary<int, IBuff> buffs {
            get {
                return _buffs;
            }
        }

        public IBuff getBuffById(int id) {
            // Returns null for an unknown id instead of throwing.
            if (buffs.ContainsKey(id)) {
                return buffs[id];
            }
            else {
                return null;
            }
        }

		public void Update(JSONNode data) { 
			buffs.Clear();
			JSONArray contents = data.GetCollection("content");
			foreach(JSONNode node in contents){
				IBuff info = new Buff();
				info.Update(node);
				// A later entry with the same id replaces an earlier one.
				buffs[info.id] = info;
			}
		}
	}
}
