/*
 * Handles a server message asking the client to reconnect. Perfom starts a coroutine on
 * HelperCoroutine unless one is already waiting. The coroutine checks every frame until the loaded
 * scene is neither GameScene nor SplashScene. It then asks MainMenuManager's ConnectionHandler to
 * reconnect, but only if a main socket connector exists and a MainMenuManager instance is present.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Helpers;

using System.Collections;

using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Класс реквеста на реконнект (сервер просит клиента реконектнуться)
    /// </summary>
    public class ReconnectRequest : BaseResponse
    {
        /// <summary>
        /// Static, so every request instance shares it and repeated requests during the wait
        /// collapse into a single coroutine.
        /// </summary>
        static private Coroutine _reconnectCoroutine;

        public override IResponse CreateInstance()
        {
            return new ReconnectRequest();
        }

        /// <summary>
        ///     Корутина ждёт выхода из игровой и стартовой сцены и запрашивает реконнект
        /// </summary>
        private IEnumerator ReconnectCoroutine()
        {
            while ("GameScene" == SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() || "SplashScene" == SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName())
            {
                yield return null;
            }
            // Cleared before the reconnect attempt so that a later request can start a new wait.
            _reconnectCoroutine = null;

            if (SimpleSingleton<ConnectorStorage>.Instance.HasConnector(ClientServerConst.MAIN_SOCKET_URL))
            {
                if (UnitySingleton<MainMenuManager>.HasInstance())
                    UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.ReconnectRequest();
            }
        }

        public override void Perfom()
        {
            if (_reconnectCoroutine == null)
                _reconnectCoroutine = UnitySingleton<HelperCoroutine>.Instance.StartCoroutine(ReconnectCoroutine());
        }
    }
}
