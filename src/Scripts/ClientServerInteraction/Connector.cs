using System;
using System.Collections;
using System.Collections.Generic;

using HTTP;
using UnityEngine;
using Assets.Plugins;
using Assets.Scripts.Analytics;
using Assets.Scripts.Log;
using Assets.Scripts.Popups;
using Assets.Scripts.Engine;
using Assets.Scripts.Helpers;
using Assets.Scripts.Game;
using Assets.Scripts.AssetManagement;

namespace Assets.Scripts.ClientServerInteraction
{
	/// <summary>
	/// Класс, обеспечивающий непосредственную связь с сервером с помощью сокетов.
	/// </summary>
	public class Connector: IDisposable
	{
		/// <summary>
		/// Делегат для обработки входящих сообщений.
		/// </summary>
		/// <param name="sender">Тот из кого пришло сообщение.</param>
		/// <param name="message">Сообщение.</param>
		public delegate void MessageReceivedDelegate(object sender, ConnectorMessage message);

		/// <summary>
		/// Делегат для обработки подключения.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public delegate void ConnectDelegate(object sender);

		public const int CONNECT_SCENE = 0;

		private WebSocket _socket = null;
		private Queue<ConnectorMessage> _sendMessages = new Queue<ConnectorMessage>();
		private int _connectionAttemptsCount;
		public bool IsMainSocket;

		/// <summary>
		/// Ссылка на автоматическую связь с сервером.
		/// </summary>
		private Coroutine _mainCoroutine;
		/// <summary>
		/// The main socket authorizes with the sid; game sockets use the game handler.
		/// </summary>
		private AuthorizationHandler _authorizationHandler;

		/// <summary>
		/// Конструктор. Запускает автоматическую связь с сервером.
		/// </summary>
		public Connector(string url, bool autoconnect, bool isMainSocket)
		{
			URL = url;
			IsAutoconnectEnabled = autoconnect;
			IsMainSocket = isMainSocket;
			if (isMainSocket)
			{
				_authorizationHandler = new AuthorizationHandler(this, new SidAuthorizationType());
			}
			else
			{
				_authorizationHandler = new AuthorizationHandlerGame(this);
			}
			_authorizationHandler.Subscribe();


			// The loop runs on the shared helper object, so it keeps going regardless of who holds
			// this instance, until Dispose.
			_mainCoroutine = UnitySingleton<HelperCoroutine>.Instance.StartCoroutine(InteractionCoroutine());
		}

		/// <summary>
		/// Объявляем событие.
		/// </summary>
		public event MessageReceivedDelegate MessageReceived;

		/// <summary>
		/// Объявляем событие.
		/// </summary>
		public event ConnectDelegate Connect;

		/// <summary>
		/// Объявляем событие.
		/// </summary>
		public event ConnectDelegate Disconnect;

		/// <summary>
		/// Есть ли уже связь?
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return _socket != null && _socket.connected;
			}
		}

		/// <summary>
		/// Адрес сервера.
		/// </summary>
		public string URL { get; private set; }

		/// <summary>
		/// Если этот флаг установить в true, то коннектор перестанет автоматически коннектиться при разрывах соединения.
		/// </summary>
		public bool IsAutoconnectEnabled { get; set; }

		/// <summary>
		/// Последняя ошибка при подключении.
		/// </summary>
		public string LastError { get; private set; }

		/// <summary>
		/// Id текущего сокета.
		/// </summary>
		public string Id { get { return _authorizationHandler.Id; } }

		/// <summary>
		/// Корутина, которая обеспечивает автоматическую связь с сервером.
		/// </summary>
		/// <returns></returns>
		private IEnumerator InteractionCoroutine()
		{
			// Runs once per frame. A dropped socket is set to null in OnDisconnect and rebuilt
			// here on the next pass.
			while (true)
			{
				while (URL == null)
				{
					yield return null;
				}

				if (_socket == null)
				{
					_socket = new WebSocket();
					_socket.OnConnect += OnConnect;
					_socket.OnDisconnect += OnDisconnect;
					_socket.OnTextMessageRecv += OnStringReceived;
					UnitySingleton<HelperCoroutine>.Instance.StartCoroutine(_socket.Dispatcher());
				}

				// Если сокет отключился и автоконнект выключен, то значит коннектор можно удалить.
				// Таким образом мы отсекаем одноразовые сокеты.
				if (!_socket.connected && !IsMainSocket && !IsAutoconnectEnabled)
				{
					ConnectorStorage.Instance.RemoveConnector(URL);
					yield break;
				}			

				// Если сокет отключился и автоконнект включен, то пробуем в первый и последний раз подключиться
				if (!_socket.connected && !IsMainSocket && IsAutoconnectEnabled)
				{
					_socket.Connect(URL);
					yield return _socket.Wait();

					if (_socket.exception != null)
					{
						LastError = _socket.exception.ToString();
                        ScLogger.I("An exception occured when connecting: " + _socket.exception, IsMainSocket ? ScLogger.ModuleType.MainSocket : ScLogger.ModuleType.GameSocket);
					}

					// Turning autoconnect off makes this the only attempt; the next pass removes
					// the connector if it is still down.
					IsAutoconnectEnabled = false;
				}
				
				// Если сокет отключился, то пробуем переподключиться
				// Если подключиться не удается, то делаем несколько попыток, а потом выдаем ошибку.
				if (!_socket.connected && IsAutoconnectEnabled)
				{
					// Shows the loading popup only for the main socket, only when no other popup
					// is open and not on the splash scene.
					if (IsMainSocket && SimpleSingleton<PopupController>.Instance.Count == 0 && SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "SplashScene")
					{
						SimpleSingleton<PopupController>.Instance.ShowLoadingPopup();
					}

					ScLogger.I("Before connect", ScLogger.ModuleType.MainSocket);
					_socket.Connect(URL);
					ScLogger.I("After connect", ScLogger.ModuleType.MainSocket);
					yield return _socket.Wait();
					ScLogger.I("After wait", ScLogger.ModuleType.MainSocket);

					if (_socket.exception != null)
					{
						LastError = _socket.exception.ToString();
                        ScLogger.I("An exception occured when connecting: " + _socket.exception, IsMainSocket ? ScLogger.ModuleType.MainSocket : ScLogger.ModuleType.GameSocket);
					}

					if (!_socket.connected)
					{
						_connectionAttemptsCount++;

						// Если несколько подряд подключения неудачны, то выдаем ошибку, а автоконнект выключаем
						if (_connectionAttemptsCount >= ClientServerConst.MAX_CONNECTION_ATTEMPTS_COUNT)
						{
							_connectionAttemptsCount = 0;
							IsAutoconnectEnabled = false;
							ScLogger.I("Connection attempts limit exceeds. Try again later.", IsMainSocket ? ScLogger.ModuleType.MainSocket : ScLogger.ModuleType.GameSocket);

						}
                        ScLogger.I("Connection failed. Attempts count: " + _connectionAttemptsCount + ".", IsMainSocket ? ScLogger.ModuleType.MainSocket : ScLogger.ModuleType.GameSocket);
						yield return null;
						continue;
					}

					_connectionAttemptsCount = 0;
				}

				if (_socket.connected)
				{
					// Called on every frame while connected; the queue is flushed only once the
					// global state is Authorized.
					_authorizationHandler.Authorize();

					// Отсылаем сообщения. Только тогда когда авторизовались
					if (GlobalManager.Instance.AuthorizationState ==
						AuthorizationHandler.AuthorizationStates.Authorized)
					{
						while (_sendMessages.Count > 0)
						{
							ConnectorMessage mes = _sendMessages.Dequeue();
							SendMessage(mes);
						}
					}
				}

				yield return null;
			}
		}

		public void ForceDisconnect()
		{
			if (_socket == null)
			{
				return;
			}

			_socket.Disconnect();
			IsAutoconnectEnabled = false;
		}

		/// <summary>
		/// Получение сообщения из сокета.
		/// </summary>
		/// <param name="message">message.</param>
		private void OnStringReceived(string message)
		{
			if (MessageReceived != null)
			{
				MessageReceived(this, new ConnectorMessage(message));
			}
		}

		/// <summary>
		/// Вызывается тогда, когда сокет подключается.
		/// </summary>
		private void OnConnect()
		{
            ScLogger.I("Socket is connected", IsMainSocket ? ScLogger.ModuleType.MainSocket : ScLogger.ModuleType.GameSocket);

			if (Connect != null)
			{
				Connect(this);
			}
		}

		/// <summary>
		/// Вызывается тогда, когда сокет отключается.
		/// </summary>
		private void OnDisconnect()
		{
            ScLogger.I("Socket is disconnected", IsMainSocket ? ScLogger.ModuleType.MainSocket : ScLogger.ModuleType.GameSocket);
            if (_socket != null)
            {
                ScLogger.I(_socket.Error);
            }
            if (!ApplicationQuitting.IsQuitting)
            {
                ConcreteAnalyticsEvents.SHDisconnectClient(IsMainSocket);
            }
			
			if (_socket != null)
			{
				_socket.OnConnect -= OnConnect;
				_socket.OnDisconnect -= OnDisconnect;
				_socket.OnTextMessageRecv -= OnStringReceived;
				_socket = null;
			}

			// Messages still queued when the link drops are lost; they are not resent after a
			// reconnect.
			_sendMessages.Clear();

			if (Disconnect != null)
			{
				Disconnect(this);
			}
		}

		/// <summary>
		/// Возвращает текущий сокет.
		/// </summary>
		public WebSocket GetSocket()
		{
			return _socket;
		}		

		/// <summary>
		/// Отправляет сообщение на сервер, если связь установлена.
		/// </summary>
		public void SendMessage(ConnectorMessage message)
		{
            // Messages sent while disconnected are dropped without error; use PostMessage to queue
            // them.
            if (_socket == null || !_socket.connected)
            {
                return;
            }

			_socket.Send(message.StringContent);
			ScLogger.Q(message.StringContent, IsMainSocket ? ScLogger.ModuleType.MainSocket : ScLogger.ModuleType.GameSocket);
		}

		/// <summary>
		/// Грубо говоря, отложенная отправка сообщения.
		/// Используется тогда, когда связь с сервером еще не установлена,
		/// тогда сообщение отправится только после установки связи.
		/// </summary>
		public void PostMessage(ConnectorMessage message)
		{
			// Если связи нет, и сообщений более 10, то сообщение отбрасываем
			if (_socket == null || !_socket.connected)
			{
                // While disconnected the queue can reach 11 messages, since the check is 10 <
                // Count; while connected it has no limit.
                if (10 < _sendMessages.Count)
                {
                    return;
                }
			}

			// Запоминаем сообщения и отправляем их после установки связи и авторизации
			_sendMessages.Enqueue(message);
		}

		/// <summary>
		/// Disconnect. Также очищает все созданные объекты для связи с сервером.
		/// </summary>
		public void Dispose()
		{
			if (_socket != null)
			{
				_socket.Disconnect();
			}

			if (_authorizationHandler != null)
			{
				_authorizationHandler.Unsubscribe();
			}

			UnitySingleton<HelperCoroutine>.Instance.StopCoroutine(_mainCoroutine);
		}
	}
}
