/*
 * Keeps the pack table in step with shared state rather than with call results. Init subscribes to
 * three events and notes which open-booster response is already present. A click hands this
 * controller to the open-booster command. The BoosterOpeningStarted event marks an opening as
 * pending, and Update then polls GlobalManager.Requests until a different response object appears,
 * which it turns into card tiles. BoosterClaimed destroys those tiles. Init must run before clicks
 * or events do anything, and OnDestroy removes the subscriptions Init made.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Prefabs;
using Assets.Scripts.UI.Core.ButtonCommands;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.BoosterOpener
{
    /// <summary>
    /// The pack table of the booster opener: shows how many boosters are left, asks the server to open
    /// one when the pack is clicked, lays out the cards the server sent and clears them when they are
    /// claimed.
    /// </summary>
    public class PackSceneController : MonoBehaviour
    {
        /// <summary>
        /// Key in GlobalManager.Requests under which Update looks for the open-booster response.
        /// </summary>
        private const string OPEN_BOOSTER_REQUEST = "out.openbooster";

        public PackShirt Pack;
        public Text BoostersCountText;
        public Transform CardsAnchor;
        public GameObject ClaimNode;
        public float CardsSpacing = 260f;

        private IEventsManager _eventsManager;
        private IButtonCommandsStorage _commandsStorage;
        private readonly List<GameObject> _openedCards = new List<GameObject>();
        private bool _isOpening;
        /// <summary>
        /// The response already handled. It is compared by reference, so only a new object counts
        /// as a fresh answer.
        /// </summary>
        private JSONObject _lastOpenedJson;

        /// <summary>
        /// A booster can be opened while the player has one, no opening is pending and the cards of
        /// the previous one are claimed.
        /// </summary>
        public bool IsBoosterCanBeOpened
        {
            get { return !_isOpening && _openedCards.Count == 0 && BoostersCount() > 0; }
        }

        public void Init(IEventsManager eventsManager, IButtonCommandsStorage commandsStorage)
        {
            _eventsManager = eventsManager;
            _commandsStorage = commandsStorage;
            _eventsManager.Subscribe(EventTypes.BoosterOpeningStarted, OnBoosterOpeningStarted);
            _eventsManager.Subscribe(EventTypes.BoosterClaimed, OnBoosterClaimed);
            _eventsManager.Subscribe(EventTypes.UserstateUpdated, OnUserstateUpdated);
            if (Pack != null)
            {
                Pack.PackSceneController = this;
            }
            // Snapshot taken so that a response left from an earlier opening is not read as the
            // answer to the next one.
            _lastOpenedJson = OpenBoosterPrototype() != null ? OpenBoosterPrototype().ResponseJson : null;
            UpdateView();
        }

        public void OnBoosterClick()
        {
            if (_commandsStorage == null)
            {
                return;
            }
            _commandsStorage.Execute(ButtonCommandTypes.OpenBoosterRequest, new CustomObject(new BoosterOpenerContext(this)));
        }

        private void OnDestroy()
        {
            if (_eventsManager == null)
            {
                return;
            }
            _eventsManager.Unsubscribe(EventTypes.BoosterOpeningStarted, OnBoosterOpeningStarted);
            _eventsManager.Unsubscribe(EventTypes.BoosterClaimed, OnBoosterClaimed);
            _eventsManager.Unsubscribe(EventTypes.UserstateUpdated, OnUserstateUpdated);
        }

        /// <summary>
        /// The server's answer reaches the handler prototype kept under "out.openbooster": a new
        /// message there while an opening is pending carries the cards of this booster (none when
        /// the server refused).
        /// </summary>
        private void Update()
        {
            if (!_isOpening)
            {
                return;
            }
            IResponse prototype = OpenBoosterPrototype();
            // The same object as last time means the server has not answered yet, so polling
            // continues on the next frame.
            if (prototype == null || prototype.ResponseJson == null || ReferenceEquals(prototype.ResponseJson, _lastOpenedJson))
            {
                return;
            }
            _lastOpenedJson = prototype.ResponseJson;
            // Cleared before parsing, so a refused or unreadable answer still ends the pending
            // state and the pack can be clicked again.
            _isOpening = false;
            // A new instance is built from the prototype and fed the JSON. Cards are shown only
            // when the cast succeeds and Rc is 0.
            OpenPackResponse opened = ((BaseResponse)prototype).CreateInstance().Init(_lastOpenedJson) as OpenPackResponse;
            if (opened != null && opened.Rc == 0)
            {
                ShowCards(opened.OpenCards);
            }
            UpdateView();
        }

        private void ShowCards(IEnumerable<string> cardIds)
        {
            List<ICard> cards = new List<ICard>();
            foreach (string cardId in cardIds)
            {
                // Unknown ids are skipped, so the layout below centres only the cards that were
                // found.
                ICard card = CardUtils.FindCardById(cardId);
                if (card != null)
                {
                    cards.Add(card);
                }
            }
            Transform anchor = CardsAnchor != null ? CardsAnchor : transform;
            // The row is centred on the anchor. With 3 cards and spacing 260, x starts at -260 and
            // steps through 0 to 260. With 1 card x is 0, and with none the loop below does
            // nothing.
            float x = -(cards.Count - 1) * CardsSpacing / 2f;
            foreach (ICard card in cards)
            {
                GameObject cardObject = PrefabUtils.CreateCanvasCard(card).transform.gameObject;
                // Passing false keeps the card's local values instead of its world position;
                // position and scale are then set explicitly.
                cardObject.transform.SetParent(anchor, false);
                cardObject.transform.localPosition = new Vector3(x, 0f, 0f);
                cardObject.transform.localScale = Vector3.one;
                _openedCards.Add(cardObject);
                x += CardsSpacing;
            }
        }

        private void OnBoosterOpeningStarted(CustomObject data)
        {
            _isOpening = true;
            UpdateView();
        }

        private void OnBoosterClaimed(CustomObject data)
        {
            foreach (GameObject card in _openedCards)
            {
                // Tiles already destroyed elsewhere compare equal to null in Unity and are
                // skipped.
                if (card != null)
                {
                    Destroy(card);
                }
            }
            // An empty list lets IsBoosterCanBeOpened pass again and makes UpdateView show the
            // pack.
            _openedCards.Clear();
            UpdateView();
        }

        private void OnUserstateUpdated(CustomObject data)
        {
            UpdateView();
        }

        private void UpdateView()
        {
            int count = BoostersCount();
            if (BoostersCountText != null)
            {
                BoostersCountText.text = string.Empty + count;
            }
            if (Pack != null)
            {
                // The pack is hidden when no boosters are left or while opened cards still lie on
                // the table.
                Pack.gameObject.SetActive(count > 0 && _openedCards.Count == 0);
            }
            if (ClaimNode != null)
            {
                // The claim node is shown only while there are cards to claim.
                ClaimNode.SetActive(_openedCards.Count > 0);
            }
        }

        private static int BoostersCount()
        {
            IResponse response;
            // A missing or differently typed userstate entry counts as zero boosters, which hides
            // the pack.
            if (!SimpleSingleton<GlobalManager>.Instance.Requests.TryGetValue("userstate", out response) || !(response is UserState))
            {
                return 0;
            }
            return ((UserState)response).BoostersCount;
        }

        private static IResponse OpenBoosterPrototype()
        {
            IResponse response;
            // TryGetValue leaves the result null when the key is absent, so callers check for
            // null.
            SimpleSingleton<GlobalManager>.Instance.Requests.TryGetValue(OPEN_BOOSTER_REQUEST, out response);
            return response;
        }
    }
}
