/*
 * Handles the server's notice that a card was played by either player. Init builds the card when
 * the message carries one. Perfom plays sound and background effects for the card, records
 * statistics when the local player played it, and shows a context hint when no card was sent. It
 * always forwards the card, which may be null, to the card activation controller.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Game.Data
{
    public class CardActivateAction : GameAction
    {
        Card _card;
        int _index;

        public CardActivateAction()
        {
        }

        public override IResponse Init(JSONObject json)
        {
            // A null card field leaves _card null, which Perfom handles by showing a context hint
            // instead of card-specific effects.
            if (!json["card"].IsNull)
            {
                _card = (Card)SimpleSingleton<GlobalManager>.Instance.Requests["card"].Create(json["card"], false);
            }
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            // Index of the player who played the card, compared with the local player index in
            // Perfom.
            json.GetField(ref _index, TYPE_KEY_INDEX, s => { _index = 0; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new CardActivateAction();
        }

        public override void Perfom()
        {
            if (_card != null && _card.IsSpell)
            {
                UnitySingleton<AudioStorage>.Instance.PlayTacticActivationSound(_card.StringId);
            }

            if (_card != null)
            {
                if (_card.IsSpell || _card.IsWeapon)
                {
                    NoSingleton<GameManager>.Instance.PlayBgEffects("deploy",
                        new ParamsDictionary().AddParam("trigger_type", "deploy").AddParam(TYPE_KEY_CARDID, _card.StringId));
                }
            }

            // Statistics are kept only for the local player's cards. The opponent's hero is in the
            // other slot; for example, with PlayerIndex 0 the heroes at slots 0 and 1 give the
            // player's own health and the enemy's health.
            if (_card != null && _index == NoSingleton<GameManager>.Instance.PlayerIndex)
            {
                SimpleSingleton<MatchStatistics>.Instance.UseCard(_card, NoSingleton<GameManager>.Instance.BoardState.StepNumber,
                    NoSingleton<GameManager>.Instance.BoardState.Heroes[NoSingleton<GameManager>.Instance.PlayerIndex].HpStat,
                    NoSingleton<GameManager>.Instance.BoardState.Heroes[1 - NoSingleton<GameManager>.Instance.PlayerIndex].HpStat);
            }

            if (_card == null)
            {
                NoSingleton<GameManager>.Instance.ContextHelper.ShowContextHelp(ContextHelpType.SimplePhrase, ContextHelpMessageType.CypherPlayed, CustomObject.Empty);
            }

            // Called in every case, including when the card is null.
            NoSingleton<GameManager>.Instance.CardActivationController.OnCardActivation(_card);
        }

        public override string GetDescription()
        {
            return "Card played: " + _card;
        }

        public override string GetSoundKey()
        {
            return null;
        }


        public override string GetCardId()
        {
            return _card != null ? _card.StringId : null;
        }
    }
}
