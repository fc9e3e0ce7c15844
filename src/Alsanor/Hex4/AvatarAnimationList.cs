/*
 * Loads avatar animation records from a JSON "content" array and looks them up either by animation
 * id or by avatar, name and owned items. Update rebuilds two indexes: one keyed by animation id,
 * and one grouping each avatar's animations in load order. GetAnimationOfType copies the avatar's
 * item ids and adds the mini id when it is positive. It then orders the avatar's animations with
 * matching conditional ones first and picks one whose name matches. Both indexes start empty, so
 * Update must run before any lookup.
 */
namespace Alsanor.Hex4 {
    using Foundation.Json;
    using System.Collections.Generic;

    public class AvatarAnimationList : IAvatarAnimationList, IUpdateable {
        public Dictionary<int, List<IAvatarAnimation>> avatar_animations_map = new Dictionary<int, List<IAvatarAnimation>>();
        public Dictionary<int, IAvatarAnimation> animations = new Dictionary<int, IAvatarAnimation>();

        /// <summary>
        /// Returns null for an unknown avatar. Otherwise conditional animations whose condition
        /// matches the items come first, then every unconditional one, each group in load order.
        /// Conditional animations that fail their condition are dropped.
        /// </summary>
        private List<IAvatarAnimation> GetAnimationsOfAvatar(int avatarID, List<int> itemIDs) {
            if (avatar_animations_map.ContainsKey(avatarID)) {
                List<IAvatarAnimation> specialAnimations = new List<IAvatarAnimation>();
                List<IAvatarAnimation> list = avatar_animations_map[avatarID];

                for (int i = 0; i < list.Count; i++) {
                    IAvatarAnimation ani = list[i];
                    if (ani.conditon.Trim() != string.Empty) {
                        bool isOK = IsConditonOK(ani.conditon.Trim(), itemIDs);
                        if (isOK) {
                            specialAnimations.Add(ani);
                        }
                    }
                }
                for (int i = 0; i < list.Count; i++) {
                    IAvatarAnimation ani = list[i];
                    if (ani.conditon.Trim() == string.Empty) {
                        specialAnimations.Add(ani);
                    }
                }

                return specialAnimations;
            }
            return null;
        }

        /// <summary>
        /// Returns the first condition-matched animation with the requested name and stops there.
        /// An unconditional match is kept but later ones overwrite it, so without a conditional
        /// match the last unconditional animation of that name wins. Example: list [A cond "5", B
        /// no cond], both named "walk", items {5}, returns A.
        /// </summary>
        public IAvatarAnimation GetAnimationOfType(int avatarID, List<int> avatarItems, int miniID, string type) {
            List<int> itemIDs = new List<int>();
            itemIDs.AddRange(avatarItems);

            if (miniID > 0) {
                itemIDs.Add(miniID);
            }

            IAvatarAnimation special = null;
            List<IAvatarAnimation> animations = GetAnimationsOfAvatar(avatarID, itemIDs);
            for (int i = 0; animations != null && i < animations.Count; i++) {
                IAvatarAnimation ani = animations[i];

                if (ani.name.Trim() == type.Trim()) {
                    if (ani.conditon.Trim() == string.Empty) {
                        // no conditions set
                        special = ani;
                    } else {
                        bool isOk = IsConditonOK(ani.conditon, itemIDs);
                        if (isOk) {
                            special = ani;
                            break;
                        }
                    }
                }
            }

            return special;
        }

        //seperator "|" OR
        private bool IsConditonOK(string condition, List<int> itemIDs) {
            string cond = condition.Trim();
            if (cond == string.Empty) {
                return true;
            }

            if (itemIDs == null) {
                return false;
            }

            // Each piece is parsed as an integer, so a non-numeric or empty piece, as in "5||7",
            // makes int.Parse throw. Example: "5|7" with items {7} fails on 5 and returns true on
            // 7.
            string[] cs = cond.Split('|');
            for (int i = 0; i < cs.Length; i++) {
                int itemID = int.Parse(cs[i]);
                if (itemIDs.Contains(itemID)) {
                    return true;
                }
            }
            return false;
        }

        public IAvatarAnimation GetAnimationByID(int id) {
            // The dictionary indexer throws KeyNotFoundException for an id that was not loaded.
            return animations[id];
        }

        #region IUpdateable implementation

		public void Update( JSONNode data ) {
            // Clearing first means each call replaces all earlier data rather than merging with
            // it.
            avatar_animations_map.Clear();
            animations.Clear();

            JSONArray items = data.GetCollection("content", (JSONArray)null);
            foreach (JSONNode j in items) {
                IAvatarAnimation avatarAni = new AvatarAnimation();
                avatarAni.Update(j);
                // A duplicate id overwrites the entry in this map, but both records still join the
                // avatar's list.
                animations[avatarAni.id] = avatarAni;
                if (avatar_animations_map.ContainsKey(avatarAni.avatar)) {
                    List<IAvatarAnimation> list = avatar_animations_map[avatarAni.avatar];
                    list.Add(avatarAni);
                } else {
                    List<IAvatarAnimation> list = new List<IAvatarAnimation>();
                    list.Add(avatarAni);
                    avatar_animations_map[avatarAni.avatar] = list;
                }
            }
        }
        #endregion
    }
}
