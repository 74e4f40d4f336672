/*
 * Clears every stored connector when the singleton is first built and again each time a Logout
 * event is published, so a new session never inherits sockets opened by the previous one. Both
 * paths run Init, which has ConnectorStorage close and dispose each connector it holds.
 */
using System;
using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.UI.SceneContollers;
using Assets.Scripts.UI.Common;
using Assets.Scripts.Log;
using Assets.Scripts.Serialization;
using Assets.Scripts.Analytics;
using Assets.Scripts.Localization;
using Assets.Scripts.AssetManagement;
using Assets.Dependencies;
using Assets.Scripts.Events;
using Assets.Scripts.Game;

namespace Assets.Scripts.ClientServerInteraction
{
	/// <summary>
	/// Закрывает все подключения при создании и при выходе из аккаунта.
	/// </summary>
	public class ClientServerInitializer : SimpleSingleton<ClientServerInitializer>
    {
	    public ClientServerInitializer()
        {
            Init();

            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, OnNewSession);
        }

        /// <summary>
        /// Сбросить все данные.
        /// </summary>
        private void Init()
        {
            ConnectorStorage.Instance.RemoveAll();
        }

		private void OnNewSession(CustomObject unused)
		{
			Init();
		}
	}
}
