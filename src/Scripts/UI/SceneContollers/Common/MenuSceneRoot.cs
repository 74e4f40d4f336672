using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Common
{
    /// <summary>
    /// Base of the menu scenes (home, deck builder, raid): the player panel with rank or money, the
    /// feedback buttons and the options and chat buttons shared by every menu. Subclasses call the
    /// base first in each override.
    /// </summary>
    public abstract class MenuSceneRoot : BaseSceneRoot
    {
        [SerializeField]
        [Header("Menu scene root params")]
        private RankInfoPanel _rankInfoPanel;

        [SerializeField]
        private FeedbackButtons _feedbackButtons;

        [SerializeField]
        private Button _optionsButton;

        [SerializeField]
        private Button _chatButton;

        /// <summary>
        /// The player panel shows money in place of the rank.
        /// </summary>
        protected virtual bool ShowMoneyInsteadOfRank
        {
            get { return false; }
        }

        /// <summary>
        /// The player panel shows scrap in place of money.
        /// </summary>
        protected virtual bool ShowScrapInsteadOfMoney
        {
            get { return false; }
        }

        protected override void OnConstruct()
        {
            if (_rankInfoPanel != null)
            {
                _rankInfoPanel.Init(UserActionsBinder, true, ShowMoneyInsteadOfRank, ShowScrapInsteadOfMoney);

                var userState = GlobalManager.Instance.Requests["userstate"] as UserState;
                if (userState != null)
                {
                    _rankInfoPanel.UpdateUser(userState);
                }
            }

            if (_feedbackButtons != null)
            {
                _feedbackButtons.Init(UserActionsBinder);
            }

            // The panel follows every later user state update until the scene is destroyed.
            EventsManager.Subscribe(EventTypes.UserstateUpdated, UserStateUpdated);
        }

        protected override void RegisterKeyActions()
        {
        }

        protected override void RegisterUiInfluences()
        {
            UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_optionsButton), ButtonCommandTypes.OpenOptionsPopup);
            UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_chatButton), ButtonCommandTypes.OpenChatPopup);
        }

        protected override void OnDestruct()
        {
            EventsManager.Unsubscribe(EventTypes.UserstateUpdated, UserStateUpdated);
        }

        protected override void OnUpdate()
        {
        }

        private void UserStateUpdated(CustomObject userStateObject)
        {
            var userState = userStateObject.GetValue<UserState>();
            if (_rankInfoPanel != null && userState != null)
            {
                _rankInfoPanel.UpdateUser(userState);
            }
        }
    }
}
