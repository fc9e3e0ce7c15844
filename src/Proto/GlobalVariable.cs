/*
 * Drives the startup configuration flow of a singleton: Init applies screen and frame settings,
 * builds the ConfigPathMgr, initializes the data and config managers, signs in on Wi-Fi and starts
 * the social SDKs. Config names are registered through InitConfigPath_Client and
 * InitConfigPath_Server, then each file is fetched by GetConfigFileData, which runs the GetTextGet
 * coroutine against a primary and a mirror URL. Each fetch reports through its done callback even
 * when every attempt fails, and once the cache reports all data ready, version files are written
 * and local config is loaded again.
 */
using System;
using DG.Tweening;
using System.Collections;
using DG.Tweening.Plugins;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using System.Collections.Generic;
using Alsanor.Foundation.Tools;
using Alsanor.Foundation.Json;
using PlayerConfig;
using System.Runtime.InteropServices;
using DTools;
using MTLC.Utils;
using SWorker;
using Alsanor.Foundation.Store;
using Alsanor.Foundation.Json.Internal;
using MTLC.Utils.TObject;
using Alsanor.Foundation.Identity;
using Alsanor.Foundation.Auth;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using DG.Tweening.Plugins.Core;
using Alsanor.Unity;
using Alsanor.Unity.Debugging;
using Alsanor.Services.Facebook;
using Alsanor.Logging;
using Alsanor.Logging.Writers;
using Alsanor.Foundation.Identity.Internal;
using Alsanor.Foundation.Auth.Applications;
using Alsanor.UnityFramework;
using Alsanor.Foundation.Cryptology;
using Hex4.Protobuf;

namespace Proto
{
    /// <summary>
    /// 配置Json数据的自动更新
    /// StreamingAssets  ----- readonly folder
    /// PersistentDataPath  ----- user
    /// </summary>
    public partial class GlobalVariable : DDOLSingleton<GlobalVariable>
    {
        public const string PURCHASE_ENV_DEV = "Development";
        public const string PURCHASE_ENV_PROD = "Production";

        public const int PURCHASE_PENDING_RETRY_COUNT_MAX = 10;

        Dictionary<DonConfigName, DonConfigParser> _dicJsonDon;

        public bool isHaveGotOverallConfig;

        #region 启动流程添加的

        private ConfigPathMgr _configPathsMgr;
        public ConfigPathMgr ConfigPathsMgr => _configPathsMgr;

        private Vector2 _screen_Orientation;

        public Vector2 Screen_Orientation
        {
            get => _screen_Orientation;
            set => _screen_Orientation = value;
        }

        #endregion
        /// <summary>
        /// _configPathsMgr is created here, so InitConfigPath_Client, InitConfigPath_Server and
        /// GetConfigFileData must run after Init or they dereference null.
        /// </summary>
        public override void Init()
        {
            CalcScreenRate();

            DeviceHelper.SetLowFrame();

            _configPathsMgr = new ConfigPathMgr(PlayerPrefDefine.PLAYER_CONFIG_TARGET_SRC, PlayerPrefDefine.PLAYER_CONFIG_PLATFORM_SRC,
                PlayerPrefDefine.PLAYER_CONFIG_VERSION);

            GameDataManager.Instance.Init();
            ConfigManager.Instance.InitConfigs();

            // Game Center sign-in is attempted only when Wi-Fi is connected; otherwise this method
            // skips it.
            if (NetworkHelper.instance.isWIFIConnected())
            {
                PitayaService.instance.GameCenterSignin();
            }

            InitSDK();
        }

        /// <summary>
        /// Hands the Center field to SWorkerCenter before the Android, Facebook and iOS social
        /// helpers start; Center comes from a field initializer, so it exists before Init runs.
        /// </summary>
        public void InitSDK()
        {
            Debug.Log("start init sdk");
            SWorkerCenter.Instance.InitSWorkers(Center);

            AndroidSocial.getInstance().init();
            FacebookSocial.getInstance().init();
            IOSSocial.getInstance().init();
        }
        SWorkerCenter Center = new SWorkerCenter();


        #region 计时器

        /// <summary>
        /// Returns seconds elapsed since an earlier Time.unscaledTime reading, for example
        /// unscaledTime 120.5 with pauseSeconds 100 gives 20.5; the double argument is narrowed to
        /// float first.
        /// </summary>
        public static float CountdownPauseSeconds(double pauseSeconds)
        {
            float unscaledCurTimeSinceStartup = Time.unscaledTime;
            float timeOnPause = unscaledCurTimeSinceStartup - (float)pauseSeconds;
            return timeOnPause;
        }

        /// <summary>
        /// Returns seconds since an earlier DateTime.Now.Ticks value: the tick difference is
        /// divided by TicksPerSecond (10,000,000), so 25,000,000 ticks give 2.5; casting to float
        /// before dividing keeps the fraction.
        /// </summary>
        public static float CountdownPauseTicks(double pauseTicks)
        {
            long now = System.DateTime.Now.Ticks;
            long timeOnPause = now - (long)pauseTicks;
            return (float)timeOnPause / (long)System.TimeSpan.TicksPerSecond;
        }

        #endregion
        #region 脚本控制（能力区分）
        /// <summary>
        /// 脚本控制配置数据。临时脚本版
        /// </summary>
        public enum EnabledControl
        {
            none = 0,
            /// <summary>
            /// RefillMove (1) and RefillLife (2) are separate bits, so a control_enabled of 3
            /// enables both even without a Flags attribute.
            /// </summary>
            RefillMove = 1,
            RefillLife = 2,
        }

        /// <summary>
        /// Bitwise test through Enum.HasFlag; at the default none, RefillMove and RefillLife both
        /// report false, while asking about none always returns true.
        /// </summary>
        public bool isEnableControlEnabled(EnabledControl param)
        {
            return control_enabled.HasFlag(param);
        }
        public EnabledControl control_enabled = EnabledControl.none;
        #endregion


        #region 读取本地配置
        /// <summary>
        /// Loads difficulty, commercial, mini-game and general data configs, then the Google
        /// version config, in this sequence; GetMiniGameConfig receives null.
        /// </summary>
        public void GetLocalConfig()
        {
            GetCurrentDifficultyConfigJson();
            GetCommercial();
            GetMiniGameConfig(null);
            GetAllDataConfigJson();
            //获取GPversion
            GoogleVersionData.GetCurrentGoogleVersionConfig();
        }
        #endregion


        public void InitConfigPath_Client()
        {
            _configPathsMgr.InitFileName("level");
            _configPathsMgr.InitFileName("market");
            _configPathsMgr.InitFileName("new_level");
        }

        /// <summary>
        /// Registers 38 server-side config names with the path manager in the same way as the
        /// client list.
        /// </summary>
        public void InitConfigPath_Server()
        {
            _configPathsMgr.InitFileName("public");
            _configPathsMgr.InitFileName("app_info");
            _configPathsMgr.InitFileName("app_info_ac");
            _configPathsMgr.InitFileName("public_config");
            _configPathsMgr.InitFileName("level_config");
            _configPathsMgr.InitFileName("config");
            _configPathsMgr.InitFileName("market_config");
            _configPathsMgr.InitFileName("iap_config");
            _configPathsMgr.InitFileName("abtest_config");
            _configPathsMgr.InitFileName("planet_ab");
            _configPathsMgr.InitFileName("stage_config");
            _configPathsMgr.InitFileName("star_ab");
            _configPathsMgr.InitFileName("planet_config");
            _configPathsMgr.InitFileName("stage_level_ts");
            _configPathsMgr.InitFileName("challenge_config");
            _configPathsMgr.InitFileName("miss_config");
            _configPathsMgr.InitFileName("mercury_config");
            _configPathsMgr.InitFileName("autoshuffle_config");
            _configPathsMgr.InitFileName("challenge_cash");
            _configPathsMgr.InitFileName("community_shop");
            _configPathsMgr.InitFileName("gacha_config");
            _configPathsMgr.InitFileName("medal_config");
            _configPathsMgr.InitFileName("medal_goals");
            _configPathsMgr.InitFileName("deck_config");
            _configPathsMgr.InitFileName("deck_goals");
            _configPathsMgr.InitFileName("fail_booster");
            _configPathsMgr.InitFileName("Layermanager_skin");
            _configPathsMgr.InitFileName("Table_config");
            _configPathsMgr.InitFileName("collectreward_config");
            _configPathsMgr.InitFileName("minigame_config");
            _configPathsMgr.InitFileName("minigameshop_config");
            _configPathsMgr.InitFileName("Deckortune_config");
            _configPathsMgr.InitFileName("onePiece_config");
            _configPathsMgr.InitFileName("clouds_config");
            _configPathsMgr.InitFileName("nounshop_config");
            _configPathsMgr.InitFileName("lifepoints");
            _configPathsMgr.InitFileName("socialnotice");
            _configPathsMgr.InitFileName("blacklistconfig");
        }

        public string _debug = "";
        public void GetConfigFileData(string component, string serverFileName, Action done, bool isFirst)
        {
            // An empty serverFileName skips the network and calls done at once; null is not equal
            // to the empty string, so a null name goes on to build URLs.
            if (serverFileName != "")
            {
                var domain = "";
                var url = _configPathsMgr.GetUrl(serverFileName, _configPathsMgr.fileJsonDatas.planetVersion.ChallengeId);
                var mirrorUrl = _configPathsMgr.GetMirrorUrl(serverFileName, _configPathsMgr.fileJsonDatas.planetVersion.ChallengeId);

                _debug = url;
                // domain only feeds the completion log: Graph for config, Download for
                // market_config and iap_config, empty for every other component.
                switch (component)
                {
                    case JsonFileData.config: domain = "Graph"; break;
                    case JsonFileData.market_config: domain = "Download"; break;
                    case JsonFileData.iap_config: domain = "Download"; break;
                }
                var ip = "";
                // The two branches differ only in needReplaceJson: a first fetch keeps the default
                // true, a later one passes false; both call done before logging.
                if (isFirst)
                {
                    StartCoroutine(GetTextGet(component, ip + url, ip + mirrorUrl, (result) =>
                    {
                        done();
                        Debug.LogFormat("{0}_{1}", domain, result);
                    }));

                }
                else
                {
                    StartCoroutine(GetTextGet(component, ip + url, ip + mirrorUrl, (result) =>
                    {
                        done();
                        Debug.LogFormat("{0}_{1}", domain, result);
                    }, false));
                }

            }
            else
            {
                done();
            }
        }
        /// <summary>
        /// 协程中访问网络,首先访问主地址,如若访问不到，则访问备用地址
        /// 返回值问题通过Action处理
        /// </summary>
        IEnumerator GetTextGet(string component, string url, string backupUrl, Action<string> backupResult, bool needReplaceJson = true)
        {
            Debug.LogFormat("（启动获取数据 6）拿取文件: {0}_{1}", component, url);

            #region 请求数据
            // tryCount-- tests before decrementing, giving six attempts: inside the loop tryCount
            // is 5, 4 and 3 for the three tries on url, then 2, 1 and 0 for the three on
            // backupUrl.
            var tryCount = 6;
            while (tryCount-- > 0)
            {
                var uri = url ;
                if (tryCount < 3) { uri = backupUrl; }

                var request = new UnityWebRequest(uri, "GET");
                request.downloadHandler = new DownloadHandlerBuffer();
                yield return request.SendWebRequest();
                // Network and HTTP errors both count as failures and fall straight through to the
                // next attempt, with no delay between tries.
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.Log("    （启动获取数据）  失败" + tryCount + "："+ url +"_" + request.error);
                }
                else
                {
                    var text = request.downloadHandler.text;
                    JsonFileData.OnLoadTextFileJson(component, text, needReplaceJson);
                    Debug.Log("    （启动获取数据）  成功" + tryCount + ":" + component);
                    // The caller's callback runs here, inside the loop, so done fires before
                    // SetFromLive and the readiness check below.
                    backupResult(uri);
                    break;
                }
            }
            #endregion
            #region 获取失败的情况下继续执行
            // tryCount reaches -1 only after six failures end the loop by its condition; a break
            // leaves it at 0 or above, so success on the last try leaves 0.
            if (tryCount == -1)
            {
                // On total failure the callback still runs, with a fail-prefixed URL, so code
                // waiting on done is still released.
                backupResult("fail:" + _configPathsMgr.GetUrl(component));
            }
            else
            {
                _configPathsMgr.SetFromLive(component);  
            }
            #endregion

            // Runs after every fetch, success or failure; the version write happens on whichever
            // fetch completes once all data is ready.
            if (CacheManager.Instance.isAllDatasReady)
            {
                this.WriteVersionFilesLate();  
            }
        }

        /// <summary>
        /// 描述什么时候写入版本文件
        /// 1.数据拿完之后才写 2.启动站内搜集Live文件 3.背后访问也算
        /// </summary>
        public void WriteVersionFilesLate()
        {
            // Re-checks readiness, so calling this before all data is ready does nothing; when
            // ready it writes the version JSON, then loads local config again.
            if (CacheManager.Instance.isAllDatasReady)
            {
                _configPathsMgr.OnWriteVersionJson();
                CacheManager.Instance.DoGetLocalConfig();
            }
        }

    }
}
