/*
 * AvatarConfig keeps the avatar table as one list in table order, held by a lazily created shared
 * instance. Update clears that list and refills it from the "content" array. Each row is read into
 * an AvatarInfo through JSONNode getters with defaults. Lookups by id or by name scan the list and
 * return the first match.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The player avatars in table order. An entry with id -1 is an empty slot of the avatar page.
    /// </summary>
    public class AvatarConfig
    {
        /// <summary>
        /// Names the character art and voices of an avatar; the table gives it by name.
        /// </summary>
        public enum AvatarType
        {
            /// <summary>
            /// The type column holds one of these member names and is parsed against them; a row
            /// with no type gets Kiki.
            /// </summary>
            Kiki,
            Lala,
            Aoishota,
            Cinnamon,
            KT,
            Sakura,
            Pink7,
            Pink8,
            Black9,
            Black10,
            Mell,
            Mell2,
            pn1,
            pn2,
            gude1,
            gude2,
            airi1,
            airi2,
            airi3,
        }

        public class AvatarInfo : IAvatar
        {
            public int id { get; private set; }
            public string name { get; private set; }
            public AvatarType type { get; private set; }
            public string icon { get; private set; }
            public string iconBg { get; private set; }
            public string animationBg { get; private set; }
            public string lockIcon { get; private set; }
            public string infor { get; private set; }
            public string lockInfor { get; private set; }
            public string animtorName { get; private set; }

            public void Update(JSONNode data)
            {
                // Rows with no "id" get 0, the same value GetIDByName returns when nothing
                // matches.
                id = data.GetInt("id", 0);
                name = data.GetString("name", string.Empty);
                type = EnumUtils.ParseEnum<AvatarType>(data.GetString("type", AvatarType.Kiki.ToString()));
                icon = data.GetString("icon", string.Empty);
                iconBg = data.GetString("icon_bg", string.Empty);
                animationBg = data.GetString("animation_bg", string.Empty);
                lockIcon = data.GetString("lock_icon", string.Empty);
                infor = data.GetString("infor", string.Empty);
                lockInfor = data.GetString("lock_infor", string.Empty);
                // The "animator_name" column is kept in animtorName.
                animtorName = data.GetString("animator_name", string.Empty);
            }
        }

        private static AvatarConfig _instance = null;
        private List<IAvatar> _avatars = new List<IAvatar>();

        public static AvatarConfig Instance
        {
            get
            {
                // Created on first access; the list stays empty until Update is called on it.
                if (_instance == null)
                {
                    _instance = new AvatarConfig();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Null with an error logged for an unknown id.
        /// </summary>
        public IAvatar GetAvatar(int id)
        {
            // A linear scan in table order, so with a repeated id the earlier row wins.
            for (int i = 0; i < _avatars.Count; i++)
            {
                if (_avatars[i].id == id)
                {
                    return _avatars[i];
                }
            }
            Log.Error("AvatarConfig GetAvatar error: not find avatar by id=" + id);
            return null;
        }

        public List<IAvatar> GetAvatarList()
        {
            // This is the live list, which Update clears and refills in place.
            return _avatars;
        }

        /// <summary>
        /// The id of the avatar with this name key (shop rows name avatars this way), or 0.
        /// </summary>
        public int GetIDByName(string name)
        {
            for (int i = 0; i < _avatars.Count; i++)
            {
                // Names are compared exactly, case included; an empty name matches the first row
                // that has no name.
                if (_avatars[i].name == name)
                {
                    return _avatars[i].id;
                }
            }
            return 0;
        }

        public void Update(JSONNode data)
        {
            // Update replaces the whole table, so a reload drops avatars that are no longer
            // listed.
            _avatars.Clear();
            JSONArray content = data.GetCollection("content");
            foreach (JSONNode node in content)
            {
                AvatarInfo avatar = new AvatarInfo();
                avatar.Update(node);
                _avatars.Add(avatar);
            }
        }
    }
}
