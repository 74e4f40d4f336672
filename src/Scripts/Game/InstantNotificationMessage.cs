/*
 * Shows queued notifications one at a time as a banner with scrolling text, except in the
 * "GameScene" scene where it does nothing. When the banner is hidden, the queue has items and no
 * popup or tutorial popup is open, the next item is dequeued and shown; after one second the text
 * scrolls, after NotificationTime more seconds the close animation starts, and half a second later
 * the banner hides, letting the next item through.
 */
using System.Collections.Generic;
using System.Collections;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Popups;
using Assets.Scripts.Game.Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts.Utils;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Collections;

namespace Assets.Scripts.Game
{
    public class InstantNotificationMessage : NoSingleton<InstantNotificationMessage>
    {
        public float NotificationTime = 5f;
        public float AfterScrollWaitTime = 0.5f;
        private float SCROLL_WIDTH = 650f;
        private float _timer;

        public Animator Animator;
        public Image BackgroundImage;

        private bool _isActive = new bool();

        public Text message;

        private float _scrollSpeed;
        private float _startPosition;
        private float _textWidth;

        private void ActivateInstantMessage()
        {
            Animator.gameObject.SetActive(true);
            Animator.CrossFade("ShowNotificationMassage", 0f);

            InstantNotificationItem item = SimpleSingleton<InstantNotificationMessageCenter>.Instance.Notifications.Dequeue();
            message.text = item.Message;
            BackgroundImage.color = item.BackColor;

            //Начало бегущей строки
            message.GetComponent<RectTransform>().anchoredPosition = new Vector2(43.8f, message.GetComponent<RectTransform>().anchoredPosition.y);
            // Integer division adds 5 seconds only for text of 150 characters or more, truncated
            // 153-character messages included; a 100-character message with no extra time stays 3
            // seconds.
            NotificationTime = 3 + item.NotificationTime + message.text.Length/InstantNotificationMessageCenter.MAX_STRING_SIZE*5;

            StartCoroutine(WaitForStartScrollCoroutine());
        }

        private void CloseInstantMessage()
        {
            Animator.CrossFade("CloseNotificationMassage", 0f);
            StartCoroutine(WaitForCloseAnimationCoroutine());
        }

        private IEnumerator WaitForStartScrollCoroutine()
        {
            yield return new WaitForSeconds(1);
            // Scrolling starts only after this delay, and the close timer starts from here, so
            // NotificationTime counts from the start of scrolling.
            _isActive = true;
            _timer = 0;
            _scrollSpeed = 0;
            StartCoroutine(WaitScrollCoroutine());
        }

        private IEnumerator WaitScrollCoroutine()
        {
            yield return new WaitForSeconds(NotificationTime);
            CloseInstantMessage();
        }

        private IEnumerator WaitForCloseAnimationCoroutine()
        {
            yield return new WaitForSeconds(0.5f);
            _isActive = false;
            Animator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Outside the game scene the banner starts hidden so the activeSelf check in Update can
        /// open it.
        /// </summary>
        void Start()
        {
            if (ResourceManager.Instance.GetLoadedSceneName() == "GameScene")
            {
                return;
            }
                Animator.gameObject.SetActive(false);
        }

        void Update()
        {
            if (ResourceManager.Instance.GetLoadedSceneName() == "GameScene")
            {
                return;
            }
            _timer += Time.deltaTime;

            if (!Animator.gameObject.activeSelf && SimpleSingleton<InstantNotificationMessageCenter>.Instance.Notifications.Count > 0 &&
                SimpleSingleton<PopupController>.Instance.Count == 0 && !UnitySingleton<TutorialPopup>.Instance.IsActive())
            {
                ActivateInstantMessage();
            }

            if (_isActive)
            {
                _textWidth = message.GetComponent<RectTransform>().sizeDelta.x;
                // Speed is set so the overflow beyond the 650-unit window scrolls away in
                // NotificationTime minus AfterScrollWaitTime; text 1000 wide shown for 3 seconds
                // moves at 350 / 2.5 = 140 units per second, and narrower text does not move.
                _scrollSpeed = ((_textWidth - SCROLL_WIDTH) / (NotificationTime - AfterScrollWaitTime) < 0) ? 0 : ((_textWidth - SCROLL_WIDTH) / (NotificationTime - AfterScrollWaitTime));

                //Текст целиком пролистан
                if (_textWidth - 43.8f + message.rectTransform.anchoredPosition.x < SCROLL_WIDTH)
                {
                    // Stops once the text's right edge, measured from the 43.8 start offset, is
                    // inside the window, which halts movement after the overflow is covered.
                    _scrollSpeed = 0;
                }
                message.rectTransform.anchoredPosition = new Vector2(message.rectTransform.anchoredPosition.x - _scrollSpeed* Time.deltaTime, message.GetComponent<RectTransform>().anchoredPosition.y);
            }
        }
    }
}
