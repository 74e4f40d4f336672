/*
 * Reads a raid collection reply: its result code, its type and, only when the code is 0 and a deck
 * object is present, a deck built by the handler registered under the deck key. Perfom then gives
 * that deck to the raid manager for code 0, or sets the raid back to not started for code 1; any
 * other code changes nothing.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends
{
    /// <summary>
    /// The raid deck. rc 0 hands it to the raid manager; rc 1 means no raid is running.
    /// </summary>
    public class GetRaidCollectionResponse : BaseResponse
    {
        private int _rc;
        private Deck _deck;

        public Deck Deck
        {
            get { return _deck; }
        }

        public override IResponse Init(JSONObject json)
        {
            // A missing rc reads as -1, which Perfom ignores.
            json.GetField(ref _rc, "rc", s => _rc = -1);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            JSONObject deck = json[TYPE_KEY_DECK];
            _deck = _rc == 0 && deck != null && !deck.IsNull
                ? (Deck)SimpleSingleton<GlobalManager>.Instance.Requests[TYPE_KEY_DECK].Create(deck, true)
                : null;
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new GetRaidCollectionResponse();
        }

        public override void Perfom()
        {
            switch (_rc)
            {
                case 0:
                    if (_deck != null)
                    {
                        SimpleSingleton<RaidManager>.Instance.Deck = _deck;
                    }
                    break;
                case 1:
                    SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.NotStarted;
                    break;
            }
        }
    }
}
