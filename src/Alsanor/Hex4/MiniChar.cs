/*
 * Describes one mini character read from a JSON node, including the star and level requirements to
 * unlock it and the levels it belongs to.
 */
using Alsanor.Foundation.Json;
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4 {

    public class MiniChar : IMiniChar, IUpdateable {
        List<int> _mini_levels = new List<int>();

        public MiniChar() {

		}

		public int id { get; set; }

        public string minichar_name { get; set; }

        public string detail { get; set; }

        public string story_key { get; set; }

        public string story_desc { get; set; }

        public string level_limit { get; set; }

        public string icon { get; set; }

        public int skill_type { get; set; }

        public int skill_id { get; set; }

        public List<int> mini_levels {
            get {
                return _mini_levels;
            }
        }

        public int unlock_stars { get; set; }

        public int unlock_level { get; set; }

        public void Update(JSONNode data) {
            this.id = data.GetInt("id");
            minichar_name = data.GetString("minichar_name");
            detail = data.GetString("detail");
            // The story key fills story_key; story_desc is not set here.
            story_key = data.GetString("story");
            level_limit = data.GetString("level_limit");
            icon = data.GetString("icon_name");
            skill_id = data.GetInt("skill_id");
            skill_type = data.GetInt("skill_type");
            // levels is a |-separated list parsed by InitMiniLevels.
            InitMiniLevels(data.GetString("levels"));
            unlock_stars = data.GetInt("stars");
            unlock_level = data.GetInt("unlock_level");
		}

        void InitMiniLevels(string levels) {
            // Each piece is parsed and stored minus one; e.g. "3|7|12" adds 2, 6 and 11. Values
            // are appended to mini_levels without clearing it, and an empty or non-numeric piece
            // makes int.Parse throw FormatException.
            string[] levelStringList = levels.Split(new char[] { '|' });
            for (int i = 0; i < levelStringList.Length; i++) {
                int miniLevel = int.Parse(levelStringList[i]);
                mini_levels.Add(miniLevel - 1);
            }
        }
	}
}
