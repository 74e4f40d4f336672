/*
 * A singleton holding the one purchase transaction in progress. On construction it subscribes to
 * main socket disconnects and clears the transaction then, so a lost connection leaves none
 * active.
 */
using Assets.Dependencies;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Serialization;
using Assets.Scripts.UI.Windows.Popups;
using Assets.Scripts.Utils;
using JetBrains.Annotations;
using UnityEngine;

using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Steam
{
	public class ActiveTransactions : SimpleSingleton<ActiveTransactions>
	{
		public ActiveTransactions()
		{
			GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.MainSocketDisconnect, OnDisconnect);
		}

		private void OnDisconnect(CustomObject unused)
		{
			ActiveTransaction = null;
		}

		public Transaction ActiveTransaction { get; set; }
	}
}
