/*
 * Keeps AdConfig entries keyed by ad id, rebuilt from the content array on each Update, and
 * answers whether any ad is enabled.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;

namespace Alsanor.Hex4 {
    public class AdConfigDic : IAdConfigDic, IUpdateable {
        Dictionary<int, AdConfig> _dic = new Dictionary<int, AdConfig>();

        public AdConfigDic() {

        }

        //广告ID及参数字典
        public Dictionary<int, AdConfig> dic {
            get { return _dic; }
        }

        public IAdConfig GetAdConfig(int adID) {
            // Indexer lookup: an unknown adID throws KeyNotFoundException.
            return dic[adID];
        }

        public void Update(JSONNode data) {
            dic.Clear();
            JSONArray contents = data.GetCollection("content");
            foreach (JSONNode node in contents) {
                AdConfig info = new AdConfig();
                info.Update(node);
                // Indexer assignment, so a later entry with the same id replaces an earlier one.
                dic[info.adID] = info;
            }
        }

        //判断是否开启广告
        public bool IsAdOn() {
            // True as soon as one config has times above 0; an empty dictionary gives false.
            foreach (int key in dic.Keys) {
                var config = dic[key];
                if (config.times > 0) {
                    return true;
                }
            }

            return false;
        }


    }

}
