/*
 * Holds the product ids, platform keys and flags that LegacyStore.Setup reads to configure and
 * start purchasing.
 */
namespace Alsanor.InAppPurchase
{
	public class StoreInitData
	{
		public StoreInitData ()
		{
		}

		public string[] productIds{
			get;
			set;
		}

		public string publicKey{
			get;
			set;
		}

		public string appUserName{
			get;
			set;
		}
		
		public bool forceStubStore{ get; set; }
		public bool disableInitialization { get; set; }

	}
}
