/*
 * Holds one login reward entry that Update reads from "id", "reward_id" and "days", with the last
 * two defaulting to 0 when absent.
 */
using Alsanor.Foundation.Json;
using UnityEngine;
namespace Alsanor.Hex4
{
    public class LoginConfig: ILoginConfig, IUpdateable
    {
        public LoginConfig () {}
        public int id
        {
            get;
            set;
        }

        public int rewardID
        {
            get;
            set;
        }
        public int days
        {
            get;
            set;
        }

		public void Update(JSONNode data)
		{
            id = data.GetInt("id");
            rewardID = data.GetInt("reward_id",0);
            days = data.GetInt("days", 0);
        }
    }
}
