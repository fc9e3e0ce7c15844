/*
 * Runs app start-up once injection is in place. It turns off multi-touch, initialises store
 * products, records the start time, and takes the editor path when the level editor is active. It
 * then shows the update screen if the configs demand it, raises stored level stars, and hooks the
 * time ticker to the tick service's frame event. Finally it fills in a default name and welcome
 * mails for new users.
 */
using System;
using strange.extensions.command.impl;
using UnityEngine;
using calmefen.Base;
using Alsanor.Strange.Mediators;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class InitApp : Command
	{
		public InitApp ()
		{
		}

		[Inject]
		public ITimeTicker timeTicker { get; set; }

		[Inject]
		public MediateViewSignal mediateView { get; set; }

		[Inject]
		public InitManagedViewsSignal initManagedViews { get; set; }

		[Inject]
		public ManagedViewEventSignal managedViewEvent{ get; set; }

		[Inject]
		public IConfigService configs { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public SaveUserSignal saveUser{ get; set; }

		/// <summary>
		/// Same injected type as timeTicker. Under the singleton binding both resolve to one
		/// object, so the start time set through timeTicker is on the ticker updated through this
		/// property.
		/// </summary>
		[Inject]
		public ITimeTicker timerTicker { get; set; }

		[Inject]
		public ITickService tickService { get; set; }

		[Inject]
		public ILevelList levelList { get; set; }
		
		public override void Execute ()
		{
			Input.multiTouchEnabled = false;
			
			Prineza.IAPService.Instance.InitProducts ();
			timeTicker.startTime = Alsanor.ThreadSafe.Time.EpochTime ();

			if (EditorLoader.isActive) {
				OnEdit ();
			}

			if (configs.enforceUpdate) {
				managedViewEvent.Dispatch ("!ShowUpdate");
			}
			// check user level star
			UpdateLevelStar();

			tickService.onFrameUpdate += timerTicker.Update;

			string customUserId = string.Empty;
			if(!string.IsNullOrEmpty(customUserId))
			{
				AppsFlyer.setCustomerUserID(customUserId);
			}

			//if user name is empty, then set a default name
			if(string.IsNullOrEmpty(user.userName))
			{
				user.userName = calmefen.Base.Localization.GetTextFormat("kikirara_name");
			}

			//add local mail for new user
			if(user.levelScores.Count==0)
			{
				for(int i=0;i<settings.newUserLocalMails.Count;i++)
				{
					string mailKey=settings.newUserLocalMails[i];
					//if user not get mail yet, add it
					if(!string.IsNullOrEmpty(mailKey) && !IsContainLocalMail(mailKey) && !user.newUserGotLocalMails.Contains(mailKey))
					{
						user.AddLocalMail(mailKey,-1,string.Empty,string.Empty);
					}
				}
			}
		}

		private void UpdateLevelStar()
		{			
			//only for v1.0.5->1.0.6
			BuildEnvironmentConfig config = BuildEnvironmentConfig.current;
			if (config != null) {
				if(config.appVersion.Contains("1.0.5"))
				{				
					List<LevelData> allData=user.GetAllMainLevelData();
					// Starts at index 1, so entry 0 is skipped. Stars only ever rise: a score
					// worth 3 stars with 2 stored becomes 3, while one worth 1 leaves 2.
					for(int i=1;i<allData.Count;i++)
					{
						LevelData levelData=allData[i];
						ILevel level=levelList.GetLevelData(i);
						//some level data not init in config
						if(level!=null){
							int starCount=level.GetStarsForScore(levelData.score);
							if(starCount>levelData.star)
							{
								levelData.star=starCount;
							}
						}
					}
				}
			}
		}

		bool IsContainLocalMail(string key)
		{
			if(user.localMail!=null)
			{
				foreach(string mailKey in user.localMail)
				{
					// This is a substring match, so key "mail" counts as present if any stored
					// entry contains it.
					if(mailKey.Contains(key))
						return true;
				}
			}
			return false;
		}

		void OnEdit ()
		{
			// The editor model and the UI root views are bound before the managed views are
			// initialised and the editor is started.
			injectionBinder.Bind<ILevelEditor> ().To<LevelEditor> ().ToSingleton ().CrossContext ();
			injectionBinder.Bind<IUIRootView[]> ().ToValue (ViewUtilitites.GetUIRootViews ());
			initManagedViews.Dispatch ();
			// The levels just read are checked (and repaired) before the editor lists them.
			injectionBinder.GetInstance<CheckLevelsForSanitySignal> ().Dispatch ();
			managedViewEvent.Dispatch ("!StartEditor");
		}
	}
}
