/*
 * Runs asset operations strictly one at a time. LoadAssetBundleAsync queues an operation and
 * returns it for progress polling. CheckQueue runs on each enqueue and every Update, and starts
 * the next queued operation only when none is current. PerformCurrentAsyncOperation clears the
 * current slot once that operation's coroutine ends. Update also ticks ResourceManager, and
 * LateAwake points the bundle manager at the URL from PrefsManager.
 */
using System;
using Assets.Plugins;
using Assets.Scripts.Engine;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Runtime.CompilerServices;
using AssetBundles;

namespace Assets.Scripts.AssetManagement {
public class AssetManager : UnitySingleton<AssetManager>
{
	#region members

	private IAssetManagerAsyncOperation _currentOperation;
    private Queue<IAssetManagerAsyncOperation> _operationsQueue = new Queue<IAssetManagerAsyncOperation>();

    #endregion

    #region delegates
	
	private AssetBundles.AssetBundleManager.AssetBundleLoadedDelegate _assetBundleLoaded;

	public event AssetBundles.AssetBundleManager.AssetBundleLoadedDelegate AssetBundleLoaded
	{
		// Synchronized accessors lock on this instance, so concurrent subscribes and unsubscribes
		// do not lose handlers.
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { _assetBundleLoaded += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { _assetBundleLoaded -= value; }
	}
	
	#endregion

	#region public methods

	public bool AnyOperationsInProgress
	{
		get { return _currentOperation != null || _operationsQueue.Count > 0; }
	}

	#endregion
	
	#region internal logic

	private IEnumerator PerformCurrentAsyncOperation()
    {
        yield return StartCoroutine(_currentOperation.Coroutine(this));
        // Clearing frees the slot; the next queued operation starts on the next CheckQueue call,
        // which Update makes each frame.
        _currentOperation = null;
    }

    private void CheckQueue()
    {
        if (_currentOperation == null && _operationsQueue.Count > 0)
        {
            _currentOperation = _operationsQueue.Dequeue();
            StartCoroutine(PerformCurrentAsyncOperation());
        }
    }

    private void AddOperationToQueue( IAssetManagerAsyncOperation operation )
    {
        _operationsQueue.Enqueue(operation);
        CheckQueue();
	}

	private void Update()
	{
		CheckQueue();
		
		SimpleSingleton<ResourceManager>.Instance.Update();
	}

    protected override void LateAwake()
    {
        base.LateAwake();
		
		DontDestroyAfterLogout();
		
		AssetBundles.AssetBundleManager.SetSourceAssetBundleURL(UnitySingleton<PrefsManager>.Instance.AssetBundlesUrl);
    }

	#endregion

	#region base loadings

	public IAsyncOperationWithProgress LoadAssetBundleAsync(string assetBundleName)
	{
		var op = new LoadFromServerAssetBundleAsyncOperation(assetBundleName);
		AddOperationToQueue( op );
		return op;
	} 
	
	#endregion
}

/// <summary>
/// Always reports a finished operation with full progress, size 1, an empty name, no error and
/// IsNull true, so callers can poll it like a queued operation.
/// </summary>
public class FakeAsyncOperationWithProgress : IAsyncOperationWithProgress
{
	public bool IsNull { get { return true; } }
	public string Name { get { return string.Empty; } }
	public string Error { get { return null; } }
	public AsyncOperationState State { get { return AsyncOperationState.Finished; } }
	public float Progress { get { return 1.0f; } }
	public float Size { get { return 1.0f; } }
}
}
