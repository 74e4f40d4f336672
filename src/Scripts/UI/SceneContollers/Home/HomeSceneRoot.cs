/*
 * Sets up the home menu scene on top of MenuSceneRoot, using widget references from the serialized
 * HomeSceneUi. On construction it builds the popup rules and a blocked-objects controller. It then
 * gives the daily quests from the global request table to the mission and weekly-card widgets,
 * starts the home music, and runs a coroutine that clears a failed-connection flag once every
 * popup has closed. Each registration override calls its base first and then binds this scene's
 * buttons and keys to command types. OnDestruct disposes the two helpers and turns off three
 * GUIPopups flags.
 */
using System;
using System.Collections;
using Assets.Scripts.Audio;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Environment;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.Localization;
using Assets.Scripts.Missions;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Common;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.SceneContollers.Home
{
    public class HomeSceneRoot : MenuSceneRoot
    {
        #region Parameters

        /// <summary>
        /// Protected so that SmallScreenHomeSceneRoot can bind PlayButton from the same UI object.
        /// </summary>
        [SerializeField]
        [Header("Home scene root params")]
        protected HomeSceneUi _uiOnScene;

        #endregion

        #region Fields

        /// <summary>
        /// Holds condition/action pairs added in AddPopupShowingRules; it is disposed in
        /// OnDestruct.
        /// </summary>
        private PopupShowingRules _popupShowingRules;
        /// <summary>
        /// Built from the UI's blocked lists; it is given UpdateBlockedSelectables as a callback
        /// and is disposed in OnDestruct.
        /// </summary>
        private BlockedObjectsController _blockedObjectsController;

        #endregion

        protected override void OnConstruct()
        {
            // The base runs first, so everything it sets up, including UserActionsBinder, is ready
            // before this scene's widgets are initialised.
            base.OnConstruct();

            _popupShowingRules = new PopupShowingRules();

            // When the controller invokes the callback, UpdateBlockedSelectables pushes new lists
            // only if the UI has raised its one-shot update flag.
            _blockedObjectsController = new BlockedObjectsController(
                _uiOnScene.BlockedSelectables, 
                _uiOnScene.BlockedDeckButtonSelectable,
                _uiOnScene.BlockedObjects,
                UpdateBlockedSelectables
                );

            // This is a direct cast, so a value of another type throws InvalidCastException here.
            // The same quest object is passed as both quest arguments below.
            var quests = (AllQuests) GlobalManager.Instance.Requests["out.dailyquests"];

            // The mission container is optional in the scene, but WeeklyCardsUI below is used
            // without a null check.
            if (_uiOnScene.MissionContainer != null)
            {
                _uiOnScene.MissionContainer.Init(UserActionsBinder, quests, quests);
            }

            // This has to come after _popupShowingRules is created above, because the rules are
            // added to that instance.
            AddPopupShowingRules();

            _uiOnScene.WeeklyCardsUI.Init(UserActionsBinder, EventsManager, StackableUiElement);

            UnitySingleton<MusicController>.Instance.PlayNow(true, true, "home");

            // Runs alongside the rest of the scene and finishes once the popup stack is empty.
            StartCoroutine(ActiveGamesCoroutine());

            MainMenuManager.Instance.IsDuelScreen = false;
        }

        /// <summary>
        /// Always true for the home scene, so the base shows money in place of rank.
        /// </summary>
        protected override bool ShowMoneyInsteadOfRank
        {
            get { return true; }
        }

        protected override void OnDestruct()
        {
            base.OnDestruct();

            _popupShowingRules.Dispose();
            _blockedObjectsController.Dispose();

            // Checked first so the flags are only reset when a GUIPopups instance exists.
            if (UnitySingleton<GUIPopups>.HasInstance())
            {
                UnitySingleton<GUIPopups>.Instance.LeaderboardEnabled = false;
                UnitySingleton<GUIPopups>.Instance.FriendsEnabled = false;
                UnitySingleton<GUIPopups>.Instance.LobbyEnabled = false;
            }
        }

        /// <summary>
        /// Polls once per frame until PopupController reports zero popups, so the reconnect update
        /// never runs while a popup is open. The flag is then cleared, so later visits to the home
        /// scene skip the reconnect update until another disconnect sets it.
        /// </summary>
        private IEnumerator ActiveGamesCoroutine()
        {
            while (SimpleSingleton<PopupController>.Instance.Count > 0)
            {
                yield return null;
            }

            // Сбрасываем способность играть онлайн, после неудачного подключения
            if (UnitySingleton<GUIPopups>.Instance.WasDisconnect)
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.UpdateReconnect();
                UnitySingleton<GUIPopups>.Instance.WasDisconnect = false;
            }
        }

        protected override void RegisterUiInfluences()
        {
            base.RegisterUiInfluences();

            // Each home button gets its own command type. PlayButton is bound to the full-screen
            // mode selection here, and the small-screen subclass binds it again afterwards.
            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(_uiOnScene.GamesListButton),
                ButtonCommandTypes.OpenGamesListPopup
            );

            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(_uiOnScene.RaidButton),
                ButtonCommandTypes.OpenRaidMode
            );

            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(_uiOnScene.DecksButton),
                ButtonCommandTypes.OpenDeckBuilder
            );

            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(_uiOnScene.PlayButton),
                ButtonCommandTypes.OpenModeSelectionScreen
            );

            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(_uiOnScene.RatingButton),
                ButtonCommandTypes.OpenRatingPopup
            );

            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(_uiOnScene.ShopButton),
                ButtonCommandTypes.OpenShopPopup
            );

            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(_uiOnScene.OpenLoreButton),
                ButtonCommandTypes.OpenLore
            );
        }

        protected override void RegisterKeyActions()
        {
            base.RegisterKeyActions();

            // Return triggers the same command as PlayButton.
            UserActionsBinder.OverrideKeyListener(
                KeyCode.Return,
                ActionTypes.Down,
                ButtonCommandTypes.OpenModeSelectionScreen
            );

            // Escape asks for confirmation before quitting. Only the yes handler is set, and it
            // ignores the popup argument passed to it.
            UserActionsBinder.OverrideKeyListener(KeyCode.Escape,
                ActionTypes.Down,
                () =>
                {
                    var popupObj = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup();
                    var popup = popupObj.GetComponent<AreYouSurePopup>();
                    popup.ContentString = LocalizationHelper.GetString("exit_confirmation");
                    popup.YesClick = (p) =>
                    {
                        Application.Quit();
                    };
                });
        }

        /// <summary>
        /// The user state is read once, and both condition lambdas capture that object, so each
        /// check sees its fields as they are at that moment.
        /// </summary>
        private void AddPopupShowingRules()
        {
            var state = (UserState)GlobalManager.Instance.Requests["userstate"];

            // When MainMenuManager requests an automatic shop, the flag is cleared before the shop
            // opens, so the rule fires only once per request.
            _popupShowingRules.AddPopupShowingRule(() => UnitySingleton<MainMenuManager>.Instance.AutoShowShop, () =>
                                                                                                                    {
                                                                                                                        UnitySingleton<MainMenuManager>.Instance.AutoShowShop = false;
                                                                                                                        CommandsStorage.Execute(ButtonCommandTypes.OpenShopPopup, CustomObject.Empty);
                                                                                                                    });
            // The season popup needs three things: the player registered before the current
            // season, the current season is newer than SeasonFinishPopup.MaxSeason, and the popup
            // has not been shown this session. For example, with registration season 3, current
            // season 5 and MaxSeason 4, it shows; with MaxSeason 5, it does not.
            _popupShowingRules.AddPopupShowingRule
                (
                    () =>
                        state.CurrentSeason > state.RegistrationSeason &&
                        SeasonFinishPopup.MaxSeason < state.CurrentSeason &&
                        !SeasonFinishPopup.ShownThisSession,
                    () =>
                        {
                            SimpleSingleton<PopupController>.Instance.ShowSeasonFinishPopup();
                        }
                );
        }

        private void UpdateBlockedSelectables()
        {
            // Reading NeedToUpdateBlockedSelectables clears it, so each request is applied once.
            if (_uiOnScene.NeedToUpdateBlockedSelectables)
            {
                _blockedObjectsController.SetBlockedSelectables(_uiOnScene.BlockedSelectables, _uiOnScene.BlockedObjects);
            }
        }
    }
}
