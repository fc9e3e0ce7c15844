/*
 * Base types for bundle load operations used as coroutines: MoveNext returns true until IsDone
 * does, Current is always null, and GetAsset returns the loaded object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
	#region AssetBundleLoadOperation

	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public abstract bool Update ();

		public abstract bool IsDone ();

		#region IEnumberator 

		public object Current {
			get {
				return null;
			}
		}

		public bool MoveNext ()
		{
			return !IsDone ();
		}

		public void Reset ()
		{
		}

		#endregion
	}

	public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		public abstract T GetAsset<T> () where T : UnityEngine.Object;
	}
    #endregion
}
