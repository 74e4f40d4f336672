using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Game.SocketControllers
{
	/// <summary>
	/// The match's connection: the live game room, a spectated game, a replay or the offline
	/// simulator. The game manager sends every player move through it.
	/// </summary>
	public interface IGameSocketsController
	{
		/// <summary>
		/// False for spectators and replays, whose moves are never sent.
		/// </summary>
		bool InteractionEnabled();

		void Subscribe();

		void Unsubscribe();

		void ConnectGame();

		void StartGame();

		void StopSearch();

		void Surrender();

		void SelectStartHand();

		void NextTurn();

		void PutCard(string cardId, int placePosition);

		void PutCard(string cardId, int placePosition, int choice);

		void PutCard(string cardId, int placePosition, int choice, string target, string realId);

		void PutCard(string cardId, int placePosition, string abilityTarget);

		void MakeAction(AvailableAction action, string signature);

		void SelectCard(string id);

		/// <summary>Sends one of the commander's phrases to the opponent.</summary>
		void SendEmote(string id);

		void SendJson(JSONObject jsonObject);

		void SentEnemyTacticTargetEvent(string from, string to);

		void SentEnemyUnitTargetEvent(string from, string to);

		void Ping();

		/// <summary>
		/// Called every frame to handle what has arrived.
		/// </summary>
		void Update();

		void CloseGameConnection();
	}
}
