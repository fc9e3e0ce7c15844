/*
 * Describes one avatar item loaded from a JSON node: its skills, display names and animation mode.
 * Update fills the properties and rebuilds the buff list from the three skill ids, and GetAvatarID
 * derives a numeric id from the icon name.
 */
using Alsanor.Foundation.Json;
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4 {
    public class AvatarItem : IAvatarItem, IUpdateable {
        //buff 集合
        List<int> buffList = new List<int>();

        public AvatarItem() {
        }

        public int id {
            get;
            set;
        }

        public int skill_type {
            get;
            set;
        }

        public int skill_id {
            get;
            set;
        }

        public int skill_id_2 {
            get;
            set;
        }

        public int skill_id_3 {
            get;
            set;
        }

        public string attach_name {
            get;
            set;
        }

        public string item_name {
            get;
            set;
        }

        public string icon_name {
            get;
            set;
        }

        public string item_des {
            get;
            set;
        }

        public string item_des_key {
            get;
            set;
        }

        /// <summary>
        /// 道具状态 0为放点下去就出现， 1为点击放出一个， 2为点击放出三个
        /// </summary>
        /// <value>The anim.</value>
        public int anim {
            get;
            set;
        }

        public void Update(JSONNode data) {
            id = data.GetInt("id");
            skill_id = data.GetInt("skill_id");
            skill_id_2 = data.GetInt("skill_id_2");
            skill_id_3 = data.GetInt("skill_id_3");
            skill_type = data.GetInt("skill_type");
            attach_name = data.GetString("attach_name");
            item_name = data.GetString("item_name");
            icon_name = data.GetString("icon_name");
            // The JSON key item_des is read into item_des_key.
            item_des_key = data.GetString("item_des");
            anim = data.GetInt("anim");
            // Cleared first so repeated updates do not grow the list; it holds the three skill ids
            // in order, including any that are 0.
            buffList.Clear();
            buffList.Add(skill_id);
            buffList.Add(skill_id_2);
            buffList.Add(skill_id_3);
        }

        public int GetAvatarID() {
            // Takes the text before the first underscore; e.g. icon_name "12_hat" gives 12. A
            // non-numeric prefix makes int.Parse throw FormatException.
            string[] compents = icon_name.Split(new char[] { '_' });
            string avatarNameStr = compents[0];
            return int.Parse(avatarNameStr);
        }

        public int GetAvatarType() {
            return 0;
        }

        /// <summary>
        /// Returns the internal list itself, so its contents change on the next Update.
        /// </summary>
        public List<int> GetBuffList() {
            return buffList;
        }
    }
}
