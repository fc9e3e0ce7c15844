/*
 * Reports configuration loading progress as a count over a fixed ID list, and separately reads one
 * JSON config on demand. LoadBundleConfig walks CONFIG_IDS. Each step goes through
 * onLoadJsonCallBack, which advances the shared _iCurrentLoadCount and pushes the fraction done to
 * CallBackLoadProgress; isCompleted and getCurrentProgress read the same counter. If any step
 * throws, the counter is forced to the total and a second pass over the list is handed to
 * WaitFor.Run. GetJSONNode does not touch the counter: it resolves "Configuration/<id>" through
 * ResourcesEx and falls back to Resources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Foundation.Json;
using calmefen;
using calmefen.Base;
using System;

namespace Alsanor.Hex4 
{
    public class ConfigService : MonoBehaviour, IConfigService, IAsyncService
    {
        /// <summary>
        /// Receives the fraction done after every step, from 0 up to 1. After a failed step forces
        /// the counter to the total, later steps in the same pass push it above 1.
        /// </summary>
        public Action<float> CallBackLoadProgress = null;
        private int _iCurrentLoadCount = 0;
        private bool _isCompleted;

        /// <summary>
        /// Duplicate IDs such as "tutorials" and "unlock_config" are separate entries, so each one
        /// counts toward CONFIG_IDS.Count and progress. With the 50 entries here, 25 steps give a
        /// progress of 0.5.
        /// </summary>
        IList<string> CONFIG_IDS = new List<string>{
            //general
            "general",
            "settings",
            "ui",
            "tutorials",
            "boosts",
            "game",
            "level_lock",
            "unlock_config",
            "login_activity_config",
            "characterinfo",
            "avatar_item",
            "buff_config",
            "themeconfig",
            "animation",
            "levels_custom",
            "notice_config",
            "activity_config",
            "reward_config",
            "local_mail",
            "event_reward_config",
            "login_bonus_config",
            "event_shop",
            "ad",
            // level data
            "normal_level_1",
            "normal_level_2",
            "normal_level_3",
            "normal_level_4",
            "event_level_1",
            "event_level_2",
            "event_level_3",
            "event_level_4",
            // other config
            "treasure",
            "tutorials",
            //new 
            "corner_anim", //界面动画
            "unlock_config", //主题解锁条件
            "item_config",//物品配置
            "shop_config", //商店配置
            "avatar_config", //用户头像配置
            "album_task", //相册任务
            "album_pic", //相册图片
            "achievement_config", //成就
            "skillconfig", //技能配置
            "loading_tips",//加载tips
            "gameui_tutorial_config", //游戏界面新手引导
            "tutorial_ui_config", //界面新手引导
            "picture_books", //图鉴配置
            "help_config", //帮助文本配置
            "continous_login_bonus_config", //连续登陆配置
            "spawn_set", //生成控制器配置
            "serial_level", //连续关配置
        };
        Dictionary<string, JSONNode> _configsDel = new Dictionary<string, JSONNode>();
        public JSONNode GetJSONNode(string configId)
        {
            try {
                string path = "Configuration/" + configId;
                // When ResourcesEx reports the asset exists, the ToString text of its loaded
                // object is deserialized.
                if (calmefen.ResourcesEx.ExistsResourcesOrLocal(path)) {
                    string str = ResourcesEx.LoadResourcesOrLocal<UnityEngine.Object>(path).ToString();
                    return JSON.Deserialize(str);
                }
                else {
                    // Otherwise the text is loaded straight from Resources, and the asset is
                    // unloaded once the JSONNode has been built from it.
                    UnityEngine.Object textAsset = Resources.Load(path);
                    JSONNode jsonNode = JSON.Deserialize(textAsset.ToString());
                    Resources.UnloadAsset(textAsset);
                    return jsonNode;
                }
            } catch(Exception e) {
                // Any failure above, including a parse error, is logged,
                // DeleteAssetbundleConfigMainMD5 is called, and the load is retried from Resources
                // only. An exception thrown here is not caught and reaches the caller.
                Debug.LogError("LoadBundleConfig exception: e=" + e);
                calmefen.HotUpdateHelper.DeleteAssetbundleConfigMainMD5();
                string path = "Configuration/" + configId;
                UnityEngine.Object textAsset = Resources.Load(path);
                JSONNode jsonNode = JSON.Deserialize(textAsset.ToString());
                Resources.UnloadAsset(textAsset);
                return jsonNode;
            }
        }

        public void LoadBundleConfig()
        {
            const string CONST_CONFIG_MAIN_NAME = "Configuration";
            string mainAssetPath = FileHelper.ContactPath(ResourcesEx.DEFAULT_PREFIX_PATH, CONST_CONFIG_MAIN_NAME);
            bool isSuccess = true;
            // Resetting the counter first makes progress start from 0 on every call.
            _iCurrentLoadCount = 0;
            Debug.Log("load config from local disk !");
            foreach(var item_id in CONFIG_IDS) {
                var id__ = item_id;
                try {
                    onLoadJsonCallBack(id__, null);
                } catch (Exception e) {
                    // A failed step flags the retry pass and jumps the counter to the total. The
                    // WaitFor condition below then holds, and progress reads as complete while the
                    // remaining IDs are still stepped.
                    isSuccess = false;
                    _iCurrentLoadCount = CONFIG_IDS.Count;
                    calmefen.HotUpdateHelper.DeleteAssetbundleConfigMainMD5();
                    Debug.LogError("LoadBundleConfig exception: e=" + e);
                }
            }
            // The condition is that the counter has reached the list length. After a clean pass
            // the callback does nothing. After a failure it resets the counter and walks the list
            // again, logging errors per ID without stopping.
            WaitFor.Run(()=>_iCurrentLoadCount >= CONFIG_IDS.Count,()=>{
                if (!isSuccess) {
                    Debug.Log("load config from local 'Resources' directory !");
                    _iCurrentLoadCount = 0;
                    foreach(var id in CONFIG_IDS) {
                        var cur_id = id;
                        try {
                            onLoadJsonCallBack(cur_id, null);
                        } catch (Exception e) {
                            Debug.LogError("CONFIG read config from 'Resources' error: id="+cur_id + "msg=" + e);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Each call advances the shared counter by one, whatever configId and readObj are. It logs
        /// once the total is reached and reports the new fraction, for example 10 of 50 gives 0.2.
        /// </summary>
        private void onLoadJsonCallBack(string configId, object readObj)
        {
            ++_iCurrentLoadCount;
            if (_iCurrentLoadCount >= CONFIG_IDS.Count) {
                Log.Info("CONFIG load completed by ansyc, total count=" + CONFIG_IDS.Count);
            }

            if (CallBackLoadProgress != null) {
                CallBackLoadProgress((float)_iCurrentLoadCount / CONFIG_IDS.Count);
            }
        }

        #region IAsyncService
        /// <summary>
        /// True once the counter has reached the list length, which also covers a counter pushed
        /// past it.
        /// </summary>
        public bool isCompleted()
        {
            return getCurrentProgress() >= 1f;
        }

        public float getCurrentProgress()
        {
            float progress = (float)_iCurrentLoadCount / CONFIG_IDS.Count;
            return progress; 
        }

        /// <summary>
        /// The remaining IAsyncService members report fixed values: no pending update, no enforced
        /// update and an Idle state. Their setters discard what they receive.
        /// </summary>
        public bool updatePending {
            get {
                return false;
            }
            set {
                
            }
        }

        public bool enforceUpdate {
            get {
                return false;
            }
        }

        public ServiceState state {
            get {
                return ServiceState.Idle;
            }
            set {
                
            }
        }
        #endregion

        #region Wooga模块的， 暂时可以先不用理
        public void FetchConfigs()
        {
        }
        #endregion
    }
}
