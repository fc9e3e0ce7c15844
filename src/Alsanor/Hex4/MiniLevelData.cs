/*
 * Keeps mini-level progress: the best stars per level, up to three scores per mini id, and lists
 * of unlocked and obtained map mini ids. Dictionary keys are ids converted to strings. Update
 * replaces all four collections from JSON strings, and Export writes them back under the same
 * keys, so the two methods round-trip saved state.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;

namespace	Alsanor.Hex4
{
	public class MiniLevelData
	{
		private const string MINI_LEVEL_SCORES = "mini_level_scores";

		private const string MINI_LEVEL_STARS = "mini_level_stars";

		public const int LEVEL_NUM = 3;

		private const string MAP_MINI_UNLOCK_ID = "map_mini_unlock_id";

		private const string MAP_MINI_GOT_ID = "map_mini_got_id";

		public int currentMiniID = -1;

		private Dictionary<string,List<int>> miniLevelScores = new Dictionary<string,List<int>>();

		private Dictionary<string,int> miniLevelStars = new Dictionary<string,int>();

		public List<int> unlockMapMiniIDs = new List<int>();

		public List<int> mapMiniGotIDs = new List<int>();

		public MiniLevelData ()
		{

		}

		public void Update(JSONNode data)
		{
			// Each collection is replaced outright rather than merged.
			this.miniLevelScores = JSON.Deserialize<Dictionary<string,List<int>>>(data.GetString("mini_level_scores",null));
			this.miniLevelStars = JSON.Deserialize<Dictionary<string,int>>(data.GetString("mini_level_stars",null));
			this.unlockMapMiniIDs = JSON.Deserialize<List<int>>(data.GetString("map_mini_unlock_id",null));
			this.mapMiniGotIDs = JSON.Deserialize<List<int>>(data.GetString("map_mini_got_id",null));
		}

		public IDictionary<string, string> Export()
		{
			return new Dictionary<string, string>
			{
				{
					"mini_level_scores",
					JSON.Serialize(this.miniLevelScores, false, 1, ' ')
				},
				{
					"mini_level_stars",
					JSON.Serialize(this.miniLevelStars, false, 1, ' ')
				},
				{
					"map_mini_unlock_id",
					JSON.Serialize(this.unlockMapMiniIDs, false, 1, ' ')
				},
				{
					"map_mini_got_id",
					JSON.Serialize(this.mapMiniGotIDs, false, 1, ' ')
				}
			};
		}
		public bool isMapMiniGot(int miniID)
		{
			if(this.mapMiniGotIDs.Contains(miniID))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns the avatar's miniChar only when that id is in the obtained list, otherwise 0.
		/// </summary>
		public int GetMiniIDByAvatar(ICharacterInfo avatar)
		{
			if(this.mapMiniGotIDs.Contains(avatar.miniChar))
			{
				return avatar.miniChar;
			}
			return 0;
		}

		public List<int> GetAllMini()
		{
			// Creates the list on demand; callers get the live list, so their edits change the
			// stored data.
			if(mapMiniGotIDs == null)
			{
				mapMiniGotIDs = new List<int>();
			}
			return mapMiniGotIDs;
		}

		public void AddMapGotMiniID(int miniID)
		{
			this.mapMiniGotIDs.Add(miniID);
		}

		public bool IsMapMiniUnlock(int miniID)
		{
			if(this.unlockMapMiniIDs.Contains(miniID))
				return true;
			return false;
		}

		public void AddMapUnlockMiniID(int miniID)
		{
			this.unlockMapMiniIDs.Add(miniID);
		}

		/// <summary>
		/// Keeps the best star count per level: stored 2 and new 3 gives 3, while new 1 leaves 2.
		/// Always returns true.
		/// </summary>
		public bool AddMiniLevelStar(int level, int star, int index = -1)
		{
			string key = level.ToString();
			if(this.miniLevelStars.ContainsKey(key))
			{
				int num = this.miniLevelStars[key];
				if(star > num)
				{
					this.miniLevelStars[key] = star;
				}
			}
			else
			{
				this.miniLevelStars[key] = star;
			}
			return true;
		}

		public bool AddMiniLevelScore(int miniID, int score, int index = -1)
		{
			string key = miniID.ToString();
			if(this.miniLevelScores.ContainsKey(key))
			{
				List<int> list = this.miniLevelScores[key];

				if(list == null)
				{
					list = new List<int>();
				}

				// Caps each id at LEVEL_NUM (3) scores. A fourth score is logged and dropped, and
				// the method still returns true.
				if(list.Count >= LEVEL_NUM)
				{
					UnityEngine.Debug.LogError("MiniLevelScore Count >= 3");
					return true;
				}
				// A negative index appends. Any other index inserts at that position and shifts
				// later scores right, so it must lie within 0..Count.
				if(index < 0)
				{
					list.Add(score);
				}
				else
				{
					list.Insert(index, score);
				}
			}
			else
			{
				this.miniLevelScores[key] = new List<int>();
				List<int> list2 = this.miniLevelScores[key];
				list2.Add(score);
			}
			return true;
		}
		
		public List<int> GetLevelScoresByID(int id)
		{
			string key = id.ToString();
			if(this.miniLevelScores.ContainsKey(key))
			{
				// Returns the stored list itself. For an unknown id, a new empty list is returned
				// but not stored.
				return this.miniLevelScores[key];
			}
			return new List<int>();
		}
		
		public int GetLevelStarByLevel(int level)
		{
			string key = level.ToString();
			if(this.miniLevelStars.ContainsKey(key))
			{
				return this.miniLevelStars[key];
			}
			return 0;
		}

		/// <summary>
		/// Checks only the stars dictionary, so an id that has scores but no stars reads as absent.
		/// </summary>
		public bool HasMiniLevel(int miniLevel)
		{
			if(this.miniLevelStars.ContainsKey(miniLevel.ToString()))
			{
				return true;
			}
			return false;
		}

	}
}
