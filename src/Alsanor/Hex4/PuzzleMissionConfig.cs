/*
 * Holds one puzzle mission definition parsed by Update from a JSON node. It turns comma-separated
 * strings into integer lists with GetParamList and adjusts two fields as they are read.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class PuzzleMissionConfig : IPuzzleMissionConfig, IUpdateable
    {
        public PuzzleMissionConfig () {}
        public int id
        {
            get;
            set;
        }

        public string desc
        {
            get;
            set;
        }

        public string tips
        {
            get;
            set;
        }

        public int missionType
        {
            get;
            set;
        }

        public int picId
        {
            get;
            set;
        }

        public int goalPara1
        {
            get;
            set;
        }

        public List<int> goalPara2
        {
            get;
            set;
        }

        public int countType
        {
            get;
            set;
        }

        public int minLevel
        {
            get;
            set;
        }

        public int maxLevel
        {
            get;
            set;
        }

        public int avatarOnly{
            get;
            set;
        }

        public List<int> items
        {
            get;
            set;
        }

        public List<int> mini
        {
            get;
            set;
        }

		public void Update(JSONNode data)
		{
            desc = data.GetString("desc", string.Empty);
            tips = data.GetString("tips", string.Empty);
            missionType = data.GetInt("goal_type");  
            picId = data.GetInt("pic");
            // Ids are shifted by 1000, so a JSON id of 5 becomes 1005.
            id = data.GetInt("id", 0)+1000;
            goalPara1 = data.GetInt("para_1");
            goalPara2 = GetParamList(data.GetString("para_2", null));
            items = GetParamList(data.GetString("items", null));
            mini = GetParamList(data.GetString("mini", null));
            countType = data.GetInt("type");
            // Integer division keeps only the thousands part, so a "char" of 2003 gives 2.
            avatarOnly = data.GetInt("char") / 1000;
            minLevel = data.GetInt("start");
            maxLevel = data.GetInt("end");
        }

        /// <summary>
        /// Null or empty input gives an empty list. Empty pieces are skipped and values of 0 or
        /// less are dropped, so "3,,0,7" gives [3, 7]. A non-numeric piece makes int.Parse throw.
        /// </summary>
        List<int> GetParamList(string str)
        {
            List<int> list = new List<int>();
            if (string.IsNullOrEmpty(str))
            {
                return list;
            }
            string[] strArr = str.Split(',');
            int oneVal = 0;
            for(int i = 0,length = strArr.Length;i<length;++i)
            {
                if(string.IsNullOrEmpty(strArr[i]))
                {
                    continue;
                }
                oneVal = int.Parse(strArr[i]);
                if (oneVal > 0)
                {
                    list.Add(oneVal);
                }
            }
            return list;
        }
    }
}
