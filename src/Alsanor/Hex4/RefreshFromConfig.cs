/*
 * Reloads every config model from the config service's JSON nodes and local resources. Execute
 * updates the activity config from the Pitaya activity list in its own try block, so a failure
 * there still lets RefreshConfigs run. It then forces a garbage collection. RefreshConfigs clears
 * and reloads localization, then passes each named node to its model's Update in a fixed order,
 * including several singleton configs reached through Instance or GetInstance.
 */
using Pitaya.Services;
using strange.extensions.command.impl;
using System;
using UnityEngine;
using Alsanor.Foundation.Json;
using calmefen.Base;

namespace Alsanor.Hex4
{
	public class RefreshFromConfig : Command
	{

		/// <summary>
		/// Resources folder shared by the localization load and LoadBundleConfig. Paths are formed
		/// by plain concatenation, as in "Configuration/" + "ui".
		/// </summary>
		public static readonly string CONFIG_PATH = "Configuration/";

		[Inject]
		public IConfigService configService { get; set; }
		
		[Inject]
		public ISettings settings { get; set; }
		
		[Inject]
		public IGeneral general { get; set; }

		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public ITutorialList tutorials { get; set; }

		[Inject]
		public IUIFlow uiFlow { get; set; }

		[Inject]
		public IGameConfig gameConfig { get; set; }

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public IBoostsConfig boostsConfig { get; set; }

		[Inject]
		public ILevelUnlockList levelUnlocks { get; set; }

		[Inject]
		public IUnlockConfigList unlockConfig {get;set;}

		[Inject]
		public IMissionConfigList missionConfig{get;set;}

		[Inject]
		public ILoginActivityConfigList loginActivityConfig{get;set;}

		[Inject]
		public IPuzzleMissionConfigList puzzleMissionConfigs {get;set;}

		[Inject]
		public ICharacterInfoList characterList{get;set;}

		[Inject]
		public IAvatarItemDic avatarItemDic{get;set;}

		[Inject]
		public IMiniCharDic miniCharDic{get;set;}

		[Inject]
		public ISkillDic skillDic{get;set;}

		[Inject]
		public IBuffDic buffDic{get;set;}

		[Inject]
		public IThemeLevelList themeLevelList{get;set;}

		[Inject]
		public IAvatarAnimationList animationList{get;set;}
		
		[Inject]
		public ICustomLevelDic customLeveDic{get;set;}
		
		[Inject]
		public IDiceBuffDic diceBuffDic{get;set;}
		
		[Inject]
		public ILocalMailDic localMailDic{get;set;}
	
		[Inject]
		public IActivityConfig activityConfig{get;set;}

		[Inject]
		public IPitayaService pitayaService{get;set;}
		
		[Inject]
		public IEventShopItemList eventShopItemList{get;set;}
		
		[Inject]
		public ICornerAnimList cornerAnimationList{get;set;}
		
		[Inject]
		public IAdConfigDic adConfigDic{get;set;}
		
		[Inject]
		public ITreasureBoxList treasureBoxList{get;set;}
		
		[Inject]
		public ITreasureSpawnList treasureSpawnList{get;set;}

		[Inject]
		public IItemConfig itemConfig{get;set;}

		[Inject]
		public IshopConfig shopConfig{get;set;}
		
		[Inject]
		public ITaskItemConfig taskItemConfig{ get; set; }
		
		[Inject]
		public ITaskConfig taskConfig{ get; set; }
		
		[Inject]
		public IAchievementConfig achievementConfig{ get; set; }

		[Inject]
		public IHelpConfig helpConfig{ get; set; }

		[Inject]
		public IContinousLoginBonusConfig continousLoginBonusConfig{ get; set; }

		public override void Execute ()
		{
			try
			{
				// Reads activity data from the Pitaya service rather than from a config node.
				activityConfig.Update(pitayaService.activityArray);
			}
			catch(Exception e)
			{
				Debug.LogError ("activityConfig.Update Exception e=" + e);
			}

			// Any exception in RefreshConfigs is logged. The models after the failing step keep
			// their previous data, and needRefresh stays unset.
			try{
				RefreshConfigs();
				activityConfig.needRefresh = true;
			}catch(Exception e){
				Debug.LogError ("RefreshConfigs Exception e=" + e);
			}
			
			System.GC.Collect();
		}


		void RefreshConfigs(){

			// Localization is cleared and reloaded from CONFIG_PATH before any model is updated.
			Localization.Clear ();
			calmefen.Localization.LoadWithJsonResourcesOrLocalPath(CONFIG_PATH, true);

			general.Update (configService.GetJSONNode ("general"));
			settings.Update (configService.GetJSONNode ("settings"));
			
			gameConfig.Update (configService.GetJSONNode ("game"));
			gameConfig.UpdateSpawnSets(configService.GetJSONNode("spawn_set"));

			// The first level node goes through Update and the other seven through
			// UpdateLevelUnit: normal_level_2 to 4, then event_level_1 to 4. user.EnsureStars
			// below runs only after all eight have been applied.
			levelList.Update(configService.GetJSONNode ("normal_level_1"));
			levelList.UpdateLevelUnit(configService.GetJSONNode ("normal_level_2"));
			levelList.UpdateLevelUnit(configService.GetJSONNode ("normal_level_3"));
			levelList.UpdateLevelUnit(configService.GetJSONNode ("normal_level_4"));			
			levelList.UpdateLevelUnit(configService.GetJSONNode ("event_level_1"));
			levelList.UpdateLevelUnit(configService.GetJSONNode ("event_level_2"));
			levelList.UpdateLevelUnit(configService.GetJSONNode ("event_level_3"));
			levelList.UpdateLevelUnit (configService.GetJSONNode ("event_level_4"));

			// Unlike the other models, the UI flow reads its JSON from the Configuration/ui
			// resource through LoadBundleConfig. It receives null when that resource is absent.
			uiFlow.Update (LoadBundleConfig ("ui"));
			cornerAnimationList.Update(configService.GetJSONNode("corner_anim"));

			levelUnlocks.Update (configService.GetJSONNode ("level_lock"));
			
			unlockConfig.Update(configService.GetJSONNode ("unlock_config"));
			loginActivityConfig.Update(configService.GetJSONNode ("login_activity_config"));
			characterList.Update(configService.GetJSONNode("characterinfo"));
			avatarItemDic.Update(configService.GetJSONNode("avatar_item"));
			buffDic.Update(configService.GetJSONNode("buff_config"));

			animationList.Update(configService.GetJSONNode("animation"));
			themeLevelList.Update(configService.GetJSONNode("themeconfig"));
			customLeveDic.Update(configService.GetJSONNode("levels_custom"));
			adConfigDic.Update(configService.GetJSONNode("ad"));
			localMailDic.Update(configService.GetJSONNode("local_mail"));
			eventShopItemList.Update(configService.GetJSONNode("event_shop"));


			
			tutorials.Update (configService.GetJSONNode("tutorials"));
			boostsConfig.Update (configService.GetJSONNode ("boosts"));

			// Reached only when every step above succeeded. If one throws, updatePending keeps its
			// value and none of the steps after it run.
			configService.updatePending = false;

			// Receives levelList, so it runs only after every level node has been loaded into it.
			user.EnsureStars (levelList);
			
			itemConfig.Update(configService.GetJSONNode("item_config"));
			shopConfig.Update(configService.GetJSONNode("shop_config"));
			AvatarConfig.Instance.Update(configService.GetJSONNode("avatar_config"));
			taskItemConfig.Update(configService.GetJSONNode("album_task"));
			taskConfig.Update(configService.GetJSONNode("album_pic"));
			achievementConfig.Update(configService.GetJSONNode("achievement_config"));
			skillDic.Update(configService.GetJSONNode("skillconfig"));
			helpConfig.Update(configService.GetJSONNode("help_config"));
			continousLoginBonusConfig.Update(configService.GetJSONNode("continous_login_bonus_config"));

			// These configs are singletons fetched through GetInstance rather than injected
			// models.
			LoadingLevelTipsConfig.GetInstance().Update(configService.GetJSONNode("loading_tips"));
			GameTutorialConfig.GetInstance().Update(configService.GetJSONNode("gameui_tutorial_config"));
			UITutorialConfig.GetInstance().Update(configService.GetJSONNode("tutorial_ui_config"));
			PictureBookConfig.GetInstance().Update(configService.GetJSONNode("picture_books"));
			RewardConfig.GetInstance().Update(configService.GetJSONNode("reward_config"));
			TreasureConfig.GetInstance().Update(configService.GetJSONNode("treasure"));
			EventRewardConfig.GetInstance().Update(configService.GetJSONNode("event_reward_config"));
			LoginBonusConfig.GetInstance().Update(configService.GetJSONNode("login_bonus_config"));
			SerialLevelConfig.GetInstance().Update(configService.GetJSONNode("serial_level"));
		}
		
		/// <summary>
		/// Returns the parsed JSON for CONFIG_PATH plus path when that resource exists locally or
		/// in Resources, and null otherwise. The text deserialized is the ToString of the loaded
		/// object.
		/// </summary>
		private JSONNode LoadBundleConfig (string path)
		{
			//used calmefen load resources
			string resourcePath = CONFIG_PATH + path;
			if (calmefen.ResourcesEx.ExistsResourcesOrLocal (resourcePath)) {
				string json = calmefen.ResourcesEx.LoadResourcesOrLocal <UnityEngine.Object>(resourcePath).ToString ();
				return JSON.Deserialize (json);
			}

			return null;
		}
	}
}
