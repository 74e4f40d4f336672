/*
 * Runs a tutorial match offline: instead of using a socket, it loads JSON steps from Resources and
 * passes them to GlobalManager.SelfRequest as if they came from a server. ConnectGame must run
 * first because it fills TutorialSteps. StartGame then sends steps 1 to 6 in order, patching step
 * 4's cards and step 6's players and ranks. SelectStartHand swaps the chosen cards, locks the hand
 * and sends step 8, and Update keeps resending step 5. Most of the other interface members have
 * empty bodies.
 */
using System.Collections.Generic;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Ui;
using Assets.Scripts.UI.SceneContollers.Game;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.SocketControllers
{
    public class MuliganSocketController : SimpleSingleton<MuliganSocketController>, IGameSocketsController
    {
		public bool IsTutorialActive;
		public List<JSONObject> TutorialSteps = new List<JSONObject>();
		public string TutorialJsonPath = "Tutorial/1";
	    
		float _timer = 0;

        public bool InteractionEnabled()
        {
            return true;
        }

        public void Subscribe()
        {
            
        }

        public void Subscribe( Connector connector )
        {
            
        }

        public void Unsubscribe()
        {
 
        }

        public void OnDisconnect( object sender )
        {

        }

        public void ConnectGame()
        {
			// Step indices follow the order in which Resources.LoadAll returns the assets found
			// under TutorialJsonPath.
			foreach (var item in Resources.LoadAll<TextAsset>(TutorialJsonPath))
			{
				TutorialSteps.Add(new JSONObject(item.text, -2, false, false));
			}
			
			GlobalManager.Instance.SelfRequest(TutorialSteps[0]);
		}

        public void StartGame()
        {
            
		        GlobalManager.Instance.SelfRequest(TutorialSteps[1]);
	        
		        GlobalManager.Instance.SelfRequest(TutorialSteps[2]);
		        GlobalManager.Instance.SelfRequest(TutorialSteps[3]);
				var step4 = TutorialSteps[4];
				var cards = new JSONObject();

				// The first four cards are replaced by random picks with the filter {"0","1"}.
				// Random.Range on ints excludes its upper bound, so Range(1, 3) yields 1 or 2 and
				// Range(2, 3) always yields 2. The fifth card is kept from the file.
				cards.Add(Card.JsonFromCompressedCard(AvailableCards.Instance.GetRandomCardWithFilters(7, new[] { "0", "1" })));
				cards.Add(Card.JsonFromCompressedCard(AvailableCards.Instance.GetRandomCardWithFilters(Random.Range(1, 3), new[] { "0", "1" })));
				cards.Add(Card.JsonFromCompressedCard(AvailableCards.Instance.GetRandomCardWithFilters(8, new[] { "0", "1" })));
				cards.Add(Card.JsonFromCompressedCard(AvailableCards.Instance.GetRandomCardWithFilters(Random.Range(2, 3), new[] { "0", "1" })));
				cards.Add(step4["cards"][4]);

				// SetField changes the stored step itself, so SelectStartHand later starts from
				// this same random hand.
				step4.SetField("cards", cards);
				GlobalManager.Instance.SelfRequest(TutorialSteps[4]);
				GlobalManager.Instance.SelfRequest(TutorialSteps[5]);
		        // The step at index 6 gets two entries each for players and ranks: a fixed first
		        // entry with rank 1, then the user's name and rank from the cached "userstate"
		        // request.
		        var step7 = TutorialSteps[6];
		        var names = new JSONObject();
		        names.Add("Michael");

		        names.Add(((UserState)GlobalManager.Instance.Requests["userstate"]).Name);
		        var ranks = new JSONObject();
		        ranks.Add(1);
		        ranks.Add(((UserState)GlobalManager.Instance.Requests["userstate"]).Rank);
		        step7.SetField("rank", ranks);
		        step7.SetField("players", names);

		        GlobalManager.Instance.SelfRequest(TutorialSteps[6]);


    }

        public void Surrender() {}

        /// <summary>
        /// Each position of step 4 whose index is in StartHandIndexList gets a new random card, and
        /// the rest are kept. For example, {0,2} over five cards replaces positions 0 and 2, then
        /// appends "neut_t_Initiative", giving six cards. An empty list leaves the cards unchanged
        /// and adds nothing.
        /// </summary>
        public void SelectStartHand()
        {
			var step4 = TutorialSteps[4];
			var cards = new JSONObject();

			if (NoSingleton<GameManager>.Instance.StartHandIndexList.Count > 0)
			{
				for (var i = 0; i < step4["cards"].Count; i++)
				{
					var isFound = false;

					foreach (var cardIndex in NoSingleton<GameManager>.Instance.StartHandIndexList)
					{
						if (cardIndex == i)
						{
							cards.Add(Card.JsonFromCompressedCard(AvailableCards.Instance.GetRandomCardWithFilters(Random.Range(1, 3), new[] { "0", "1" })));
							isFound = true;
						}
					}

					if (!isFound)
					{
						cards.Add(step4["cards"][i]);
					}
				}

				cards.Add(Card.JsonFromCompressedCard(AvailableCards.Instance.FindCardById("neut_t_Initiative")));

				step4.SetField("cards", cards);
			}

			// The hand is marked as not changeable whether or not any card was swapped.
			step4.SetField("changeable", false);

			GlobalManager.Instance.SelfRequest(TutorialSteps[4]);


			// Step 8 gets the same two-entry players and rank patch as the step at index 6 in
			// StartGame.
			var step8 = TutorialSteps[8];

			var names = new JSONObject();
			names.Add("Michael");

			names.Add(((UserState)GlobalManager.Instance.Requests["userstate"]).Name);

			step8.SetField("players", names);

			var ranks = new JSONObject();
			ranks.Add(1);

			ranks.Add(((UserState)GlobalManager.Instance.Requests["userstate"]).Rank);

			step8.SetField("rank", ranks);

			GlobalManager.Instance.SelfRequest(TutorialSteps[8]);
		}

        public void StopSearch() {}

        public void NextTurn() 
		{		
		}

        public void PutCard( int index)
		{
		}

        public void PutCard( string cardId, int placePosition)
        {
		}
	   
        public void PutCard( string cardId, int placePosition, int choice) {}
        public void PutCard( string cardId, int placePosition, int choice, string target, string realId ) {}
        public void PutCard( string cardId, int placePosition, string abilityTarget ) {}
      
        public void MakeAction( string from ) {}

        public void MakeAction(AvailableAction action, string signature = null) {}

        public void Ping()
		{
		}

        public void DisconnectSocket() {		}

        public void CloseGameConnection() {  }

        public void Update () {
			// _timer is reset after each send, so step 5 is sent again at most once per second.
			_timer += Time.deltaTime;
			if (_timer > 1f)
			{
				_timer = 0f;
				GlobalManager.Instance.SelfRequest(TutorialSteps[5]);
			}
        }

        public void SendEmote(string id) {}

        public void SelectCard(string id) {}
        public void SendJson(JSONObject jsonObject) {}
        public void SentEnemyTacticTargetEvent(string templateId, string cardId) {}
        public void SentEnemyUnitTargetEvent(string templateId, string cardId) {}
    }
}
