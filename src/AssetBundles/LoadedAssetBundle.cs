using UnityEngine;

namespace AssetBundles
{
    	#region CLASSES
	// LoadedAssetBundle contains the references count of the loaded assetBundle.
	public class LoadedAssetBundle
	{
		public AssetBundle m_AssetBundle;
		public int m_ReferencedCount;

		public LoadedAssetBundle(AssetBundle assetBundle)
		{
			m_AssetBundle = assetBundle;
			// Starts at one, counting the load that created this entry.
			m_ReferencedCount = 1;
		}
	}
	#endregion
}
