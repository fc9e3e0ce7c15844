/*
 * Tracks mission progress and the daily reset. Each mission id maps to one int: the state is the
 * thousands part and a parameter is the last three digits, and the accessors split and rebuild it.
 * CheckIsNewDay compares the clock with the stored refresh date and zeroes the daily missions when
 * the day changes. Update and Export round-trip the map and the date under two keys.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Alsanor.Hex4
{
	public class MissionData
	{
		private const string Mission_DONE_DATA = "Mission_DONE_DATA";
	
		private const string Mission_FRESH_TIME = "Mission_FRESH_TIME";
		
	
		public int freshYear;
		
		public int freshDayOfYear;

		public int freshDayOfWeek;

		public Dictionary<int,int> missionDoneData = new Dictionary<int, int>();
		

		private float lastCheckTime;
		
		public MissionData()
		{
		
		}
		
		public void Update(JSONNode data)
		{
			// Cleared first so that a stored date with only year and day leaves the day of week at
			// 0.
			freshDayOfWeek = 0;
			this.missionDoneData = JSON.Deserialize<Dictionary<int,int>>(data.GetString("Mission_DONE_DATA",null));
			// The date is stored as year?dayOfYear?dayOfWeek, and a missing key parses as all
			// zeros.
			string[] array = data.GetString("Mission_FRESH_TIME","0?0?0").Split(new char[]{'?'});
			this.freshYear = int.Parse(array[0]);
			this.freshDayOfYear = int.Parse(array[1]);
			if(array.Length > 2)
			{
				this.freshDayOfWeek = int.Parse(array[2]);
			}
		}

		public void SetMissionData(int Mission_id, int data)
		{
			this.missionDoneData[Mission_id] = data;
		}

		public void RemoveMissionData(int Mission_id)
		{
			if(this.missionDoneData.ContainsKey(Mission_id))
			{
				this.missionDoneData.Remove(Mission_id);
			}
		}

		public void SetMissionState(int Mission_id, int state)
		{
			// Replaces the thousands part and keeps the parameter: data 2005 with state 1 becomes
			// 5 + 1000 = 1005.
			this.SetMissionData(Mission_id, this.GetMissionData(Mission_id) % 1000 + state * 1000);
		}
		
		public int GetMissionState(int Mission_id)
		{
			return this.GetMissionData(Mission_id) / 1000;
		}
		
		public int GetMissionParam(int Mission_id)
		{
			return this.GetMissionData(Mission_id) % 1000;	
		}
		
		
		public int GetMissionData(int Mission_id)
		{
			if(this.missionDoneData.ContainsKey(Mission_id))
			{
				return this.missionDoneData[Mission_id];
			}
			// Reading an unknown id stores a 0 entry, so a later Export includes it.
			this.missionDoneData[Mission_id] = 0;
			return 0;
		}
		
		
		
		
		//再检查一次每日任务
		public bool CheckIsNewDay(IMissionConfigList missionConfigs)
		{
			IList<IMissionConfig> oDailyMissionA = missionConfigs.AllDailyMissionConfigs;

			// Runs a real check at most once every 10 seconds. Calls inside that window return
			// false without touching the date.
			if((Time.realtimeSinceStartup - this.lastCheckTime) < 10f)
			{
				return false;
			}

			this.lastCheckTime = Time.realtimeSinceStartup;
			DateTime now = GlobalUtility.TimeNow;
			missionConfigs.dayOfWeek = this.freshDayOfWeek;
			int dayOfYear = now.DayOfYear;
			int year = now.Year;
			// A later day in the same year counts as new (stored day 40, now day 41 passes), and
			// so does any later year. An earlier year never resets.
			if(dayOfYear <= this.freshDayOfYear && year == this.freshYear)
			{
				return false;
			}

			if(year < this.freshYear)
			{
				return false;
			}

			this.freshDayOfYear = now.DayOfYear;
			this.freshYear = now.Year;
			this.freshDayOfWeek = (int)now.DayOfWeek ;

			missionConfigs.dayOfWeek = this.freshDayOfWeek;

			foreach(IMissionConfig config in oDailyMissionA)
			{
				SetMissionData(config.id, 0);
			}
			
			return true;
		}

		public int GetRewardCount(IList<IMissionConfig> missionList)
		{
			int num = 0;

			int data = 0;
			foreach(IMissionConfig config in missionList)
			{
				data = GetMissionData(config.id);
				// Counts missions in state 1 (1000..1999). GetDoneMissionNum counts state 1 and
				// above.
				if(data >= 1000 && data < 2000)
				{
					num ++;
				}

			}

			return num;
		}

		public int GetDoneMissionNum(IList<IMissionConfig> missionList)
		{
			int num = 0;
			
			int data = 0;
			foreach(IMissionConfig config in missionList)
			{
				data = GetMissionData(config.id);
				if(data >= 1000)
				{
					num ++;
				}
				
			}
			
			return num;
		}
		public IDictionary<string, string> Export()
		{
			return new Dictionary<string, string>
			{
				{
					"Mission_DONE_DATA",
					JSON.Serialize(this.missionDoneData, false, 1, ' ')
				},
				{
					"Mission_FRESH_TIME",
					this.freshYear + "?" + this.freshDayOfYear +"?" + freshDayOfWeek
				}
			};
		}

	}
	
}
