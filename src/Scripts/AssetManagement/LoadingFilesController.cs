/*
 * Shows a persistent loading screen while the ResourceManager has bundle requests outstanding,
 * with overall progress, status text and a retry after failures. Show starts it and may defer the
 * visual while in hidden mode; Unhide carries out a deferred show. Update polls the manager each
 * frame and, once nothing is requested, destroys the object and reactivates the object passed to
 * Show.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Localization;
using Assets.Scripts.Tools;
using UnityEngine;
using UnityEngine.UI;
using Assets.Plugins;

namespace Assets.Scripts.AssetManagement
{
    public class LoadingFilesController : MonoBehaviour
    {
        public static LoadingFilesController Instance;
        public GameObject Visual;
        public Image ProgressSprite;
        public Text ProgressText;
        public Text StatusText;
        
        private float m_Overall;
        private bool m_WantShow;
        private bool m_HiddenMode;
        private GameObject m_NextObject;

        private void Awake()
        {
            // Kept across scene loads so the screen outlives the scenes it waits for.
            DontDestroyOnLoad(gameObject);
        }
        
        public void Show(GameObject nextObject, bool hiddenMode)
        {
            Instance = this;
            m_WantShow = false;

            m_HiddenMode = hiddenMode;
            m_Overall = 0f;
            gameObject.SetActive(true);
            m_NextObject = nextObject;
            
            StatusText.text = SimpleSingleton<Strings>.Instance.GetString("downloading_res");
            // Running Update at once applies the current request state in the same frame, and may
            // already tear the screen down when nothing is requested.
            Update();
            // In DEVMODE the visual appears right away instead of waiting for progress.
            if(UnitySingleton<PrefsManager>.Instance.DEVMODE && Instance == this)
                Show();
        }

        public void Unhide()
        {
            m_HiddenMode = false;
            // A show asked for while hidden is carried out now.
            if (m_WantShow)
                Show();
        }

        private void Show()
        {
            // Recorded even in hidden mode, so Unhide can show the screen later.
            m_WantShow = true;
            if (m_HiddenMode)
                return;

			// The next object is hidden while the loading visual is up.
			if(m_NextObject != null)
				m_NextObject.SetActive(false);
            Visual.SetActive(true);
        }

        private void Update()
        {
            if (SimpleSingleton<ResourceManager>.Instance.IsAnyBundleRequested()) {
                if (SimpleSingleton<ResourceManager>.Instance.IsAnyFailedOperations()) {
                    Show();
                    if(UnitySingleton<PrefsManager>.Instance.DEVMODE) {
                        var failedOperation = SimpleSingleton<ResourceManager>.Instance.GetBundleRequestOperation();
                        if (failedOperation != null) {
                            StatusText.text = "Error: " + failedOperation.Error;
                        } else {
                            StatusText.text = "Error in loading game data! Press <space> or touch the screen to try again.";
                        }
                    }
                    else
                    {
                        StatusText.text = SimpleSingleton<Strings>.Instance.GetString("downloading_reserr");
                    }
                    
                    if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)) {
                        // Space or a click resends failed requests, except in hidden mode.
                        if(!m_HiddenMode)
                            SimpleSingleton<ResourceManager>.Instance.ResendFailedRequests();
                    }
                }
                else
                {
                    var nowOperation = SimpleSingleton<ResourceManager>.Instance.GetBundleRequestOperation();
                    if(nowOperation != null) {
                        var nowSize = nowOperation.Size;
                        var nowProgress = nowOperation.Progress;
                        // The visual appears only while a download is partway, with progress
                        // strictly between 0 and 1.
                        if(nowProgress > 0 && nowProgress < 1) {
                            Show();
                        }
                        // Pending amount is the total size of requested bundles minus the part of
                        // the current bundle already done.
                        var peningMb = SimpleSingleton<ResourceManager>.Instance.RequestedBundlesSize() - nowSize * nowProgress;
                        if(UnitySingleton<PrefsManager>.Instance.DEVMODE) {
                            string peningStr = String.Format("{0:F2}Mb", peningMb);
                            StatusText.text = "Downloading <" + nowOperation.Name + ">. Pending: " + peningStr;
                        }
                        else
                        {
                            StatusText.text = SimpleSingleton<Strings>.Instance.GetString("downloading_res");
                        }

                        // Progress is 1 minus pending over total bundle size, and Max keeps it
                        // from going back. Example: total 100, requested 40, current bundle 20 at
                        // 0.5 gives pending 30 and 70%. A total of 0 counts as done.
                        m_Overall = Mathf.Max(m_Overall, SimpleSingleton<ResourceManager>.Instance.BundlesSize() != 0 ?
                            1.0f - peningMb / SimpleSingleton<ResourceManager>.Instance.BundlesSize() : 1.0f);
                        
                        ProgressSprite.fillAmount = m_Overall;
                        ProgressText.text = ((int) (m_Overall * 100.0f)) + "%";
                    } else {
						if(UnitySingleton<PrefsManager>.Instance.DEVMODE) {
							StatusText.text = "Pending meta";
							ProgressText.text = "100%";
						} else {
							ProgressText.text = "0%";
						}
                    }
                }
            } else {
                // Nothing is requested any more: clears the static Instance, destroys this screen
                // and re-enables the next object.
                Instance = null;
                gameObject.SetActive(false);
                Destroy(gameObject);
				if(m_NextObject != null)
					m_NextObject.SetActive(true);
            }
        }
    }
}
