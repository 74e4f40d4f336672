using System;
using System.Collections;
using Assets.Scripts.Engine;
using Assets.Scripts.Log;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UserStateModification
{
    /// <summary>
    /// Plays the queued state changes one after another: each is shown on the child named after it
    /// for at least MinShowTime seconds and until the next button is pressed, then hidden. When the
    /// queue is empty, OnAllAnimationsFinished runs.
    /// </summary>
    public class UserStateModificationPopupController : MonoBehaviour
    {
        public float MinShowTime = 1.4f;
        public float HideTime = 1f;
        public Button NextButton;

        private bool _canSkip;

        public Action OnAllAnimationsFinished { get; set; }

        private void Start()
        {
            StartCoroutine(ShowItemsCoroutine());
        }

        public void Next()
        {
            _canSkip = true;
        }

        private IEnumerator ShowItemsCoroutine()
        {
            yield return null;

            UserStateModificationItemsStorage storage = UnitySingleton<UserStateModificationItemsStorage>.Instance;
            while (storage.HasItems())
            {
                UserStateModificationItem item = storage.GetNextItem();
                storage.ClearNextItem();

                Transform visual = transform.Find(item.VisualGameObjectName);
                if (visual == null)
                {
                    ScLogger.E("No visual for state modification " + item.VisualGameObjectName);
                    continue;
                }
                BaseGameObjectModificationController controller = visual.GetComponent<BaseGameObjectModificationController>();
                if (controller != null)
                {
                    controller.Init(item);
                }

                _canSkip = false;
                visual.gameObject.SetActive(true);
                yield return new WaitForSeconds(MinShowTime);
                while (!_canSkip)
                {
                    yield return null;
                }
                visual.gameObject.SetActive(false);
                yield return new WaitForSeconds(HideTime);
            }

            // With no one waiting for the end (the game's prizes popup), the popup closes itself.
            if (OnAllAnimationsFinished != null)
            {
                OnAllAnimationsFinished();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
