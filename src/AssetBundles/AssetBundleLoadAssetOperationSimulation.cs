/*
 * Load operation that is already complete: it wraps a given object, reports done at once, and
 * GetAsset casts it with as, returning null on a type mismatch.
 */
using System;
using UnityEngine;

namespace AssetBundles
{
	public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
	{
		UnityEngine.Object m_SimulatedObject;

		public AssetBundleLoadAssetOperationSimulation (UnityEngine.Object simulatedObject)
		{
			m_SimulatedObject = simulatedObject;
		}

		public override T GetAsset<T> ()
		{
			return m_SimulatedObject as T;
		}

		// Returns true if more Update calls are required.
		public override bool Update ()
		{
			return false;
		}

		public override bool IsDone ()
		{
			return true;
		}
	}
}
