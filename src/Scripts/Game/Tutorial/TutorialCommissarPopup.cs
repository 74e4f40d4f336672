/*
 * Controls the commissar tutorial popup: its text, position, left or right docking, button
 * visibility and shown or hidden state. Hiding disables the character effect and sets a lock. A
 * coroutine then keeps IsEnabled true until every listed active element has gone inactive, and
 * clears the lock. Direction changes wait on that lock, so a re-dock requested during a hide
 * applies only after the hide finishes or the popup is shown again. With DisableOnClick, a key
 * press runs the one-shot OnClick if there is one, and otherwise hides the popup.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.A_A_Test_place.Script;
using Assets.Scripts.Engine;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace Assets.Scripts.Game.Tutorial
{
    public class TutorialCommissarPopup : MonoBehaviour
    {
        public delegate void OnClickDelegate();

        public bool IsEnabled { get; private set; }

        [SerializeField] private List<GameObject> _popupElements = new List<GameObject>();
        [SerializeField] private List<Text> _textElements = new List<Text>();
        [SerializeField] private GameObject[] _activeElements;
        [SerializeField] private EffectSkeleton _commisar;
        [SerializeField] private GameObject[] _comissarButtons;

        private string _currentDirection = "left";

        public bool DisableOnClick
        {
            get { return _disableOnClick; }
            set { _disableOnClick = value; }
        }

        /// <summary>
        /// True only when the direction is "left"; any other value, including "right", gives false.
        /// </summary>
        public bool CurrentDirection
        {
            get { return _currentDirection == "left"; }
        }

        public OnClickDelegate OnClick;
        private bool _disableOnClick;

        bool _changeDirectionLock = false;

        private void Update()
        {
            if (DisableOnClick)
            {
                if (Input.anyKeyDown)
                {
                    if (OnClick != null)
                    {
                        // OnClick is cleared after it runs, so it fires once; the next press with
                        // no handler hides the popup.
                        OnClick();
                        OnClick = null;
                    }
                    else
                    {
                        HidePopup();
                    }
                }
            }
        }

        public void ShowPopup()
        {
            _commisar.IsEnabled = true;
            IsEnabled = true;
            _changeDirectionLock = false;
            // Stopping by name works because HidePopupCoroutine is started by name. This cancels a
            // pending hide so IsEnabled stays true.
            StopCoroutine("HidePopupCoroutine");
        }
        
        public void SetDirection(string direction)
        {
            _currentDirection = direction;

            StartCoroutine(ChangeDirection());
        }

        private IEnumerator ChangeDirection()
        {
            yield return new WaitUntil(() => !_changeDirectionLock);

            foreach (var popupElement in _popupElements)
            {
                var rect = popupElement.GetComponent<RectTransform>();
                // Only "left" and "right" re-anchor elements. Each element is pinned to the
                // vertical middle of that edge and offset inward by half its width, e.g. a width
                // of 400 gives x = 200 on the left or -200 on the right.
                if (_currentDirection == "left")
                {
                    rect.anchorMin = new Vector2(0, .5f);
                    rect.anchorMax = new Vector2(0, .5f);
                    rect.anchoredPosition = new Vector3(rect.rect.width / 2, 0);
                }
                else if (_currentDirection == "right")
                {
                    rect.anchorMin = new Vector2(1, .5f);
                    rect.anchorMax = new Vector2(1, .5f);
                    rect.anchoredPosition = new Vector3(-rect.rect.width / 2, 0);
                }
            }
        }

        public void HidePopup()
        {
            _commisar.IsEnabled = false;
            _changeDirectionLock = true;

            UnitySingleton<TutorialPopup>.Instance.ClearTextPulseAlpha();

            StartCoroutine("HidePopupCoroutine");
        }

        private IEnumerator HidePopupCoroutine()
        {
            // Checked once per frame; an empty array passes at once.
            yield return new WaitUntil(() =>
            {
                foreach (var o in _activeElements)
                {
                    if (o.activeSelf)
                        return false;
                }

                return true;
            });

            IsEnabled = false;
            _changeDirectionLock = false;
        }

        public void SetText(string text)
        {
            foreach (var textElement in _textElements)
            {
                textElement.text = text;
            }
        }

        public void SetPosition(Vector3 position)
        {
            foreach (var popupElement in _popupElements)
            {
                popupElement.GetComponent<RectTransform>().localPosition = position;
            }
        }

        public void SetButtonActive(bool active)
        {
            foreach (var button in _comissarButtons)
                button.SetActive(active);
            UpdateTextBorders(active);
        }

        private void UpdateTextBorders(bool active)
        {
            foreach (var textElement in _textElements)
            {
                // The width is fixed at 1100, and showing the buttons shrinks the text box height
                // from 790 to 550.
                textElement.rectTransform.sizeDelta = new Vector2(1100,
                    active ? 550 : 790);
            }
        }
    }
}
