/*
 * A singleton and IUpdatable that FinalizeTransactionResponse calls with the order id after each
 * finalize reply; its disconnect, finalize and update hooks contain no statements.
 */
using Assets.Dependencies;
using Assets.Scripts.Events;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.BrainWars.Network;
using Assets.Scripts.Engine.BrainWars.Network.Packages;
using Assets.Scripts.Engine.MonoBehaviourSimulation;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Steamworks;
using UnityEngine;

namespace Assets.Scripts.Steam
{
	public class SteamCompletedTxnController : SimpleSingleton<SteamCompletedTxnController>, IUpdatable
	{
		public void OnDisconnect()
		{
		}

		public void FinalizeTransaction(string orderId)
		{
		}
		
		public void UpdateT(float deltaTime)
		{
		}
	}
}
