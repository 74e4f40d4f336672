/*
 * Tracks asset bundle downloads for resource packs with a small state machine. RequestBundle
 * queues a bundle only if its pack is packed into a bundle and not yet flagged as requested, then
 * starts a single manifest coroutine. Once the manifest has arrived, Update, called each frame,
 * moves queued requests to active, queues their dependencies and starts each load through
 * BundleRequest. Pack state flags carry the shared progress: BUNDLE_REQUESTED is set on queueing
 * and cleared after a failed load, and READY_FOR_USE is set when a load finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Log;
using Assets.Scripts.Tools;
using AssetBundles;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.Networking;
using AssetBundles.Error;
using Assets.Scripts.Localization;

namespace Assets.Scripts.AssetManagement
{
    public class BundleInfo
    {
        public BundleInfo(Collection col, ResourcePack pack)
        {
            Pack = pack;
            m_Collection = col;
        }

        public ResourcePack Pack { get; private set; }

        public string CollectionName
        {
            get { return m_Collection.Name; }
        }

        public string CollectionPackName
        {
            get { return m_Collection.PackName; }
        }

        private Collection m_Collection;
    }

    public class BundleRequester
    {
        /// <summary>
        /// NotStarted and BundlesReceived are idle. ResourceManager treats every other stage,
        /// ManifestRequestFailed included, as work still pending.
        /// </summary>
        public enum WorkStage
        {
            NotStarted,
            ManifestRequested,
            ManifestReceived,
            BundlesReceived,
            ManifestRequestFailed,
        }

        public WorkStage WorkState = WorkStage.NotStarted;
        /// <summary>
        /// The peak pending size seen by GetPendingSize. It is reset to 0 when the manifest arrives
        /// and when a new request comes after all bundles were received.
        /// </summary>
        public float MaxSize { get; private set; }

        /// <summary>
        /// Keys are kept as registered, but RequestBundle lowercases names before the lookup, so
        /// only lower-case registrations can be found.
        /// </summary>
        private Dictionary<string, BundleInfo> m_BundleMap = new Dictionary<string, BundleInfo>();
        private List<BundleRequest> m_ActiveRequests = new List<BundleRequest>();
        private List<BundleRequest> m_AwaitingRequests = new List<BundleRequest>();

        public BundleRequester()
        {
            // The manager does not resolve dependencies itself. Update reads them from the
            // manifest and queues each one through RequestBundle.
            AssetBundleManager.DoNotResolveDependencies = true;
        }

        public void RegisterBundle(string name, BundleInfo info)
        {
            // Dictionary.Add throws on a duplicate name.
            m_BundleMap.Add(name, info);
            // Going back to NotStarted makes the next RequestBundle start a fresh manifest
            // request.
            WorkState = WorkStage.NotStarted;
        }

        /// <summary>
        /// Unknown names are ignored, and so are packs that are not bundled or are already flagged
        /// as requested. A request made while the manifest is loading waits in the queue until
        /// RequestManifest reaches ManifestReceived.
        /// </summary>
        public void RequestBundle(string name)
        {
            name = name.ToLower();
            BundleInfo info;
            if (m_BundleMap.TryGetValue(name, out info))
            {
                ResourcePack pack = info.Pack;
                if ((pack.State & ResourceFlags.PACKED_TO_BUNDLE) != 0 && (pack.State & ResourceFlags.BUNDLE_REQUESTED) == 0)
                {
                    pack.State |= ResourceFlags.BUNDLE_REQUESTED;

                    m_AwaitingRequests.Add(new BundleRequest(name, info));
                    if (WorkState == WorkStage.NotStarted)
                    {
                        AssetManager.Instance.StartCoroutine(RequestManifest());
                    }

                    //It's for handling the case where a new bundle is requested
                    //while already received bundles are hold, waiting for receive the rest with the previous request
                    if (WorkState == WorkStage.BundlesReceived)
                    {
                        WorkState = WorkStage.ManifestReceived;
                        MaxSize = 0;
                    }
                }
            }
        }

        /// <summary>
        /// After a manifest failure, the stored errors for the manifest bundle are cleared first;
        /// otherwise RequestManifest would fail again at once. Failing that, each active request
        /// with no operation or a failed one is restarted.
        /// </summary>
        public void ResendFailedRequests()
        {
            if (WorkState == WorkStage.ManifestRequestFailed)
            {
                AssetBundleManager.CleanErrorsForBundle(AssetBundleManager.GetManifestAssetBundleName());
                AssetManager.Instance.StartCoroutine(RequestManifest());
            }
            else
            {
                foreach (var request in m_ActiveRequests)
                {
                    if (request.Operation == null || request.Operation.State == AsyncOperationState.Failed)
                    {
                        request.Reset();
                        request.Request();
                    }
                }
            }
        }

        /// <summary>
        /// Counts a request that has not started as 0. Example: pending sizes 30 and 20 give 50; if
        /// MaxSize was already 80 it stays 80.
        /// </summary>
        public float GetPendingSize()
        {
            float result = 0;
            foreach (var request in m_ActiveRequests)
            {
                result += request.Operation != null ? request.Operation.Size : 0;
            }
            MaxSize = Mathf.Max(result, MaxSize);
            return result;
        }

        public bool IsAnyFailedOperations()
        {
            if (WorkState == WorkStage.ManifestRequestFailed)
                return true;

            foreach (var request in m_ActiveRequests)
            {
                if (request.Operation == null || request.Operation.State == AsyncOperationState.Failed)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// IsDone also marks the pack of any finished request READY_FOR_USE as a side effect.
        /// </summary>
        public IAsyncOperationWithProgress GetBundleRequestOperation()
        {
            foreach (var request in m_ActiveRequests)
            {
                if (request.IsDone() == false && request.Operation != null)
                    return request.Operation;
            }

            return null;
        }

        public string AnyFailedOperationText()
        {
            if (WorkState == WorkStage.ManifestRequestFailed)
                return SimpleSingleton<Strings>.Instance.GetString("downloading_reserr");

            foreach (var request in m_ActiveRequests)
            {
                if (request.Operation == null)
                    return "Lost connection...";

                if (request.Operation.State == AsyncOperationState.Failed)
                    return request.Operation.Error;
            }

            return string.Empty;
        }

        /// <summary>
        /// Waits for any manifest load already in progress and fails if that load left errors. If
        /// needed it initialises the bundle manager, then checks again; only success lets Update
        /// start the queued loads.
        /// </summary>
        public IEnumerator RequestManifest()
        {
            WorkState = WorkStage.ManifestRequested;
            while (AssetBundleManager.IsLoadingStartedForAssetBundle(AssetBundleManager.GetManifestAssetBundleName()))
                yield return null;
            
            if (AssetBundleManager.AnyErrorsForBundle(AssetBundleManager.GetManifestAssetBundleName()))
            {
                WorkState = WorkStage.ManifestRequestFailed;
                yield break;
            }

            if (!AssetBundleManager.Initialized())
            {
                AssetBundleManager.CleanErrorsForBundle(AssetBundleManager.GetManifestAssetBundleName());

                AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
                if (request != null)
                    yield return HelperCoroutine.Instance.StartCoroutine(request);
            }

            // Initialize may return null or finish without success. Either way the stage becomes
            // ManifestRequestFailed, which ResendFailedRequests can retry.
            if (!AssetBundleManager.Initialized())
            {
                WorkState = WorkStage.ManifestRequestFailed;
                yield break;
            }

            WorkState = WorkStage.ManifestReceived;
            MaxSize = 0;
        }        

        public void Update()
        {
            switch (WorkState)
            {
                case WorkStage.NotStarted:
                    break;
                case WorkStage.ManifestReceived:
                    // Walking backwards keeps index i valid while RequestBundle appends dependency
                    // requests to this same list. Those appended requests start on a later Update
                    // call.
                    for (int i = m_AwaitingRequests.Count - 1; i >= 0; i--)
                    {
                        m_ActiveRequests.Add(m_AwaitingRequests[i]);
                        string[] dependencies = AssetBundleManager.AssetBundleManifestObject.GetAllDependencies(m_AwaitingRequests[i].BundleName);
                        foreach (string name in dependencies)
                        {
                            RequestBundle(name);
                        }
                        m_AwaitingRequests[i].Request();
                        m_AwaitingRequests.RemoveAt(i);
                    }
                    for (int i = m_ActiveRequests.Count - 1; i >= 0; i--)
                    {
                        if (m_ActiveRequests[i].IsDone())
                        {
                            ScLogger.D("[AssetBundleManager] Done: " + m_ActiveRequests[i].BundleName + " / " + m_ActiveRequests[i].Info.CollectionPackName, ScLogger.ModuleType.Unknown);
                            GlobalRoot.Instance.EventsManager.Notify(EventTypes.BundleLoaded);
                            m_ActiveRequests.RemoveAt(i);
                        }
                    }
                    // Reaching BundlesReceived ends the wait in ResourceManager.ValidateBundles.
                    if (m_ActiveRequests.Count == 0)
                        WorkState = WorkStage.BundlesReceived;
                    break;
            }
        }
    }

    public class BundleRequest
    {
        public BundleRequest(string bundleName, BundleInfo info)
        {
            BundleName = bundleName;
            Info = info;
        }

        public BundleInfo Info { get; private set; }
        public IAsyncOperationWithProgress Operation { get; private set; }
        public string BundleName { get; private set; }

        public void Request()
        {
            Operation = AssetManager.Instance.LoadAssetBundleAsync(BundleName);
        }

        /// <summary>
        /// Clearing the flag only for a failed load lets RequestBundle queue the pack again.
        /// </summary>
        public void Reset()
        {
            if (Operation != null && Operation.State == AsyncOperationState.Failed)
            {
                Info.Pack.State &= ~ResourceFlags.BUNDLE_REQUESTED;
            }
        }

        /// <summary>
        /// Readiness comes from polling this method: each call that sees a finished operation sets
        /// READY_FOR_USE on the pack.
        /// </summary>
        public bool IsDone()
        {
            if (Operation == null)
                return false;

            if (Operation.State == AsyncOperationState.Finished)
            {
                Info.Pack.State |= ResourceFlags.READY_FOR_USE;
                return true;
            }

            return false;
        }
    }
}
