/*
 * Server message carrying the player's opening cards. Init builds the card list through the
 * factory registered under the cards key. Perfom asks for a start-hand selection when no cards
 * came. Otherwise it shows the hand and, when the hand is no longer changeable, logs each card to
 * match statistics. IsReadyForPerform holds the message back while a global hyperspace effect
 * plays, and GetTime gives the scaled wait that follows.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Game.Data
{
	public class StartHand : BaseResponse
	{
		private CardsList _cardsList;
		private int _index;
		private bool _isChangeable;

		public List<Card> CardsList
		{
			get { return _cardsList.List; }
		}
		public int Index
		{
			get { return _index; }
		}
		public bool IsChangeable
		{
			get { return _isChangeable; }
		}
		/// <summary>
		/// The message is ready when no hyperspace effect instance exists, or when the existing one
		/// has stopped playing.
		/// </summary>
		public override bool IsReadyForPerform()
		{
			return !GlobalHyperspaceEffect.HasInstance() || !GlobalHyperspaceEffect.Instance.IsPlaying();
		}
		public override Game.Interfaces.IResponse Init(JSONObject json)
		{
			var cardsJson = json[BaseResponse.TYPE_KEY_CARDS];
			_cardsList = (CardsList) GlobalManager.Instance.Requests[BaseResponse.TYPE_KEY_CARDS].Create(cardsJson);
			// Missing fields fall back to index 0 and a changeable hand.
			json.GetField(ref _index, BaseResponse.TYPE_KEY_INDEX, s =>
			{
				_index = 0;
			});
			json.GetField(ref _isChangeable, BaseResponse.TYPE_KEY_CHANGEABLE, s =>
			{
				_isChangeable = true;
			});
			json.GetField(ref _type, BaseResponse.TYPE_KEY_TYPE, s =>
			{
				_type = null;
			});
			return this;
		}
		public override Game.Interfaces.IResponse CreateInstance()
		{
			return new StartHand();
		}
		public override void Perfom()
		{
			if (_cardsList == null || CardsList.Count == 0)
			{
				NoSingleton<GameManager>.Instance.ConnectionHandler.SelectStartHand();
				return;
			}
			
			NoSingleton<GameManager>.Instance.ShowStartHand();
			if (_cardsList != null && !_isChangeable)
			{
				foreach (var c in _cardsList.List)
				{
					// The local hero is Heroes[PlayerIndex] and the opponent is Heroes[1 -
					// PlayerIndex]; for example, PlayerIndex 1 gives opponent index 0.
					MatchStatistics.Instance.PullCard(c, NoSingleton<GameManager>.Instance.BoardState.Heroes[
						NoSingleton<GameManager>.Instance.PlayerIndex].HpStat,
						NoSingleton<GameManager>.Instance.BoardState.Heroes[1 - NoSingleton<GameManager>.Instance.PlayerIndex].HpStat);
				}
			}
		}
		public override float GetTime()
		{
			// Zero when there is no list or it is empty, otherwise the game's TimeScaler.
			return _cardsList != null ? CardsList.Count > 0 ? NoSingleton<GameManager>.Instance.TimeScaler : 0 : 0;
		}
	}
}
