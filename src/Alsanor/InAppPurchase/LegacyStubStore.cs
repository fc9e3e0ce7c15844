/*
 * Makes Setup always take the stub-product path by setting forceStubStore on the caller's data
 * before the base Setup runs.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Alsanor.Services.InAppPurchase.Configuration;


namespace Alsanor.InAppPurchase
{
	public class LegacyStubStore : LegacyStore
	{
		public LegacyStubStore()
		{
		}

		public override void Setup (StoreInitData data)
		{
			Debug.Log ("LegacyStubStore - initialized");
			data.forceStubStore = true;
			base.Setup (data);
		}



	}
}
