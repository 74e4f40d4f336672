/*
 * Sets up the raid menu scene. After the base menu setup, it connects the hero selector, raid
 * controller and statistics panel to the shared user-actions binder. The back button, Backspace
 * and Escape all go to the raid controller's Back. It then removes the spectator and game socket
 * connectors, resumes a pending reconnect and queues music.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Game;
using Assets.Scripts.Raid;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Common;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Log;
using Assets.Scripts.ClientServerInteraction;

namespace Assets.Scripts.UI.SceneContollers.Raid
{
    public class RaidSceneRoot : MenuSceneRoot
    {
        [SerializeField, Header("Raid scene UI")]
        private RaidSceneUi _raidSceneUi;

        protected override void OnConstruct()
        {
            base.OnConstruct();

            ISingleElementContainer<string> factionFilter = new FactionFilter();
            // One filter instance is created each time the scene is constructed, and only the hero
            // selector receives it.
            _raidSceneUi.HeroSelector.Init(UserActionsBinder, factionFilter);

            _raidSceneUi.RaidSceneController.Init(UserActionsBinder);
            _raidSceneUi.DisplayStatistics.Init(UserActionsBinder);
            UserActionsBinder.OverrideUiInfluenceListener(
                new ButtonPressedUiInfluence(_raidSceneUi.BackButton), _raidSceneUi.RaidSceneController.Back);

            // More than one stored connector at this point is logged as an error, and the removals
            // below run either way.
            if (SimpleSingleton<ConnectorStorage>.Instance.Count > 1)
            {
                ScLogger.E("Connectors count > 1", ScLogger.ModuleType.MainSocket);
            }
            SimpleSingleton<ConnectorStorage>.Instance.RemoveConnector(ClientServerConst.SPECTATOR_SOCKET_URL);

            SimpleSingleton<ConnectorStorage>.Instance.RemoveConnector(ClientServerConst.GAME_SOCKET_URL);

            if (UnitySingleton<GUIPopups>.Instance.WasDisconnect)
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.UpdateReconnect();
                // The flag is cleared after the reconnect so that a later scene construction does
                // not reconnect again for the same disconnect.
                UnitySingleton<GUIPopups>.Instance.WasDisconnect = false;
            }
            UnitySingleton<MusicController>.Instance.AddClipToQuery(true, true, new string[] { "special" });

        }

        protected override void RegisterKeyActions()
        {
            base.RegisterKeyActions();
            UserActionsBinder.OverrideKeyListener(KeyCode.Backspace, ActionTypes.Down, _raidSceneUi.RaidSceneController.Back);
            UserActionsBinder.OverrideKeyListener(KeyCode.Escape, ActionTypes.Down, _raidSceneUi.RaidSceneController.Back);
        }
    }
}
