/*
 * Holds one buff definition read from a JSON node; Update copies each field into a property of
 * matching meaning.
 */
using Alsanor.Foundation.Json;

namespace  Alsanor.Hex4 {

	public class Buff : IBuff, IUpdateable { 
		public Buff() {

		}

        public int id { get; set; }

        //1- 正常  2-增益   3-减益
        public int buff_type { get; set; }

        //id_name
        public string buff_name { get; set; }

        //id_describe
        public string buff_desc { get; set; }

        //参数1
        public int param_1 { get; set; }

        //参数2
        public int param_2 { get; set; }

        public string param_3 { get; set; }

        //图标
        public string icon { get; set; }

        /// <summary>
        /// score_up, speed_up and skill_up are read as integers from keys of the same names.
        /// </summary>
        public int score_up { get; set; }

        public int speed_up { get; set; }

        public int skill_up { get; set; }

        // buff 对应的追踪名称
        public string tracking_name { get; set; }

        public int discount_rate { get; set; }

        public void Update(JSONNode data) { 
			this.id 			= data.GetInt("id"); 
			this.buff_type 		= data.GetInt("buff_type"); 
			// Keys that differ from property names: buff_des fills buff_desc, para_N fills
			// param_N, icon_name fills icon and buff_track fills tracking_name.
			this.buff_desc 	= data.GetString("buff_des"); 
			this.buff_name 		= data.GetString("buff_name"); 
			this.param_1 		= data.GetInt("para_1"); 
			this.param_2 		= data.GetInt("para_2"); 
			this.param_3 		= data.GetString("para_3");
			this.icon 		= data.GetString("icon_name");
			this.score_up 		= data.GetInt("score_up");
			this.speed_up 		= data.GetInt("speed_up");
			this.skill_up 		= data.GetInt("skill_up");
			this.tracking_name 		= data.GetString("buff_track");
			this.discount_rate 		= data.GetInt("discount_rate");
		}
	}
}
