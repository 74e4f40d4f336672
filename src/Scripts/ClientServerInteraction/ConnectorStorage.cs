using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Engine;
using Assets.Scripts.Log;

namespace Assets.Scripts.ClientServerInteraction
{
	/// <summary>
	/// Храним несколько сокетов для подключения к разным серверам.
	/// </summary>
	public class ConnectorStorage : SimpleSingleton<ConnectorStorage>
	{
		public delegate void StorageModifiedDelegate(object sender, string url);
		public event StorageModifiedDelegate ConnectorAdded;
		public event StorageModifiedDelegate ConnectorRemoved;

		/// <summary>
		/// One connector per URL; adding with an existing key replaces the entry without disposing
		/// the old one.
		/// </summary>
		private readonly Dictionary<string, Connector> _connectors = new Dictionary<string, Connector>();

		/// <summary>
		/// Creates an autoconnecting non-main connector if the URL has none yet.
		/// </summary>
		public void PostMessage(string url, ConnectorMessage message)
		{
			GetConnector(url).PostMessage(message);
		}

		public int Count { get { return _connectors.Count; } }

		/// <summary>
		/// Добавляем новый сокет в сторадж.
		/// </summary>
		/// <param name="url">Адрес по которому будет доступен сокет.</param>
        /// <param name="autoconnect"></param>
		/// <param name="isMainConnector">Флаг, указывает, что это главный сокет.</param>
		private void AddConnector(string url, bool autoconnect, bool isMainConnector = false)
		{
			_connectors[url] = new Connector(url, autoconnect, isMainConnector);
			OnConnectorAdded(this, url);
		}

		/// <summary>
		/// Закрывает все имеющиеся сокеты.
		/// </summary>
		public void RemoveAll()
		{
			var urlList = new List<string>();
			foreach (var item in _connectors)
			{
				urlList.Add(item.Key);
			}

			// Keys are copied first because RemoveConnector changes the dictionary while it is
			// being iterated.
			foreach (var item in urlList)
			{
				RemoveConnector(item);
			}
		}
	
		/// <summary>
		/// Удаляет сокет для соотвествующего параметра url.
		/// </summary>
		/// <param name="url">Url.</param>
		public void RemoveConnector(string url)
		{
			if (_connectors.ContainsKey(url))
			{
				// Listeners are told before the socket closes, so they can still reach the
				// connector by URL.
				OnConnectorRemoved(this, url);
				if (_connectors[url].GetSocket() != null)
				{
					_connectors[url].GetSocket().Close(HTTP.WebSocket.CloseEventCode.CloseEventCodeNormalClosure, "Close connection");
				}
				_connectors[url].Dispose();
				_connectors.Remove(url);
			}
		}

		/// <summary>
		/// Возвращает сокет для заданного url. Если сокета нет, то он создается.
		/// </summary>
		public Connector GetConnector(string url)
		{
			if (!_connectors.ContainsKey(url))
			{
				AddConnector(url, true);
			}


			return _connectors[url];			
		}

		public bool HasConnector(string url)
		{
			return _connectors.ContainsKey(url);
		}



		/// <summary>
		/// Возвращает главный сокет для заданного url. Если сокета нет, то он создается.
		/// </summary>
		public Connector GetMainConnector(string url)
		{
			// If the URL already has a non-main connector, it is returned as is and does not
			// become the main one.
			if (!_connectors.ContainsKey(url))
			{
				AddConnector(url, true, true);
			}

			return _connectors[url];
		}

		/// <summary>
		/// Возвращает все подключенные сокеты.
		/// </summary>
		public IEnumerable<Connector> GetActiveConnectors()
		{
			// Returns a snapshot list; connectors that connect or drop later are not reflected in
			// it.
			return _connectors.Values.ToList().Where(connector => connector.IsConnected).ToList();
		}

		private void OnConnectorAdded(object sender, string url)
		{
			if (ConnectorAdded != null)
			{
                ConnectorAdded(sender, url);
                // Only logged when a listener is subscribed; the entry is already stored, so
                // GetConnector here never creates one.
                ScLogger.I("Connector added: " + url, GetConnector(url) != null && !GetConnector(url).IsMainSocket ? ScLogger.ModuleType.GameSocket : ScLogger.ModuleType.MainSocket);
			}
		}

		public void OnConnectorRemoved(object sender, string url)
		{
			if (ConnectorRemoved != null)
			{
				ConnectorRemoved(sender, url);
			}
		}
	}
}
