/*
 * Defines versioned steps that rewrite a saved user-data JSON string in place. Each step parses
 * ISbsData.Data with MiniJSON into a dictionary, changes keys, and writes the serialized result
 * back; the base Migrate only logs the from and to versions. Migration4 reads the lists that
 * Migration2 creates, so those keys must already exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Services.Core.Data;
using UnityEngine;
using Alsanor.Foundation.Json;
using Facebook.MiniJSON;

namespace Alsanor.Hex4 {
    public abstract class BaseMigration : IMigration
    {
        protected BaseMigration() {
        }

        public int version { get; set;}

        public virtual void Migrate(ISbsData sbsData)
        {
            Log.Info(" :: USER DATA : MIGRATE " + sbsData.FormatVersion + " -> " + version);
        }

        protected IDictionary<string, object> ToDict(string text)
        {
            // The cast requires the top-level JSON to be an object, which MiniJSON returns as
            // Dictionary<string, object>.
            object obj = Json.Deserialize(text);
            return (Dictionary<string, object>)obj;
        }

        protected string ToJson(object data)
        {
            string str = Json.Serialize(data);
            return str;
        }
    }

    class Migration2 : BaseMigration
    {
        public Migration2()
        {
            this.version = 2;
        }

        public override void Migrate(ISbsData sbsData)
        {
            base.Migrate(sbsData);
            IDictionary<string, object> dic = ToDict(sbsData.Data);
            // Both lists are replaced outright, so any existing stars or scores are reset to
            // empty.
            dic["levelStars"] = new List<int>();
            dic["levelScores"] = new List<int>();
            sbsData.Data = ToJson(dic);
        }
    }

    class Migration3 : BaseMigration
    {
        public Migration3()
        {
            this.version = 3;
        }

        public override void Migrate(ISbsData sbsData)
        {
            base.Migrate(sbsData);
            IDictionary<string, object> dic = ToDict(sbsData.Data);
            // An empty dictionary serializes as an empty JSON object.
            dic["boosts"] = new Dictionary<BoostType, BoostData>();
            sbsData.Data = ToJson(dic);
        }
    }

    class Migration4 : BaseMigration
    {
        public Migration4()
        {
            this.version = 4;
        }

        public override void Migrate(ISbsData sbsData)
        {
            base.Migrate(sbsData);
            IDictionary<string, object> dic = ToDict(sbsData.Data);
            // Each inserted zero shifts later entries by one. The target position is therefore the
            // level number plus the count already inserted: 5, then 26, then 42.
            int[] jigsawLevels = new int[] { 5, 25, 40, 55, 70, 85, 100, 115, 130 };
            var levelScores = dic["levelScores"] as IList;
            var levelStars = dic["levelStars"] as IList;
            int index = 0;
            for(int i = 0; i < jigsawLevels.Length; i++) {
                index = jigsawLevels[i] + i;
                // Inserting stops at the first position past the end of the scores. A star zero is
                // added only where the star list is long enough to reach that position.
                if (index < levelScores.Count) {
                    levelScores.Insert(index, 0);
                    if (index < levelStars.Count) {
                        levelStars.Insert(index, 0);
                    }
                }
                else {
                    break;
                }
            }
            sbsData.Data = ToJson(dic);
        }
    }
}
