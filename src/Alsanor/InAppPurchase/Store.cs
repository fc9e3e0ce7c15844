/*
 * Returns one shared IStore, created on the first call: the real store on iOS or Android devices,
 * and the stub store in the editor, on other platforms or when forced.
 */
using UnityEngine;

namespace Alsanor.InAppPurchase
{
	public static class Store 
	{
		private static IStore store;
		public static IStore GetStore(bool forceStubStore=false)
		{

			if (store == null) {
				// The flag only matters on the first call; later calls return the store already
				// created.
				if (forceStubStore) {
					store = new LegacyStubStore ();
				} else {

					 var builder = new Alsanor.Services.InAppPurchase.Configuration.ConfigurationBuilder();
					if ((Application.platform == RuntimePlatform.IPhonePlayer) && !UnityEngine.Application.isEditor) {
						store = new LegacyStore ();
					} else if ((Application.platform == RuntimePlatform.Android) && !UnityEngine.Application.isEditor) {
						store = new LegacyStore ();
					} else {
						store = new LegacyStubStore ();
					}
				}
			}
			return store;
		}
	}
}
