/*
 * Runs the asynchronous part of start-up: an optional hot-update check, the bundle-config load,
 * the model refresh, and then the home screen. Execute retains the command and copies the finish
 * signal into a field, so the later callbacks can still use it. Players with fewer than three main
 * level entries go straight to OnInitialSyncDataCompleted. Others first run an update check and
 * continue only from CallBackDownloadCompleted once the download reports completion.
 * OnInitialSyncDataCompleted waits for the config service, then dispatches the refresh, events and
 * finish signal in a fixed order before scheduling ShowHome.
 */
using System;
using strange.extensions.command.impl;
using calmefen.Base;
using System.Collections.Generic;
using calmefen;
using Assets.Sources.Hex4.App.Commands.Init;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class InitialSyncData : Command
	{
		[Inject] public AppContext.FinishInitContextSignal finishInitContext { get; set; }
		[Inject] public ISettings settings { get; set; }
		[Inject] public ManagedViewEventSignal managedViewEvent { get; set; }
		[Inject] public RefreshUserSignal refreshUser { get; set; }
		[Inject] public IConfigService configService { get; set; }
		[Inject] public RefreshFromConfigSignal refreshConfig { get; set; }
		[Inject] public IAudioService audioService { get; set; }

		[Inject]
		public IUser user { get; set; }

		private AppContext.FinishInitContextSignal finishInitContext_;
		private bool syncConfigSuccess;

		private int initStep;
		public override void Execute ()
		{
			syncConfigSuccess=false;
			initStep=0;
			finishInitContext_=finishInitContext;
			// Retain keeps the command alive after Execute returns, while the callbacks below are
			// still pending.
			Retain();
			calmefen.Localization.AutoSetCurrentLanuageWithLocalSave();	
			ModelInstance.Instance.pitayaService.RequestNoticeList();

			List<LevelData> alldata = user.GetAllMainLevelData();
			if(alldata.Count<3)
			{
				GlobalGameFunction.InitZendeskService();
				OnInitialSyncDataCompleted();
				return;		
			}
			// The event handler is added before CheckUpdate is called. The remote folder swaps
			// dots in the app version for underscores, so version 1.2.3 gives HotUpdate/1_2_3.
			calmefen.InvokeS.Run(()=>{
				//check current need update by file version
				HotUpdateImportWWW www = HotUpdateImportInstance.GetWWW();
				EventManagerExtensionsClass.AddEvent<GameDataEventArgs.InitialSyncDataArg>(this,CallBackDownloadCompleted,true);
				string updateVersion="HotUpdate/" +  BuildEnvironmentConfig.current.appVersion.Replace ('.', '_');
				www.CheckUpdate(ServiceConsts.GetResourceURL().ContactPath(updateVersion),string.Empty);
				
				//初始化各种系统
				GlobalGameFunction.InitZendeskService();
			},1);

		}

		private void CallBackDownloadCompleted(object sender,calmefen.Base.BaseEventArg arg)
		{
			HotUpdateImportWWW www = HotUpdateImportInstance.GetWWW();
			// Initialization continues only once the download reports completion. An error alone
			// is only logged, and initialization does not proceed from that call.
			if (www.IsCompleted())
			{
				PlayerPrefs.SetInt("IsResourceRead",1);
				OnInitialSyncDataCompleted();
			}
			
			if (www.HasError())
			{
				calmefen.Log.Error("check update version error: msg=" + www.GetLastError());
			}
		}
		
		private void OnInitialSyncDataCompleted()
		{
			Debug.Log("initialSyncData: downloag data completed ! will load bundle config");
			configService.LoadBundleConfig();
			// WaitFor polls isCompleted and runs the second block once it returns true, so
			// everything inside runs after the bundle config has loaded.
			calmefen.WaitFor.Run(()=>{
				return configService.isCompleted();
			},()=>{
				Debug.Log("initialSysncData: load config completed !");				
				
				refreshConfig.Dispatch ();
				EventManagerExtensionsClass.InvokeEvent(this,new GameDataEventArgs.RefreshLevelProgressArg());
				if(NeedForceUpdate() == true)
				{
					UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg{
						viewType= UIViewArgs.OpenPopupMessageViewArg.ViewType.Confirm,
						content= "need_update_package",
						onClickConfirmOKCallBack = ()=>{Application.OpenURL(ModelInstance.Instance.settings.updateURL);},
						onCloseViewCallBack	= ()=>Application.Quit()
					});
				}

				List<LevelData> alldata = user.GetAllMainLevelData();
				// Same fewer-than-three check as in Execute, here raising the immediate-sync event
				// for those players.
				if(alldata.Count<3)
				{
					EventManagerExtensionsClass.InvokeEvent(this,new GameDataEventArgs.InitialSyncDataImediateArg());
				}
				
				EventManagerExtensionsClass.InvokeEvent(this,new GameDataEventArgs.RefreshMailsDataArg());
				EventManagerExtensionsClass.InvokeEvent(this,new GameDataEventArgs.InitialSyncDataEndArg());

				
				// Dispatched before ShowHome, which is queued on the main thread with a 0.2 delay.
				// An exception from the queueing or the audio-preference call is caught and
				// logged, together with whether the user model and the audio service were null.
				finishInitContext_.Dispatch();
				try{
					Loom.QueueOnMainThread(() => {
						ShowHome();
					}, 0.2f); // 200ms
					IUser usermodel = ModelInstance.Instance.user; 
					audioService.SetUserPreferences (usermodel.hasMusic, usermodel.hasSound);
				}catch(System.Exception e){
					bool User_Model_Null = ModelInstance.Instance.user == null ? true : false;
					bool Audio_Service_Null = audioService == null ? true : false;
					Debug.LogError ("InitialSyncData user data or audio service null " + User_Model_Null + " " + Audio_Service_Null + " " + e.ToString ());
				}

			});
		}
		
		private void ShowHome()
		{
			//if edit mode, always not open home to avoid initial view flow bug
			if (!EditorLoader.isActive) {
				refreshUser.Dispatch (new ReturnValue<bool>());
					
				GameObject loadingHandle = GameObject.FindGameObjectWithTag("LoadingHandler");
				if(null != loadingHandle)
				{
					LoadingHandler handler = loadingHandle.GetComponent<LoadingHandler>();
					if(null != handler)
					{
						handler.PlayLoopAnimation();
					}
				}
				
				UIEventArgs.ShowHomeArg showHomeArg = new UIEventArgs.ShowHomeArg();
				EventManagerExtensionsClass.InvokeEvent(this,showHomeArg);
			} else {
				UIManager.CloseUI<LoadingView_UGUI>();
			}
		}
		
		/// <summary>
		/// True when the running app version is lower than settings.minVersion. In that case the
		/// caller opens a confirm popup whose OK opens the update URL and whose close quits.
		/// </summary>
		private bool NeedForceUpdate ()
		{
			ISettings settings = ModelInstance.Instance.settings;
			return GlobalGameFunction.IsApplicationVersionLessThan (settings.minVersion);
		}

	}
}
