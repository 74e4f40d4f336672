/*
 * Simulates a game server connection locally for a test scene: every JSON passed to SendJson goes
 * straight back into OnMessageReceived, which parses it through the GlobalManager request registry
 * as if a server had sent it. Subscribe seeds the scene with the prebuilt card list, board state
 * and a random five-card hand from TestGameSceneInit. NextTurn, UpdateHand and both MakeAction
 * overloads build more server-style messages from those same objects. The player's hand is
 * mirrored in GameManager.PlayerHand, and the hand messages are rebuilt from it. Most other
 * controller calls do nothing here.
 */
using System;
using System.Linq;
using Assets.Scripts.Analytics;
using Assets.Scripts.Analytics.Affectors;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Components.GameComponents;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Common;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Exceptions;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Models;
using Assets.Scripts.Game.User;
using Assets.Scripts.Log;
using Assets.Scripts.Social;
using Assets.Scripts.UI.Panels.Game;
using Assets.Scripts.UI.Tutorial;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class TestGameSceneSocketController : SocketControllers.IGameSocketsController
    {
        /// <summary>
        /// Explicit interface implementation that forwards to the private Update, whose body is
        /// empty.
        /// </summary>
        void SocketControllers.IGameSocketsController.Update()
        {
            Update();
        }

        void Start()
        {
        }


        void OnMessageReceived(JSONObject message)
        {
            string type = null;
            // A message without a "type" field leaves type null and is not looked up.
            message.GetField(ref type, "type", s => type = null);
            ScLogger.P(message.ToString(),ScLogger.ModuleType.GameEvent);

            IResponse response;
            // The type is the key into the GlobalManager request registry. An unknown or missing
            // type is only logged, and nothing is performed or queued.
            if (type != null && SimpleSingleton<GlobalManager>.Instance.Requests.ContainsKey(type))
            {
                // Create parses the message into a new response, using the entry registered for
                // this type.
                response = SimpleSingleton<GlobalManager>.Instance.Requests[type].Create(message);

                // For every type except boardstate, the parsed response replaces the registry
                // entry. Later lookups, such as the out.availablecards cast in Subscribe,
                // therefore read the most recently received data.
                if (type != "boardstate") //refuse too long lists updates
                    SimpleSingleton<GlobalManager>.Instance.Requests[type] = response;

                // Messages responses run at once. Every other response goes into the GameManager
                // queue to run later.
                if (response is Messages)
                    response.Perfom();
                else 
                    NoSingleton<GameManager>.Instance.EnqueueMessage(response);
            }
            else
            {
                ScLogger.E("Unknown response type: " + type, ScLogger.ModuleType.GameEvent);
            }

            ScLogger.P("Request executed",ScLogger.ModuleType.GameEvent);
        }

        /// <summary>
        /// Always returns true, so callers are never blocked from interacting.
        /// </summary>
        public bool InteractionEnabled()
        {
            return true;
        }

        /// <summary>
        /// Sends the card list and the board state first, then builds the hand. The hand loop reads
        /// the AvailableCards entry from the registry, so it depends on that entry being in place
        /// by then.
        /// </summary>
        public void Subscribe()
        {
            SendJson(NoSingleton<TestGameSceneInit>.Instance.AllCardsJsonObject);
            SendJson(NoSingleton<TestGameSceneInit>.Instance.BoardstateJsonObject);
            JSONObject hand = NoSingleton<TestGameSceneInit>.Instance.CardsOnHandJsonObject;
           var cards = (AvailableCards) SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"];
            for (int i = 0 ; i < 5 ; i++) 
            {
                // Random.Range with int bounds excludes the upper bound, so any card in the list
                // can be picked and repeats are possible. An empty card list makes the index
                // throw.
                var backup = cards.CardsList[UnityEngine.Random.Range(0, cards.CardsList.Count)].ResponseJson;
                // Appends a random number from 0 to 15504 to the id, so "abc" might become
                // "abc742". Repeated picks of the same card therefore usually get distinct ids.
                backup.SetField("id", backup["id"].str + UnityEngine.Random.Range(0, 15505));
                hand["cards"].Add(backup);
                // The same JSON is also parsed through the card request into a Card, so
                // GameManager.PlayerHand matches the hand message sent below.
                var tmp = (Card)SimpleSingleton<GlobalManager>.Instance.Requests["card"].Create(backup);
                NoSingleton<GameManager>.Instance.PlayerHand.Add(tmp);
            }
            SendJson(hand);
        }

        public void Subscribe(Connector connector)
        {
        }

        public void Unsubscribe()
        {

        }

        public void OnDisconnect(object sender)
        {
        }

        public void ConnectGame()
        {
        }

        public void StartGame()
        {
        }

        public void Surrender()
        {
        }

        public void SelectStartHand()
        {
        }

        public void StopSearch()
        {
        }

        /// <summary>
        /// Simulates drawing one card. It sends a messages batch holding a pull-card message with
        /// one random card, then a hand message listing every card already in PlayerHand followed
        /// by the new one. The new card is added to PlayerHand before that hand message goes out.
        /// </summary>
        public void NextTurn()
        {
            var cards = (AvailableCards) SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"];
            var messages = NoSingleton<TestGameSceneInit>.Instance.MessagesJsonObject;
            var pull = NoSingleton<TestGameSceneInit>.Instance.PullCardJsonObject;
            var backup = cards.CardsList[UnityEngine.Random.Range(0, cards.CardsList.Count)];
            // Uses the same random id suffix as Subscribe.
            backup.ResponseJson.SetField("id", backup.ResponseJson["id"].str + UnityEngine.Random.Range(0, 15505));
            pull["cards"].Add(backup.ResponseJson);
            messages["messages"].Add(pull);
            SendJson(messages);

            var hand = NoSingleton<TestGameSceneInit>.Instance.CardsOnHandJsonObject;
            for (int i = 0; i < NoSingleton<GameManager>.Instance.PlayerHand.Count; i++)
            {
                hand["cards"].Add(NoSingleton<GameManager>.Instance.PlayerHand[i].ResponseJson);
            }
            hand["cards"].Add(backup.ResponseJson);
            NoSingleton<GameManager>.Instance.PlayerHand.Add(Card.FromCompressedCard(backup));
            SendJson(hand);
        }

        public void PutCard(int index)
        {
        }

        public void PutCard(string card, int placePosition)
        {

        }

        public void PutCard(string cardId, int placePosition, int choice)
        {

        }

        public void PutCard(string cardId, int placePosition, int choice, string target, string realId)
        {

        }

        /// <summary>
        /// Resends the hand message built from each card in GameManager.PlayerHand, in hand order.
        /// </summary>
        void UpdateHand()
        {
            var hand = NoSingleton<TestGameSceneInit>.Instance.CardsOnHandJsonObject;
            for (int i = 0; i < NoSingleton<GameManager>.Instance.PlayerHand.Count; i++)
            {
                hand["cards"].Add(NoSingleton<GameManager>.Instance.PlayerHand[i].ResponseJson);
            }
            SendJson(hand);
        }

        public void PutCard(string card, int placePosition, string abilityTarget)
        {
            
        }

        /// <summary>
        /// Simulates an ability that deploys a random unit card. The from argument must parse as an
        /// integer (int.Parse throws otherwise) and becomes the x of the target cell; y is fixed at
        /// 0.
        /// </summary>
        public void MakeAction(string from)
        {
            int x = int.Parse(@from);
            var cards = (AvailableCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"];
            // Only cards whose CardType is "unit" qualify. If none do, the index below throws.
            var lst=cards.CardsList.FindAll(s => s.CardType == "unit");
            var rand = UnityEngine.Random.Range(0, lst.Count);
            var activated = NoSingleton<TestGameSceneInit>.Instance.ActivatedJsonObject;
            activated.AddField("card", lst[rand].ResponseJson);
            var messages = NoSingleton<TestGameSceneInit>.Instance.MessagesJsonObject;
            var deploy = NoSingleton<TestGameSceneInit>.Instance.DeployJsonObject;
            // The deployed unit gets a fresh GUID as its id, so each deployment is distinct even
            // when the same card is chosen.
            deploy.AddField("unit", Unit.CreateFromCard(lst[rand].ResponseJson, Guid.NewGuid().ToString()));
            deploy["_to"].SetField("y",0);
            deploy["_to"].SetField("x", x);
            deploy.SetField("source","ability");
            messages["messages"].Add(deploy);
            SendJson(messages);
        }

        /// <summary>
        /// Simulates the server reply to a targeted action: an attack from TargetFrom to TargetTo,
        /// then a damage message of fixed power 3 on TargetTo, sent together in one messages batch.
        /// </summary>
        public void MakeAction(AvailableAction action, string signature)
        {
            var messages = NoSingleton<TestGameSceneInit>.Instance.MessagesJsonObject;
            //test targeting
            {
                var attack = new JSONObject();
                attack.AddField("_from", action.TargetFrom);
                attack.AddField("_to", action.TargetTo);
                attack.AddField("type", "attack");
                messages["messages"].Add(attack);
                var damage = new JSONObject();
                damage.AddField("type", "damage");
                damage.AddField("target", action.TargetTo);
                damage.AddField("power", 3);
                messages["messages"].Add(damage);
            }
            SendJson(messages);
        }

        public void Ping()
        {
        }

        public void DisconnectSocket()
        {
        }

        public void CloseGameConnection()
        {
        }

        public void SendEmote(string id)
        {
        }

        public void TutorialNextStep()
        {

        }

        public void SelectCard(string id)
        {
        }

        /// <summary>
        /// Loops the outgoing message back as an incoming one, so everything sent is handled
        /// synchronously within this call.
        /// </summary>
        public void SendJson(JSONObject jsonObject)
        {
            OnMessageReceived(jsonObject);
        }


        public void SentEnemyTacticTargetEvent(string p1, string p2)
        {
            
        }

        public void SentEnemyUnitTargetEvent(string p1, string p2)
        {
        
        }


        void Update()
        {

        }
    }
}
