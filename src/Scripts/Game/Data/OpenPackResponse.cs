/*
 * Parses the contents of an opened booster and applies them to the cached user state and card
 * collection. Init accepts each card either as a plain id string or as an object carrying its
 * unique string id, and skips entries in neither form. Perfom spends one booster and hands this
 * response to the available cards, which read OpenCards. It then raises the collection and user
 * state events.
 */
using System.Collections.Generic;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Reply to "in.openbooster": the ids of the cards the booster held. On rc 0 one booster is
    /// spent and the cards join the collection.
    /// </summary>
    public class OpenPackResponse : BaseResponse
    {
        private int _rc;
        private readonly List<string> _openCards = new List<string>();

        public OpenPackResponse()
        {
        }

        public int Rc
        {
            get { return _rc; }
        }

        public List<string> OpenCards
        {
            get { return _openCards; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // A missing rc falls back to 0, which Perfom treats as success.
            json.GetField(ref _rc, "rc", s => _rc = 0);
            // Cleared before parsing, so ids never pile up across repeated Init calls.
            _openCards.Clear();
            JSONObject cards = json[TYPE_KEY_CARDS];
            if (cards != null)
            {
                for (int i = 0; i < cards.Count; i++)
                {
                    if (cards[i].IsString)
                    {
                        _openCards.Add(cards[i].str);
                    }
                    else if (cards[i].HasField(TYPE_KEY_UNIQUE_STRING_ID))
                    {
                        _openCards.Add(cards[i][TYPE_KEY_UNIQUE_STRING_ID].str);
                    }
                }
            }
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new OpenPackResponse();
        }

        public override void Perfom()
        {
            if (_rc != 0)
            {
                return;
            }

            var userState = (UserState)GlobalManager.Instance.Requests["userstate"];
            // The count never goes below 0: with 0 boosters the cards are still added, but nothing
            // is subtracted.
            if (userState.BoostersCount > 0)
            {
                userState.BoostersCount -= 1;
            }
            ((AvailableCards)GlobalManager.Instance.Requests["out.availablecards"]).OpenPack(this);

            // Sent after the collection update, so listeners see the new cards.
            EventsManager.Notify(EventTypes.UserCollectionUpdated);
            EventsManager.Notify(EventTypes.UserstateUpdated, new CustomObject(userState), this);
        }
    }
}
