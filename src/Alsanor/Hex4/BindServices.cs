/*
 * Finds the scene object tagged "Services" and binds the MonoBehaviour service components on it
 * into the injector by value. Init must run first, since GetService reads the _services object it
 * sets. Each later step fetches one component, checks it with a Log assertion, and binds it only
 * when the check passes. The Pitaya, tick, achievements, localization and audio services are bound
 * CrossContext; the life-cycle, config, user-data and notification services are bound only in this
 * context.
 */
using calmefen.Base;
using strange.extensions.command.impl;
using UnityEngine;
using Pitaya.Services;

namespace Alsanor.Hex4
{
	public class BindServices : Command
	{
		/// <summary>
		/// The single object tagged "Services". It stays null when the tag lookup does not find
		/// exactly one object.
		/// </summary>
		GameObject _services;

		public BindServices ()
		{
		}

		public override void Execute ()
		{
			Init ();
			BindPitayaService ();
			BindUpdateService ();
			BindLifeCycleService ();
			BindConfigService ();
			BindUserService ();
			BindLocalizationService ();
			BindNotificationService ();
			BindAudioService ();
			BindAchievementsService ();
		}

		private void Init ()
		{
			GameObject[] services = GameObject.FindGameObjectsWithTag ("Services");
			// Zero or several tagged objects both fail this check. That leaves _services null, so
			// every later GetService returns null.
			if (Log.AssertFatal (services.Length == 1, "Could not find game object Services")) {
				_services = services [0];
			}
		}

		private void BindAchievementsService ()
		{
			IAchievementsService incomingService = GetService<AchievementsService> ();
			if (Log.Assert (incomingService != null, "Could not bind AchievementsService")) {
				injectionBinder.Bind<IAchievementsService> ().ToValue (incomingService).CrossContext ();
			}
		}

		private void BindUpdateService ()
		{
			ITickService incomingService = GetService<TickService> ();
			if (Log.AssertFatal (incomingService != null, "Could not bind TickService")) {
				injectionBinder.Bind<ITickService> ().ToValue (incomingService).CrossContext ();
				Log.Info ("INIT : BOUND TICK SERVICE");
			}
		}

		private void BindLifeCycleService ()
		{
			ILifeCycleService incomingService = GetService<LifeCycleService> ();
			if (Log.AssertFatal (incomingService != null, "Could not bind LifeCycleService")) {
				injectionBinder.Bind<ILifeCycleService> ().ToValue (incomingService);
				Log.Info ("INIT : BOUND LIFE CYCLE SERVICE");
			}
		}

		private void BindConfigService ()
		{
			// Held as the concrete ConfigService rather than an interface, but bound under
			// IConfigService like the others.
			ConfigService incomingService = GetService<ConfigService> ();
			if (Log.AssertFatal (incomingService != null, "Could not bind ConfigService")) {
				injectionBinder.Bind<IConfigService> ().ToValue (incomingService);
				Log.Info ("INIT : BOUND CONFIG SERVICE");
			}
		}

		private void BindUserService ()
		{
			IUserDataService incomingService = GetService<UserDataService> ();
			if (Log.AssertFatal (incomingService != null, "Could not bind UserDataService")) {
				injectionBinder.Bind<IUserDataService> ().ToValue (incomingService);
				Log.Info ("INIT : BOUND USER DATA SERVICE");
			}
		}

		private void BindLocalizationService ()
		{
			ILocalizationService incomingService = GetService<LocalizationService> ();
			if (Log.AssertFatal (incomingService != null, "Could not bind LocalizationService")) {
				injectionBinder.Bind<ILocalizationService> ().ToValue (incomingService).CrossContext ();
				Log.Info ("INIT : BOUND LOCALIZATION SERVICE");
			}
		}

		private void BindNotificationService ()
		{
			INotificationService incomingService = GetService<NotificationService> ();
			if (Log.AssertFatal (incomingService != null, "Could not bind NotificationService")) {
				injectionBinder.Bind<INotificationService> ().ToValue (incomingService);
				// The component already exists in the scene, so the injector fills its [Inject]
				// members explicitly after binding. The other services are bound as values without
				// this step.
				injectionBinder.injector.Inject (incomingService);
				Log.Info ("INIT : BOUND NOTIFICATION SERVICE");
			}
		}

		private void BindAudioService ()
		{
			IAudioService incomingService = GetService<AudioService> ();
			if (Log.Assert (incomingService != null, "Could not bind AudioService")) {
				injectionBinder.Bind<IAudioService> ().ToValue (incomingService).CrossContext ();
				Log.Info ("INIT : BOUND AUDIO SERVICE");
			}
		}

		private void BindPitayaService ()
		{
			IPitayaService incomingService = GetService<PitayaService> ();
			if (Log.Assert (incomingService != null, "Could not bind PitayaService")) {
				injectionBinder.Bind<IPitayaService> ().ToValue (incomingService).CrossContext ();
			}
		}

		/// <summary>
		/// Returns the T component on the services object, or null when that object or the
		/// component is missing. Both cases are logged through Log.Assert, and callers check for
		/// null themselves.
		/// </summary>
		private T GetService<T> () where T:MonoBehaviour
		{
			if (Log.Assert (_services != null, "No services game object set")) {			
				T result = _services.GetComponent<T> ();
				Log.Assert (result != null, "Service component is null");
				return result;
			}
			return null;
		}
	}
}
