/*
 * Counts outstanding server calls and drives the network overlay from that count. A
 * ServerCommunication call with false increments commCount and shows the wait view. A call with
 * true decrements it, and at zero the overlay is hidden no sooner than MIN_SHOW_TIME after it
 * appeared. Save requests made while calls are pending are deferred through needSave and run when
 * communication ends. Errors queue their retry actions for OnRetry to replay.
 */
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Strange.Mediators;
using Pitaya.Services;

namespace Alsanor.Hex4
{
	public class NetScoutMediator : Mediator<INetScoutView>
	{
		[Inject]
		public ILocalizationService localizationService { get; set; }


		[Inject]
		public IUser user{ get; set; }

		[Inject]
		public ServerCommunicationErrorSignal serverCommunicationErrorSignal { get; set; }

		[Inject]
		public ServerCommunicationSignal serverCommunicationSignal { get; set; }

		[Inject]
		public ForceWorldMapDragSignal worldMapDragSignal{ get; set; }

		[Inject]
		public IUserDataService userDataService{ get; set; }

		[Inject]
		public SaveUserSignal saveUser{ get; set; }

		[Inject]
		public FBLoginOKSignal fbLoginOKSignal{ get ; set ; }
		
		[Inject]
		public IPitayaService pitaya { get; set; }

		/// <summary>
		/// Retry callbacks collected from errors. OnRetry swaps in a new list before running them,
		/// so retries that fail again are queued for the next round.
		/// </summary>
		private System.Action saveRetry;
		private List<System.Action> retryList = new List<System.Action>();
		/// <summary>
		/// Number of calls in progress. Every decrement is clamped at zero.
		/// </summary>
		private int commCount = 0;

		private bool saveOver = true;
		private bool localOnly = true;

		const float MIN_SHOW_TIME = 1.2f;			//最短网络加载时间
		/// <summary>
		/// Time.time when the overlay first appeared; 0 means it is not showing, which the &lt; 0.1
		/// check relies on.
		/// </summary>
		float lastShowTime = 0;
		bool needSave = false;
		bool needRestart = false;

		public override void OnRegister ()
		{
		}

		public override void OnRemove ()
		{
		}

		/// <summary>
		/// localOnly stays true only if every request since the last write was local. While calls
		/// are pending the save is deferred. While a write is queued, further requests merge into
		/// it. Otherwise the disk write is queued through Loom with a 0.2 s delay.
		/// </summary>
		private void OnSave(bool isLocal = false)
		{
			localOnly &= isLocal;
			if (commCount > 0) {
				needSave = true;
				return;
			}
			if (!saveOver)
				return;
			saveOver = false;
			Loom.QueueOnMainThread(() => {
				SyncSaveData();
			}, 0.2f);
		}

		/// <summary>
		/// Writes the user's local export to disk and resets all save flags so the next OnSave
		/// starts fresh.
		/// </summary>
		private void SyncSaveData() {
			userDataService.WriteToDisk(user.ExportLocal());
			localOnly = true;
			saveOver = true;
			needSave = false;
		}

		private void SaveCallback(bool success)
		{
			if (needRestart)
				OnRestart();
		}

		private void OnRetry()
		{
			List<System.Action> temp = retryList;
			retryList = new List<System.Action>();

			foreach(System.Action retry in temp) {
				if(retry != null) {
					// Each replayed action decrements commCount by one before it runs.
					commCount = commCount < 1 ? 0 : commCount - 1;
					retry();
				}
			}

			if (saveRetry != null) {
				saveRetry();
				saveRetry = null;
			}
		}
		
		private void OnFBLoginOKSignal()
		{
		}

		private void OnRestart()
		{
			needRestart = false;
			Loom.QueueOnMainThread(() => {
				Application.Quit();
			});
		}

		/// <summary>
		/// Kick-out and maintenance statuses show their own views and drop the retry action. Any
		/// other status queues it and shows the net error view.
		/// </summary>
		private void ServerCommunicationError(System.Action retryAction, string status)
		{
			if (status == "1001") { // 被顶掉
				view.ShowKickOut();
				return;
			} else if (status == "10001") { // 维护
				view.ShowMaintain();
				return;
			}
		
			if(retryAction != null) {
				retryList.Add (retryAction);
			}

			view.ShowNetError(GetErrorMessage(status));
		}

		private string GetErrorMessage(string status) {
            return String.Empty;
		}

		private void ServerCommunication(bool success)
		{
			if (success) {
				commCount = commCount < 1 ? 0 : commCount - 1;
			} else {
				commCount++;
				// lastShowTime is set only when the first pending call starts and no show time is
				// already recorded.
				if (commCount == 1 && lastShowTime < 0.1f)
					lastShowTime = Time.time;
				
				pitaya.isOnCommunication = true;
			}

			if(commCount > 0) {
				worldMapDragSignal.Dispatch(false, "NetScout");
				view.ShowWait();
			} else {
				// Keeps the overlay up for at least MIN_SHOW_TIME. If it was shown at 10.0 and the
				// count drops at 10.5, ServerCommunicationOver is queued 1.2 - 10.5 + 10.0 = 0.7 s
				// later.
				if (Time.time - lastShowTime > MIN_SHOW_TIME) {
					ServerCommunicationOver();
				} else {
					Loom.QueueOnMainThread(ServerCommunicationOver, MIN_SHOW_TIME - Time.time + lastShowTime);
				}
			}
		}
		
		/// <summary>
		/// Checks commCount again because a new call may have started while this was queued. It
		/// then re-enables world map drag, hides the overlay and runs any deferred save.
		/// </summary>
		private void ServerCommunicationOver()
		{
			if (commCount > 0)
				return;
			
			pitaya.isOnCommunication = false;
			lastShowTime = 0;
			worldMapDragSignal.Dispatch(true, "NetScout");
			view.HideAll();
			
			if (needSave)
				OnSave();
		}

		private void SyncUserStars(System.Action callback)
		{
			int countStars = user.levelStars.Count;
			int curLevelStars = user.levelStars[user.levelStars.Count - 1];
			int allScore = user.levelScores[user.levelScores.Count - 1];

			List<int> list = user.levelStars;
			int allStars = 0;
			foreach (int each in list)
				allStars += each;

			list = user.eventLevelStars;
			foreach (int each in list)
				allStars += each;
			
			// A user without a name gets the localized default name.
			if (string.IsNullOrEmpty(user.userName))
				user.userName = localizationService.GetText("common_new_defaultname");
		}
	}
}
