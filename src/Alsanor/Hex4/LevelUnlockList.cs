/*
 * Keeps the unlock requirements in the order of the JSON "content" array, rebuilding the list on
 * each Update, and looks them up by level number.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;
using UnityEngine;
namespace Alsanor.Hex4
{
    public class LevelUnlockList: ILevelUnlockList, IUpdateable
    {
        public LevelUnlockList () {}
        private List<ILevelUnlock> _levelUnlocks = new List<ILevelUnlock>();
		public IList<ILevelUnlock> levelUnlocks
		{
			get 
			{
				return _levelUnlocks;
			}
		}
		public void Update(JSONNode data)
		{
			levelUnlocks.Clear ();

			JSONArray content=data.GetCollection ("content");
			foreach(JSONNode config in content){
				ILevelUnlock conf=new LevelUnlock ();
				conf.Update (config);
				levelUnlocks.Add (conf);
			}
		}

		/// <summary>
		/// A linear search that returns the first entry whose levelNO matches, or null when none
		/// does.
		/// </summary>
		public ILevelUnlock GetLevelUnlockConfig(int level)
		{
			ILevelUnlock result=null;
			for (int i = 0; i < levelUnlocks.Count; ++i) {
				result = levelUnlocks [i];
				if(result.levelNO==level)
					return result;
			}
			return null;
		}
    }
}
