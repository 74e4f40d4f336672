/*
 * Wraps the server download of one asset bundle as a coroutine-driven operation whose State goes
 * from NotStarted to InProgress and ends at Finished or Failed. Coroutine waits for any manifest
 * download, initializes the AssetBundleManager if needed, then requests the bundle and polls it
 * every frame. Progress and Size are read live from the manager by bundle name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Helpers;
using Assets.Scripts.Engine;
using AssetBundles;

namespace Assets.Scripts.AssetManagement
{
    public class LoadFromServerAssetBundleAsyncOperation : IAssetManagerAsyncOperation, IAsyncOperationWithProgress
    {
        private string m_DownloadingError;
        private string m_AssetBundleName;

        public string Name { get; private set; }
        public string Error { get; private set; }
        public AsyncOperationState State { get; private set; }
        public bool IsNull { get { return false; } }

        public float Progress { get { return AssetBundles.AssetBundleManager.GetProgressForAssetBundle(m_AssetBundleName); } }
        public float Size { get { return AssetBundles.AssetBundleManager.GetSizeForAssetBundle(m_AssetBundleName); } }

        public LoadFromServerAssetBundleAsyncOperation(string assetBundleName)
        {
            Name = assetBundleName;
            m_AssetBundleName = assetBundleName;
            State = AsyncOperationState.NotStarted;

            // Asks for the bundle's size up front so Size can be shown before the download starts.
            AssetBundleManager.RetreiveSizeForAssetBundle(assetBundleName);
		}

        public IEnumerator Coroutine(AssetManager assetManager)
        {
            State = AsyncOperationState.InProgress;

            // wait for the manifest bundles to be downloaded
            bool manifestWasLoading = false;
            // The flag records whether a manifest load was seen, so only a manifest error from
            // such a load fails the operation here.
            while (AssetBundleManager.IsLoadingStartedForAssetBundle(AssetBundleManager.GetManifestAssetBundleName()))
            {
                manifestWasLoading = true;
                yield return null;
            }

            // A manifest failure seen while waiting fails this operation without setting Error, so
            // callers see a Failed state with a null message.
            if (manifestWasLoading && AssetBundleManager.AnyErrorsForBundle(AssetBundleManager.GetManifestAssetBundleName()))
            {
                State = AsyncOperationState.Failed;

                yield break;
            }

            if (!AssetBundleManager.Initialized())
            {
                // Stale manifest errors are cleared before initialization is attempted again.
                AssetBundleManager.CleanErrorsForBundle(AssetBundleManager.GetManifestAssetBundleName());
                // initalize asset bundles
                var request = AssetBundleManager.Initialize();
                if (request != null)
                {
                    yield return UnitySingleton<HelperCoroutine>.Instance.StartCoroutine(request);
                }
            }

            // If initialization still has not succeeded, the operation fails with Error left null.
            if (!AssetBundleManager.Initialized())
            {
                State = AsyncOperationState.Failed;

                yield break;
            }

            // load the real asset bundle
            AssetBundleManager.CleanErrorsForBundle(m_AssetBundleName);
            // Requested after clearing this bundle's earlier errors, so a retry is not failed by
            // an old message.
            AssetBundleManager.RequestAssetBundle(m_AssetBundleName);

            for (;;)
            {
				// Each frame: an error ends in Failed with that message in Error, a loaded bundle
				// ends in Finished, and otherwise the loop yields and checks again.
				LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);

                if (string.IsNullOrEmpty(m_DownloadingError))
                {
                    if (bundle != null)
                    {
                        State = AsyncOperationState.Finished;

                        yield break;
                    }
                    else
                    {
                        yield return null;
                    }
                }
                else
                {
                    State = AsyncOperationState.Failed;
                    Error = m_DownloadingError;

                    yield break;
                }
            }
        }
    }
}
