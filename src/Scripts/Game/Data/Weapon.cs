/*
 * Parses one weapon entry (count, damage, active flag, id and type) and, when the entry names one,
 * the card it belongs to.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
    public class Weapon : BaseResponse
    {
        private int _count;
        private int _damage;
        private bool _active;
        private string _id;
        private string _stringId;
        private CompressedCard _card;

        public Weapon()
        {

        }

        public int Count { get { return _count; } }

        public int Damage { get { return _damage; } }

        public bool Active { get { return _active; } }

        public string Id { get { return _id; } }

        public CompressedCard Card
        {
            get
            {
                return _card;
            }

            set
            {
                _card = value;
            }
        }

        /// <summary>
        /// Absent numeric fields become 0, an absent active flag becomes false, and absent id and
        /// type become null.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _count, TYPE_KEY_COUNT, s => _count = 0);
            json.GetField(ref _damage, TYPE_KEY_DAMAGE, s => _damage = 0);
            json.GetField(ref _active, TYPE_KEY_ACTIVE, s => _active = false);

            json.GetField(ref _id, TYPE_KEY_ID, s => _id = null);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            
            // The card is resolved from its unique string id through AvailableCards. Without that
            // field Card is reset to null, so a reused instance keeps no card from an earlier
            // entry.
            if (json.HasField ("uniquestringid"))
            {
                json.GetField(ref _stringId, "uniquestringid", s => _stringId = null);
                _card = AvailableCards.Instance.FindCardById(_stringId);
            }
            else
            {
                _card = null;
            }



            return this;
        }

        public override IResponse CreateInstance()
        {
            return new Weapon();
        }

        public override void Perfom()
        {

        }

        /// <summary>
        /// For example, id w1 with damage 3 and count 2 gives "weapon w1 (3-2)".
        /// </summary>
        public override string ToString()
        {
            return "weapon " + _id + " (" + Damage + "-" + Count + ")";
        }
    }
}
