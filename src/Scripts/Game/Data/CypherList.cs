/*
 * Holds one side's cypher cards and shows them in that side's cypher slots, the enemy's when
 * IsEnemy is set and the player's otherwise. Init builds the card list, keeping null entries as
 * empty placeholders, and records the count. Perfom enables one slot per list entry, assigns its
 * card and disables the remaining slots. It then raises CyphersListUpdated with this list.
 */
using System.Collections.Generic;
using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
    public class CypherList : BaseResponse
    {
        private int _count;
        private List<Card> _cards;

        public CypherList()
        {
        }

        public bool IsEnemy { get; set; }

        public int Count { get { return _count; } }

        public List<Card> Cards { get { return _cards; } set { _cards = value; } }

        #region implemented abstract members of BaseResponse
        public override Interfaces.IResponse Init(JSONObject json)
        {
            Cards = new List<Card>();

            if (json.HasField(TYPE_KEY_CARDS) && json[TYPE_KEY_CARDS] != null && !json[TYPE_KEY_CARDS].IsNull)
                for (int i = 0; i < json[TYPE_KEY_CARDS].Count; i++)
                    if (json[TYPE_KEY_CARDS][i].IsNull)
                        Cards.Add(null);
                    else
                        Cards.Add((Card) GlobalManager.Instance.Requests["card"].Create(json[TYPE_KEY_CARDS][i], false));
            // Count is fixed at parse time, so replacing Cards later does not change it.
            _count = Cards.Count;

            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });

            return this;
        }

        public override Interfaces.IResponse CreateInstance()
        {
            return new CypherList();
        }

        public override void Perfom()
        {
            GameObject[] cyphers = (IsEnemy) ? NoSingleton<GameManager>.Instance.EnemyCyphers : NoSingleton<GameManager>.Instance.PlayerCyphers;
            for (int i = 0; i < cyphers.Length; i++)
            {
                VisualCypher cypher = cyphers[i].GetComponent<VisualCypher>();
                if (Cards.Count > i)
                {
                    cypher.IsEnabled = true;
                    // A slot counts as tactic when its index is at or past the parsed count. This
                    // happens only when Cards was replaced with a longer list after Init. For
                    // example, a count of 2 with three cards marks slot 2 as tactic.
                    cypher.IsTactic = (_count <= i);

                    if (Cards[i] != null)
                        cypher.Card = Cards[i];
                    else
                        cypher.Card = null;
                }
                else
                {
                    cypher.Card = null;
                    cypher.IsEnabled = false;
                }
            }
            GlobalRoot.Instance.EventsManager.Notify(EventTypes.CyphersListUpdated, new CustomObject(this), null);
        }

        #endregion
    }
}
