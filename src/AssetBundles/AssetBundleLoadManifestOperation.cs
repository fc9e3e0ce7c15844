/*
 * Manifest load step: once the underlying request finishes, it stores the loaded
 * AssetBundleManifest in AssetBundleManager and stops asking for updates.
 */
using System;
using UnityEngine;

namespace AssetBundles
{
    //  Load AssetBundleManifest.
    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
    {
        public AssetBundleLoadManifestOperation (string bundleName, string assetName, System.Type type)
            : base (bundleName, assetName, type)
        {
        }

        public override bool Update ()
        {
            base.Update ();

            // Returns true, keeping the operation pending, until m_Request exists and is done.
            if (m_Request != null && m_Request.isDone) {
                AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest> ();

                return false;
            }

            return true;
        }
    }

}
