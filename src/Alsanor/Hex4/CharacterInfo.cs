/*
 * Describes one avatar character read from a JSON node, including up to four item slots and the
 * mini character it belongs to. getItemsID turns the non-zero slots into a list the first time it
 * is called and returns that same list afterwards.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;

namespace Alsanor.Hex4 {
	public class CharacterInfo : ICharacterInfo, IUpdateable { 
        // 预留道具集
        public List<int> items;

		public CharacterInfo() {

		}

        public string way_toget { get; set; }

        public bool visible { get; set; }

        public string desc { get; set; }

        //角色介绍 - 多语言主键
        public string desc_key { get; set; }

        //角色属性	4:图床  5-陶瓷  6-诺亚方舟 7-冰雪kitty 8-神秘博士 9-玻璃
        public int themeID { get; set; }

        public int item_1 { get; set; }

        public int item_2 { get; set; }

        public int item_3 { get; set; }

        public int item_4 { get; set; }

        public string avatar_name { get; set; }

        public int miniChar { get; set; }

        //Avatar ID
        public int id { get; set; }

        public int default_skill { get; set; }

        public string themeName { get; set; }

        //默认图标
        public string default_icon { get; set; }

        //自动获取ID
        public int auto_got_avatar_id { get; set; }

        //排序
        public int sortID { get; set; }

        public int unlock_level { get; set; }

        public List<int> getItemsID() {
            // Once built, the list is returned as is, so later changes to item_1..item_4,
            // including a second Update, are not reflected.
            if (items != null) {
                return items;
            }
            if (items == null) {
                items = new List<int>();
            }
            // Zero slots are skipped; e.g. item_1 5, item_2 0, item_3 7, item_4 0 give [5, 7].
            if (item_1 != 0) {
                items.Add(item_1);
            }
            if (item_2 != 0) {
                items.Add(item_2);
            }
            if (item_3 != 0) {
                items.Add(item_3);
            }
            if (item_4 != 0) {
                items.Add(item_4);
            }
            return items;
        }

        //获得avatar的名称
        public string getAvatarName() {

            return string.Empty;
        }

        public int GetAvatarType() {

            return 0;
        }

        public void Update(JSONNode data) {
            this.way_toget = data.GetString("way_toget");
            // The key is spelled visiable; any value above 0 makes the character visible.
            int visiable = data.GetInt("visiable");
            if(visiable > 0) {
                visible = true;
            } else {
                visible = false;
            }
            // The describe key fills desc_key; desc is not set here.
            desc_key = data.GetString("describe");
            themeID = data.GetInt("theme_type");
            item_1 = data.GetInt("item_1");

            item_2 = data.GetInt("item_2");

            item_3 = data.GetInt("item_3");

            item_4 = data.GetInt("item_4");

            avatar_name = data.GetString("avatar_name");

            miniChar = data.GetInt("minichar");
            id = data.GetInt("id");
            default_skill = data.GetInt("default_skill");
            int avatarType = GetAvatarType();
            // default_icon is the string form of GetAvatarType().
            default_icon = avatarType.ToString();
            auto_got_avatar_id = data.GetInt("auto_unlock");
            sortID = data.GetInt("sort");
            this.unlock_level = data.GetInt("unlock_level");
        }
    }
}
