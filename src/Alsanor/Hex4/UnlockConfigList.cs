/*
 * Loads unlock rows from a JSON "content" array and sorts them by id range into tables keyed by
 * level number, while also recording the level number of every id. GetUnlockLevel reads the id
 * table through an enum, and GetUnlockConfig reads the table for ids below 200. The corner and
 * avatar tables are sorted dictionaries, so iterating them runs in ascending level order. Until
 * Update runs, both lookups return only their defaults.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using System;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {

        public class UnlockConfigList : IUnlockConfigList, 
              IUpdateable
        {
              private Dictionary<int, int> 		 _unlockDic  = new Dictionary<int, int> ();
              private Dictionary<int, IUnlockConfig> _unlockMap  = new Dictionary<int, IUnlockConfig>();
			  private IDictionary<int, IUnlockConfig> _unlockCornerDic  = new SortedDictionary<int, IUnlockConfig>();
			  private IDictionary<int, IUnlockConfig> _unlockAvatarDic  = new SortedDictionary<int, IUnlockConfig>();

			  public IDictionary<int, IUnlockConfig> unlockCornerDic
			  {
					get { return _unlockCornerDic; }
			  }
			  
			  public IDictionary<int, IUnlockConfig> unlockAvatarDic
			  {
					get { return _unlockAvatarDic; }
			  }

              public UnlockConfigList() {
              }

              /// <summary>
              /// Gets the unlock level.
              /// </summary>
              /// <returns>The unlock level.</returns>
              /// <param name="type">Type.</param>
              public int GetUnlockLevel(UnlockEntryType type)
              {
                    // The enum's numeric value is the row id; an id that was never loaded gives
                    // level 0.
                    int id = (int)type;
					if(_unlockDic.ContainsKey(id))
						return _unlockDic[id];
                    return 0;
              }

              /// <summary>
              /// Gets the unlock config.
              /// </summary>
              /// <returns>The unlock config.</returns>
              /// <param name="level">Level.</param>
              public IUnlockConfig GetUnlockConfig(int level)
              {
					if(_unlockMap.ContainsKey(level))
						return _unlockMap[level];
                    return null;
              }

              public void Update(JSONNode data) {
				_unlockMap.Clear();
				JSONArray collection = data.GetCollection("content", null);
				foreach (JSONNode jsonNode in collection) {
					IUnlockConfig config = new UnlockConfig();
					config.Update(jsonNode);
						// Example: id 250 with level_id 12 goes into the corner table under 12,
						// while id 450 goes into no level table but still reaches _unlockDic. A
						// later row with the same level number overwrites the earlier one.
						if(config.id < 200)
							_unlockMap[config.levelNO] = config;
						else if(config.id < 300)
							_unlockCornerDic[config.levelNO] = config;
						else if(config.id < 400)
							_unlockAvatarDic[config.levelNO] = config;

					_unlockDic[config.id] = config.levelNO;
				}
              }
        }
}
