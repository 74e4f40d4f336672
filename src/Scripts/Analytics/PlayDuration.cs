using Assets.Scripts.Engine;
using Assets.Scripts.Log;
using UnityEngine;

namespace Assets.Scripts.Analytics
{
	/// <summary>
	/// Measures a play session: how long it lasted, how many matches were started and how long
	/// was spent in them. A match counts until the next match starts or the session ends.
	/// </summary>
	public class PlayDuration : UnitySingleton<PlayDuration>
	{
		private float _sessionStart;
		private float _gameStart = -1f;
		private float _timeInGames;
		private int _gamesCount;

		protected override void LateAwake()
		{
			base.LateAwake();
			_sessionStart = Time.unscaledTime;
		}

		public void StartGame()
		{
			CloseGame();
			_gameStart = Time.unscaledTime;
			_gamesCount++;
		}

		public void OnSessionEnd()
		{
			CloseGame();
			ScLogger.I("Session: " + (Time.unscaledTime - _sessionStart).ToString("0") + " s, games: " + _gamesCount + ", in games: " + _timeInGames.ToString("0") + " s", ScLogger.ModuleType.Analytics);
			_sessionStart = Time.unscaledTime;
			_timeInGames = 0f;
			_gamesCount = 0;
		}

		private void CloseGame()
		{
			if (_gameStart >= 0f)
			{
				_timeInGames += Time.unscaledTime - _gameStart;
				_gameStart = -1f;
			}
		}
	}
}
