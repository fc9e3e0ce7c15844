/*
 * Stores local mail templates parsed from the JSON "content" array, keyed by their trimmed "mid",
 * and hands out copies by id.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;
using UnityEngine;
namespace Alsanor.Hex4
{
    public class LocalMailDic: ILocalMailDic, IUpdateable
    {
        Dictionary<string, LocalMailData> mailDic = new Dictionary<string, LocalMailData>();
        public LocalMailDic () {}

        /// <summary>
        /// Returns a new LocalMailData with the four fields copied, so a caller can change it
        /// without touching the stored entry; an unknown id gives null.
        /// </summary>
        public LocalMailData GetMailByID(string mid)
        {
            if (mailDic.ContainsKey(mid))
            {
                var tempVal = mailDic[mid];
                return new LocalMailData()
                {
                    mid = tempVal.mid,
                    reward_id = tempVal.reward_id,
                    desc_key = tempVal.desc_key,
                    icon = tempVal.icon
                };
            }
            return null;
        }
        public void Update(JSONNode data)
        {
            mailDic.Clear();
            JSONArray content = data.GetCollection("content");
            foreach(JSONNode obj in content)
            {
                var mail = new LocalMailData();
                // Surrounding whitespace is trimmed from the key, and a later entry with the same
                // id replaces an earlier one.
                mail.mid = obj.GetString("mid", string.Empty).Trim();
                mail.reward_id = obj.GetInt("reward_id");
                mail.desc_key = obj.GetString("desc", string.Empty);
                mail.icon = obj.GetString("icon", string.Empty);
                mailDic[mail.mid] = mail;
            }
        }
    }
}
