/*
 * Loads login activity configs from the JSON "content" array, keeping them in a list in file order
 * and in a dictionary keyed by id.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class LoginActivityConfigList : ILoginActivityConfigList, IUpdateable
    {
        public LoginActivityConfigList () {}
        private List<ILoginConfig> _LoginConfigs = new List<ILoginConfig> ();
        private Dictionary<int, ILoginConfig> _LoginDic = new Dictionary<int, ILoginConfig> ();
        public IList<ILoginConfig> LoginActivityConfigs
        {
            get 
            {
                return _LoginConfigs;
            }
        }
        /// <summary>
        /// An unknown id falls back to the entry under key 0, which Update seeds with a blank
        /// LoginConfig.
        /// </summary>
        public ILoginConfig GetLoginActivity(int id)
        {
            if(_LoginDic.ContainsKey(id))
            {
                return _LoginDic[id];
            }
            return _LoginDic[0];
        }

		public void Update(JSONNode data)
		{
            _LoginConfigs.Clear ();
            _LoginDic.Clear();
            // Seeded before parsing so the fallback exists; a config whose id is 0 replaces it.
            _LoginDic[0] = new LoginConfig();

            JSONArray content=data.GetCollection ("content");
			foreach(JSONNode config in content){
				ILoginConfig conf=new LoginConfig ();
				conf.Update (config);
				_LoginConfigs.Add (conf);
                _LoginDic[conf.id] = conf;
            }
		}
    }
}
