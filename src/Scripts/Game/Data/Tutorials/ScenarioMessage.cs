/*
 * Reads a tutorial step that shows the Commissar popup with a text key and queues further steps.
 * Init builds nested responses from the list array, and an optional on-click response, through the
 * GlobalManager request registry, then reads the display options. Perfom resets the popup, fills
 * in the text, preview, click and button behaviour, and finally enqueues the nested list on the
 * GameManager.
 */
using System.Collections.Generic;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Log;
using P31RestKit;
using UnityEngine;

namespace Assets.Scripts.Game.Data.Tutorials
{
    /// <summary>
    /// Сообщение от Комиссара.
    /// </summary>
    public class ScenarioMessage : BaseResponse
    {
        private string _text;
        private int _delay;
        private bool _hideOnClick;
        private bool _mobile;
        private bool _button;
        private string _direction;
        private static Dictionary<string, string> _nonMobileTextOverrides = new Dictionary<string, string>()
        {
            { "tutorial_battle_1_7_init", "tutorial_battle_1_7" },
        };
        private string _preview;

        /// <summary>
        /// Built in Init from the on-click JSON, and enqueued when the popup or its button is
        /// clicked.
        /// </summary>
        private IResponse _onClickResponse;
        /// <summary>
        /// Holds the nested steps in JSON order; Init appends to this list without clearing it.
        /// </summary>
        private readonly List<IResponse> _messagesList = new List<IResponse>();

        #region Implementation of IResponse

        public override IResponse Init(JSONObject json)
        {
            var list = json["list"];
            for (var i = 0; i < list.Count; i++)
            {
                string messageType = string.Empty;
                list[i].GetField(ref messageType, TYPE_KEY_TYPE, s => messageType = null);
                ScLogger.I(string.Empty + list[i].ToString(), Log.ScLogger.ModuleType.GameSocket);

                // A list entry without a type sets messageType to null and is logged as unknown.
                if (messageType != null && SimpleSingleton<GlobalManager>.Instance.Requests.ContainsKey(messageType))
                {
                    var request = SimpleSingleton<GlobalManager>.Instance.Requests[messageType];
                    var data = list[i];
                    // Each list entry is passed whole to the request factory that is registered
                    // for its type.
                    var response = request.Create(data, false);
                    _messagesList.Add(response);
                }
                else
                    ScLogger.E("Unknown message: " + messageType, Log.ScLogger.ModuleType.GameSocket);
            }

            // An on-click entry with a missing or unregistered type is dropped without a log,
            // unlike list entries, which are logged as errors.
            if (json[TYPE_KEY_ON_CLICK_MESSAGE] != null)
            {
                string messageType = string.Empty;
                json[TYPE_KEY_ON_CLICK_MESSAGE].GetField(ref messageType, TYPE_KEY_TYPE, s => messageType = null);
                ScLogger.I(string.Empty + json[TYPE_KEY_ON_CLICK_MESSAGE].ToString(), Log.ScLogger.ModuleType.GameSocket);

                if (messageType != null && SimpleSingleton<GlobalManager>.Instance.Requests.ContainsKey(messageType))
                {
                    var request = SimpleSingleton<GlobalManager>.Instance.Requests[messageType];
                    var data = json[TYPE_KEY_ON_CLICK_MESSAGE];
                    _onClickResponse = request.Create(data, false);
                }
            }

            json.GetField(ref _preview, TYPE_KEY_PREVIEW, s => _preview = null);
            json.GetField(ref _text, TYPE_KEY_TEXT, s => _text = null);
            // When absent, delay is 0, hide-on-click is true, and the mobile and button flags are
            // false.
            json.GetField(ref _delay, TYPE_KEY_DELAY, s => _delay = 0);
            json.GetField(ref _hideOnClick, TYPE_KEY_HIDE_ON_CLICK, s => _hideOnClick = true);
            json.GetField(ref _mobile, TYPE_KEY_MOBILE, s => _mobile = false);
            json.GetField(ref _button, TYPE_KEY_BUTTON, s => _button = false);

            // A button step forces hide-on-click off, overriding the JSON value.
            if (_button)
            {
                _hideOnClick = false;
            }
            // A missing direction falls back to TYPE_KEY_COUNTER.
            json.GetField(ref _direction, TYPE_KEY_DIRECTION, s => _direction = TYPE_KEY_COUNTER);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ScenarioMessage();
        }

        /// <summary>
        /// Returns the delay read from JSON, or 0 when absent, as a float.
        /// </summary>
        public override float GetTime()
        {
            return _delay;
        }

        public override void Perfom()
        {
            // Popup defaults are reset before the finished-game check, so a finished game still
            // gets a reset popup but no text and no nested steps.
            UnitySingleton<TutorialPopup>.Instance.SetDefaultsAlt();
            if (NoSingleton<GameManager>.Instance.IsGameFinished)
            {
                return;
            }

            if (!string.IsNullOrEmpty(_text))
            {
                // Mobile steps use the text key with an m appended, so tutorial_x becomes
                // tutorial_xm.
                if (_mobile)
                {
                    UnitySingleton<TutorialPopup>.Instance.SetCommissarPopupText(_text + "m");
                }
                else
                {
                    UnitySingleton<TutorialPopup>.Instance.SetCommissarPopupText(_text);
                }

                if (!string.IsNullOrEmpty(_preview))
                {
                    // Sets the shared preview unit to the composite card of the unit named by the
                    // preview uid; the click handlers clear it again.
                    SimpleSingleton<GameConfig>.Instance.PreviewUnit = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(_preview).GetComponent<GameUnit>().CompositeCard;
                }
                UnitySingleton<TutorialPopup>.Instance.SetCommissarPopupVisibily(true, true, true, _direction);
                UnitySingleton<TutorialPopup>.Instance.Commissar.DisableOnClick = _hideOnClick;

                // The button label is set on every text step, but the button is activated only
                // when the step asks for it.
                UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
                if (_button)
                {
                    UnitySingleton<TutorialPopup>.Instance.ActivateRightButton();
                }

                // Click handlers are installed only when there is an on-click step to enqueue or a
                // preview to clear.
                if (_onClickResponse != null || !string.IsNullOrEmpty(_preview))
                {
                    UnitySingleton<TutorialPopup>.Instance.Commissar.OnClick = () =>
                    {
                        if (_onClickResponse != null)
                        {
                            NoSingleton<GameManager>.Instance.EnqueueMessage(_onClickResponse);
                        }
                        if (!string.IsNullOrEmpty(_preview))
                        {
                            SimpleSingleton<GameConfig>.Instance.PreviewUnit = null;
                        }
                    };

                    if (_button)
                    {
                        // The button does the same as a popup click, and also hides the popup when
                        // a preview was shown.
                        UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
                        {
                            if (_onClickResponse != null)
                            {
                                NoSingleton<GameManager>.Instance.EnqueueMessage(_onClickResponse);
                            }
                            if (!string.IsNullOrEmpty(_preview))
                            {
                                SimpleSingleton<GameConfig>.Instance.PreviewUnit = null;
                                UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
                            }
                        });
                    }
                }
            }

            // Nested steps are enqueued after the popup is set up, even when no text was given.
            // The list is not cleared, so another Perfom enqueues them again.
            for (var i = 0; i < _messagesList.Count; i++)
            {
                var response = _messagesList[i];
                NoSingleton<GameManager>.Instance.EnqueueMessage(response);
            }
        }
        #endregion
    }
}
