/*
 * Drives one row of a friends or players list. Init fills in the name, the online status, the rank
 * avatar and an optional remove button from a UserState. Each frame, Update decides whether the
 * duel button or the spectate button shows, then polls the mouse. A press that lands on the row
 * schedules DoOnLongTouch on a timer, and moving more than 15 pixels or releasing over the row
 * cancels it. OpenChatClick opens the chat popup only when that long touch did not fire, so a long
 * press and a chat tap never both act. All handlers share the user state that Init sets.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Touches;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Friends
{
    public class FriendInfo : MonoBehaviour
    {
        public Text Name;
        public Text Online;
        public Image AvatarImage;
        public Button DuelButton;
        public Button SpectateButton;
        public Button RemoveButton;
        private UserState _userState;
        public GameObject ButtonsNode;
        
        private bool _isFriend;

        private bool _isNear;

        private bool _showButtons;

        /// <summary>
        /// Reused for every press: each press resets it and schedules DoOnLongTouch on it, and a
        /// release or a drag cancels that call.
        /// </summary>
        private TimerUnit _clickTimer;

        /// <summary>
        /// Set when the long-touch callback fires. OpenChatClick reads it to keep the chat popup
        /// from opening for that press.
        /// </summary>
        private bool _isLongClick;

        private float _totalDistance;

        /// <summary>
        /// Screen position where the current press began. DoWhenMouseButton measures the drag
        /// distance from this point.
        /// </summary>
        private Vector2 _initialMousePosition;

        public UserState UserState
        {
            get { return _userState; }
        }


        public bool IsBlackListed { get; set; }

        public bool IsFriend
        {
            get { return _isFriend; }
            set { _isFriend = value; }
        }

        public bool IsNear
        {
            get { return _isNear; }
            set { _isNear = value; }
        }

        // Use this for initialization
        private void Start()
        {
            // The timer is created and started once here. Later presses only reset it and schedule
            // calls on it.
            _clickTimer = new TimerUnit(false);
            _clickTimer.Start();
        }

        // Update is called once per frame
        private void Update()
        {
            if (DuelButton != null)
            {
                var duelButtonShouldBecomeActive = false;
                var specButtonShouldBecomeActive = false;

                if (DuelButton != null)
                {
                    // Either button shows only when all of these hold: the user is online, the
                    // scene is not GameScene, the duel screen is closed, no hyperspace effect is
                    // playing, no tutorial is active, and Init was called with showButtons.
                    // Otherwise both buttons stay hidden. This reads _userState, so Init must run
                    // before the first frame.
                    if (_userState.Online &&
                        SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() !=
                        "GameScene" &&
                        !UnitySingleton<MainMenuManager>.Instance.IsDuelScreen)
                        if (!UnitySingleton<GlobalHyperspaceEffect>.HasInstance() ||
                            !UnitySingleton<GlobalHyperspaceEffect>.Instance.IsPlaying())
                            if (!SimpleSingleton<TutorialsController>.Instance.IsTutorialActive() && _showButtons)
                            {
                                // A user with a RoomId gets only the spectate button, and a null
                                // RoomId gets only the duel button, so at most one of the two is
                                // ever active.
                                if (_userState.RoomId != null)
                                {
                                    specButtonShouldBecomeActive = true;
                                    duelButtonShouldBecomeActive = false;
                                }
                                else
                                {
                                    duelButtonShouldBecomeActive = true;
                                    specButtonShouldBecomeActive = false;
                                }
                            }
                    DuelButton.gameObject.SetActive(duelButtonShouldBecomeActive);
                    SpectateButton.gameObject.SetActive(specButtonShouldBecomeActive);
                }
            }
            // Input is polled every frame whatever the button state, so long-touch tracking also
            // works while both buttons are hidden.
            UpdateInput();
        }

        public void SpectateClick()
        {
            MainMenuManager.Instance.JoinLobby(UserState.RoomId, UserState.Uid);
        }

        public void DuelClick()
        {
            ChatController.Instance.ShowDuelInvitePopup(_userState);
        }

        public void RemoveFromBlackList()
        {
            BlackListHelper.RemoveFromBlackList(UserState.Uid);
        }

        /// <summary>
        /// Runs once a press has lasted TimeOfLongTouch without being cancelled. The flag is set
        /// for any row, but the remove-friend popup opens only for friends on small screens.
        /// </summary>
        private void DoOnLongTouch()
        {
            _isLongClick = true;
            if (IsFriend
                && Versions.IsSmallScreen
                )
            {
                ChatController.Instance.ShowRemoveFriendPopup(this);
            }
        }

        public void UpdateInput()
        {
            // A press counts only if a canvas raycast at the pointer hits this row or one of its
            // children. The first match starts tracking and ends the loop.
            if (Input.GetMouseButtonDown(0))
            {
                var rayCastNodes = RaycastUtils.GetRaycastedCanvasObjects(Input.mousePosition);
                foreach (var gameObject in rayCastNodes)
                    if (gameObject == this.gameObject || gameObject.transform.IsChildOf(this.gameObject.transform))
                    {
                        DoWhenMouseButtonPressed(Input.mousePosition);
                        break;
                    }
            }
            // Checked on every frame the button is held, so a drag can cancel the pending long
            // touch before it fires.
            if (Input.GetMouseButton(0))
            {
                DoWhenMouseButton(Input.mousePosition);
            }
            if (Input.GetMouseButtonUp(0))
            {
                var rayCastNodes = RaycastUtils.GetRaycastedCanvasObjects(Input.mousePosition);
                foreach (var gameObject in rayCastNodes)
                    if (gameObject == this.gameObject || gameObject.transform.IsChildOf(this.gameObject.transform))
                    {
                        DoWhenMouseButtonReleased();
                        break;
                    }
            }
        }

        public void DoWhenMouseButton(Vector2 mousePosition)
        {
            // Example: a press at (100, 100) dragged to (110, 112) gives a distance of about 15.6,
            // which is above 15, so the pending long touch is cancelled.
            if (Vector2.Distance(mousePosition, _initialMousePosition) > 15f)
            {
                DoWhenMouseButtonReleased();
            }
        }

        /// <summary>
        /// Clears the long-touch flag and drops any pending callback. This runs on a release over
        /// the row and on a drag past the threshold.
        /// </summary>
        public void DoWhenMouseButtonReleased()
        {
            _isLongClick = false;
            _clickTimer.CancelInvokeLater(DoOnLongTouch);
        }

        /// <summary>
        /// Starts a new press. It stores the start point and clears the flag, then Reset and
        /// InvokeLater schedule DoOnLongTouch after the TouchController's long-touch time.
        /// </summary>
        public void DoWhenMouseButtonPressed(Vector2 mousePosition)
        {
            _totalDistance = 0;
            _initialMousePosition = mousePosition;
            _isLongClick = false;
            _clickTimer.Reset();
            _clickTimer.InvokeLater(DoOnLongTouch,
                TouchController.Instance.TimeOfLongTouch);
        }

        /// <summary>
        /// Acts only for friends and only when the toggle turns on. Cancelling first stops the long
        /// touch from firing after the chat has opened. If the long touch already fired during this
        /// press, no chat opens.
        /// </summary>
        public void OpenChatClick(bool newState)
        {
            if (IsFriend)
            {
                if (newState)
                {
                    _clickTimer.CancelInvokeLater(DoOnLongTouch);
                    if (!_isLongClick)
                    {
                        MainMenuManager myInstance = MainMenuManager.Instance;

                        myInstance.CurrentChatUser = _userState;
                        ChatController.Instance.ShowChatPopup();
                    }
                }
            }
        }

        public void AddFriendClick()
        {
            // Does nothing until Init has set a user. After that it sends an add-friend request
            // for that uid.
            if (_userState != null)
                MainMenuManager.Instance.ConnectionHandler.AddFriend(_userState.Uid);
        }

        /// <summary>
        /// Clears both flags. Unity also calls a MonoBehaviour method named Reset in the editor
        /// when the component is added or reset.
        /// </summary>
        public void Reset()
        {
            IsFriend = false;
            IsNear = false;
        }


        public void Init(UserState friend, bool showButtons = true, bool statusUnknown = false)
        {
            // A null friend leaves the row as it was, including the previous user, the text and
            // the buttons.
            if (friend == null)
            {
                return;
            }
            _showButtons = showButtons;
            _userState = friend;

            // Hidden here and shown again at the end only when the status is unknown.
            if (RemoveButton != null)
                RemoveButton.gameObject.SetActive(false);

            Online.text = !friend.Online
                ? LocalizationHelper.GetString("offline", CaseTranslator.Case.AsIs)
                : LocalizationHelper.GetString("online", CaseTranslator.Case.AsIs);

            // An unknown status replaces the online or offline text set just above.
            if (statusUnknown)
                Online.text = LocalizationHelper.GetString("unknown", CaseTranslator.Case.AsIs);

            Name.text = friend.Name;

            if (AvatarImage != null)
            {
                // The rank number becomes a string key for the sprite lookup. When no sprite is
                // found, the image is made fully transparent, because an Image without a sprite
                // draws a plain rectangle.
                AvatarImage.sprite = SimpleSingleton<RanksStorage>.Instance.GetSprite(friend.Rank + string.Empty);
                if (AvatarImage.sprite == null)
                    AvatarImage.color = new Color(0, 0, 0, 0);
                else
                    AvatarImage.color = new Color(1, 1, 1, 1);
            }

            if (statusUnknown && RemoveButton != null)
                RemoveButton.gameObject.SetActive(true);
        }

        public void ShowBlackListPopup()
        {
            // The Yes handler sends RemoveFromBanList for this row's uid. The uid is read when Yes
            // is clicked, not when the popup opens.
            var confirmWindow = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup();
            confirmWindow.GetComponent<AreYouSurePopup>().YesClick =
                (thisPopup) => { MainMenuManager.Instance.ConnectionHandler.RemoveFromBanList(_userState.Uid); };

            confirmWindow.GetComponent<AreYouSurePopup>().ContentString =
                LocalizationHelper.GetString("remove_from_ban", CaseTranslator.Case.AsIs);
        }
    }
}
