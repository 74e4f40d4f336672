/*
 * Represents one card instance by combining catalog data with per-instance values from the server.
 * A card is built either from a catalog CompressedCard with FromCompressedCard or from a JSON
 * message with Init, which looks up the catalog entry by its unique string id. Name, type, group
 * and quality come from the catalog entry. Id, costs, attack, health, description parameters,
 * targets, effects and choice cards come from the instance JSON when it carries them. Choice cards
 * are built recursively through the "card" factory and point back to their parent.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Game.Data
{
    public class Card : BaseResponse
    {
        /// <summary>
        /// Catalog entry for this card; the getters that read it without a null check need it to be
        /// set.
        /// </summary>
        CompressedCard _cardInfo;
        ParametrizedString _description;
        string _id;
        string _stringId;
        string _stringParentId;
        string _cardType;
        string _comboGlow;
        int _manaCost;
        int _energyCost;
        int _health;
        int _attack;

        /// <summary>
        /// Stays null unless the JSON carries a non-null targets array.
        /// </summary>
        List <string> _targetsList;
        List <Effect> effectsList = new List<Effect>();
        List <Card> choiseList = new List<Card>();
 
        public Card() { }

        private Card(ParametrizedString description, string id, int mana, int atk, int hp, string stringId)
        {
            _description = description;
            _id = id;
            _attack = atk;
            _health = hp;
            _manaCost = mana;
            _stringId = stringId;
        }

        public string ParentId { get; set; }

        public int ParentIndex { get; set; }

        /// <summary>
        /// Copies the catalog values and keeps the catalog entry and its JSON, so every
        /// catalog-backed getter works on the result.
        /// </summary>
        public static Card FromCompressedCard(CompressedCard c)
        {
            Card card = new Card(c.ParametrizedDescriptionString, c.Id, c.ManaCost, c.Attack, c.Health, c.StringId);
            card.ResponseJson = c.ResponseJson;
            card._cardInfo = c; 
            return card;
        }

        /// <summary>
        /// Builds a minimal card JSON for a catalog card: type, unique string id and mana cost,
        /// with description, combo and targets written as explicit nulls.
        /// </summary>
        public static JSONObject JsonFromCompressedCard(CompressedCard c)
        {
            JSONObject json = new JSONObject();
            json.AddField(TYPE_KEY_TYPE, "card");
            json.AddField("uniquestringid", c.StringId);
            json.AddField(TYPE_KEY_ID, TYPE_KEY_ID);
            json.AddNullField(TYPE_KEY_DESCRIPTION);
            json.AddNullField(TYPE_KEY_COMBO);            
            json.AddField(TYPE_KEY_MANA, c.ManaCost);
            json.AddNullField(TYPE_KEY_TARGETS);
            return json;
        }

        public List<Effect> EffectsList
        {
            get { return effectsList; }
        }

        /// <summary>
        /// Turns effects into rolldown items, skipping null effects and those with an empty
        /// description; the source, when set, becomes the additive text.
        /// </summary>
        public List<RolldownPanel.RolldownPanelItem> GetStatus()
        {
            List<RolldownPanel.RolldownPanelItem> result =
                new List<RolldownPanel.RolldownPanelItem>();
            foreach (Effect effect in EffectsList)
            {
                var item = new RolldownPanel.RolldownPanelItem();
                if (!effect.IsNull && !string.IsNullOrEmpty(effect.Description))
                {
                    item.Description = effect.Description;
                    if (!string.IsNullOrEmpty(effect.Source))
                    {
                        item.AdditiveDescription = effect.Source;
                    }
                    item.Tag = effect.Tag;
                    result.Add(item);
                }
            }
            return result;
        }

        public string Id
        {
            get { return _id; }
        }

        public int Attack
        {
            get { return _attack; }
        }

        public int Health
        {
            get { return _health; }
        }

        public int ManaCost
        {
            get { return _manaCost; }
        }

        public string Name
        {
            get { return CompressedCard.Name; }
        }

        /// <summary>
        /// Prefers the description built with this instance's parameters and falls back to the
        /// catalog text when none was built.
        /// </summary>
        public string Description
        {
            get { return (!_description.IsNull) ? _description.BuiltString : CompressedCard.Description; }
        }

        public string CardType
        {
            get { return CompressedCard.CardType; }
        }

        public string StringId
        {
            get { return _stringId; }
        }

        /// <summary>
        /// These type checks return false rather than throw when no catalog entry is attached.
        /// </summary>
        public bool IsSpell
        {
            get { return CompressedCard != null ? CompressedCard.IsSpell : false; }
        }

        public bool IsUnit
        {
            get { return CompressedCard != null ? CompressedCard.IsUnit : false; }
        }

        public bool IsWeapon
        {
            get { return CompressedCard != null ? CompressedCard.IsWeapon : false; }
        }

        public string Group
        {
            get { return CompressedCard.Group; }
        }

        public string GroupId
        {
            get { return CompressedCard.GroupId; }
        }

        public List<string> TargetsList
        {
            get { return _targetsList; }
        }

        public string Faction
        {
            get { return CompressedCard != null ? CompressedCard.Faction : string.Empty; }
        }

        public string Quality
        {
            get { return CompressedCard.Quality; }
        }

        public string ComboGlow
        {
            get { return _comboGlow; }
        }

        public CompressedCard CompressedCard
        {
            get { return _cardInfo; }
        }


        public List<Card> ChoiseList
        {
            get { return choiseList; }
        }

        public int EnergyCost
        {
            get { return _energyCost; }
        }

        public string StringParentId
        {
            get { return _stringParentId; }
        }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            json.GetField(ref _stringId, "uniquestringid", s => { _stringId = null; });
            json.GetField(ref _stringParentId, TYPE_KEY_CARD_PARENT_ID, s => { _stringParentId = null; });
                
            // The string id must be read before this lookup, and the lookup must succeed before
            // the description and the default health and attack below are read from it.
            _cardInfo = AvailableCards.Instance.FindCardById(_stringId);

            json.GetField(ref _id, TYPE_KEY_ID, s => { _id = null; });

            // The description text comes from the catalog entry, while its parameters come from
            // this instance's JSON.
            _description = new ParametrizedString(_cardInfo.ResponseJson[TYPE_KEY_DESCRIPTION], json[TYPE_KEY_PARAMS]);
            
            json.GetField(ref _cardType, TYPE_KEY_CARD_TYPE, s => { _cardType = null; });
            json.GetField(ref _comboGlow, TYPE_KEY_COMBO, s => { _comboGlow = null; });
            
            JSONObject jsonTargets = json[TYPE_KEY_TARGETS];

            if (jsonTargets != null && !jsonTargets.IsNull)
            {
                _targetsList = new List<string>();
                for (int kk = 0; kk < jsonTargets.Count; kk++)
                {
                    TargetsList.Add(jsonTargets[kk].str);
                }
            }

            json.GetField(ref _manaCost, TYPE_KEY_MANA, s => { _manaCost = 0; });
            json.GetField(ref _energyCost, TYPE_KEY_ENERGY, s => { _energyCost = 0; });
            
            JSONObject jsonEffects = json[TYPE_KEY_EFFECTS];
            // Effects are parsed only when the field is present; otherwise the list stays empty.
            if (json.HasField(TYPE_KEY_EFFECTS))
            for (int i = 0; i < jsonEffects.Count; i++)
            {
                EffectsList.Add((Effect)SimpleSingleton<GlobalManager>.Instance.Requests["effect"].Create(jsonEffects[i], false));
            }
            if (json.HasField(TYPE_KEY_CHOICE))
            {
                JSONObject jsonChoiseList = json[TYPE_KEY_CHOICE];
                for(int i = 0; i < jsonChoiseList.Count; i++)
                {
                    Card newCard = (Card)SimpleSingleton<GlobalManager>.Instance.Requests["card"].Create(jsonChoiseList[i], false);
                    // The id was read above so that each choice card records which card it belongs
                    // to and its position; for example, the second option gets ParentIndex 1.
                    newCard.ParentId = _id;
                    newCard.ParentIndex = i;
                    ChoiseList.Add(newCard);
                }
            }
            // Health and attack from the JSON override the catalog values; for example, with no
            // damage field and a catalog attack of 3, Attack is 3.
            if (json.HasField(TYPE_KEY_HEALTH))
                json.GetField(ref _health, TYPE_KEY_HEALTH, s => { _health = 0; });
            else
                _health = _cardInfo.Health;
            if (json.HasField(TYPE_KEY_DAMAGE))
                json.GetField(ref _attack, TYPE_KEY_DAMAGE, s => { _attack = 0; });
            else
                _attack = _cardInfo.Attack;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new Card();
        }

        /// <summary>
        /// Cards are data only, so performing one does nothing.
        /// </summary>
        public override void Perfom()
        {
            return;
        }

        public override String ToString()
        {
            return Name + " (Card)"; 
        }
    }
}
