/*
 * Abstract load operations that are also IEnumerators: a coroutine that yields one resumes a frame
 * at a time until the subclass's IsDone returns true.
 */
using System.Collections;
using UnityEngine;

namespace AssetBundles
{
	public abstract class AssetBundleLoadOperation : IEnumerator	
	{
		public object Current { get { return null; } }
		public bool MoveNext() { return !IsDone(); }
		public void Reset() {}

		/// <summary>
		/// Returns true if more Update calls are required.
		/// </summary>
		public abstract bool Update ();
		public abstract bool IsDone ();
	}

	public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		public abstract T GetAsset<T>() where T : UnityEngine.Object;
	}
}
