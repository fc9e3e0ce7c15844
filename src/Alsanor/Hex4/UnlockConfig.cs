using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {
        /// <summary>
        /// One row of the unlock table. UnlockConfigList groups rows by id range: below 200 are
        /// level unlocks, 200 to 299 are corner entries, 300 to 399 are avatar entries.
        /// </summary>
        public class UnlockConfig : IUnlockConfig, 
              IUpdateable {

              public UnlockConfig() {
              }

              /// <summary>
              /// 关卡配置表id
              /// </summary>
              /// <value>The identifier.</value>
              public int id
              {
                    get;
                    set;
              }//**** End public int id
              /// <summary>
              /// 关卡编号
              /// </summary>
              /// <value>The level no.</value>
              public int levelNO
              {
                    get;
                    set;
              }
              /// <summary>
              /// 关卡描述
              /// </summary>
              /// <value>The name of the tutorial.</value>
              public string tutorialName
              {
                    get;
                    set;
              }
              /// <summary>
              /// 关卡事件
              /// </summary>
              /// <value>The name of the event.</value>
              public string eventName
              {
                    get;
                    set;
              }
              /// <summary>
              /// 关卡图片
              /// </summary>
              /// <value>The pic.</value>
              public string pic
              {
                    get;
                    set;
              }
              /// <summary>
              /// 关卡介绍
              /// </summary>
              /// <value>The desc.</value>
              public string desc
              {
                    get;
                    set;
              }
              /// <summary>
              /// 是不是当前最新一关
              /// </summary>
              /// <value><c>true</c> if executed; otherwise, <c>false</c>.</value>
              public bool executed
              {
                    get;
                    set;
              }
              /// <summary>
              /// 标题
              /// </summary>
              /// <value>The title.</value>
              public string title
              {
                    get;
                    set;
              }

              /// <summary>
              /// Update the specified data.
              /// </summary>
              /// <param name="data">Data.</param>
              public void Update(JSONNode data)
              {
                    // executed is always set to false on load, so the latest-level flag has to be
                    // set again after each Update.
                    executed = false;
                    id = data.GetInt("id", 0);
                    levelNO = data.GetInt("level_id", 0);
                    tutorialName = data.GetString("tutorial_name", string.Empty);
                    // Unlike the other strings, a missing "event" gives null, not an empty string.
                    // Check for null before use.
                    eventName = data.GetString("event", null);
					pic = data.GetString("pic", string.Empty);
					desc = data.GetString("desc", string.Empty);
					title = data.GetString("title", string.Empty);
              }
        }
}
