/*
 * Indexes AvatarItem entries by id from the content array of a JSON node and answers which of an
 * avatar's items the player owns. GetAvatarGotItems maps owned ids to items, skipping unknown ids,
 * and GetAvatarItemState pairs each item of a character with an owned flag.
 */
using Alsanor.Foundation.Json;
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4 {

    public class AvatarItemDic : IAvatarItemDic, IUpdateable {
        public enum SKILL_TYPE {
            NONE,
            ACTIVE, // 主动道具
            NEGATIVE // 被动道具
        }

        Dictionary<int, IAvatarItem> _avatarItems = new Dictionary<int, IAvatarItem>();

        public AvatarItemDic() {
        }

        //avatar 道具表
        public IDictionary<int, IAvatarItem> avatarItems {
            get { return _avatarItems; }
        }

        public IAvatarItem GetAvatarItemByID(int itemID) {
            // Indexer lookup; an unknown itemID throws KeyNotFoundException.
            return avatarItems[itemID];
        }

        /// <summary>
        /// 获取已获得的道具
        /// </summary>
        /// <returns>The avatar got items.</returns>
        /// <param name="gotItemsID">Item I.</param>
        public List<IAvatarItem> GetAvatarGotItems(IList<int> gotItemsID) {
            List<IAvatarItem> allItems = new List<IAvatarItem>();

            // A null list yields an empty result; ids are kept in input order and a repeated id
            // appears twice.
            for (int i = 0; gotItemsID != null && i < gotItemsID.Count; i++) {
                if (avatarItems.ContainsKey(gotItemsID[i])) {
                    allItems.Add(GetAvatarItemByID(gotItemsID[i]));
                }
            }

            return allItems; 
        }

        /// <summary>
        /// 获取已获得和未获得的道具
        /// </summary>
        /// <returns>The avatar item state.</returns>
        /// <param name="gotItemsID">Item I.</param>
        public List<KeyValuePair<IAvatarItem, bool>> GetAvatarItemState(ICharacterInfo avatar, IList<int> gotItemsID) {
            if (avatar == null) {
                return null;
            }
            // Item ids come from the character; each must exist here, since GetAvatarItemByID
            // throws on a miss.
            IList<int> itemsID = avatar.getItemsID();
            var avatarItemsState = new List<KeyValuePair<IAvatarItem, bool>>();

            for (int i = 0; i < itemsID.Count; i++) {
                int currentItemID = itemsID[i];
                IAvatarItem item = GetAvatarItemByID(currentItemID);
                KeyValuePair<IAvatarItem, bool> state;

                // A null or empty owned list marks every item false; e.g. items [10, 11] with
                // owned [11] give (10, false), (11, true).
                if (gotItemsID == null || gotItemsID.Count == 0) {
                    state = new KeyValuePair<IAvatarItem, bool>(item, false);
                }
                else if (gotItemsID.Contains(currentItemID)) {
                    state = new KeyValuePair<IAvatarItem, bool>(item, true);
                }
                else {
                    state = new KeyValuePair<IAvatarItem, bool>(item, false);
                }

                avatarItemsState.Add(state);
            }
            return avatarItemsState;
        }

        public void Update(JSONNode data) {
            avatarItems.Clear();

            JSONArray contents = data.GetCollection("content");
            foreach (JSONNode node in contents) {
                IAvatarItem info = new AvatarItem();
                info.Update(node);
                // A later entry with the same id replaces an earlier one.
                avatarItems[info.id] = info;
            }
        }
    }

}
