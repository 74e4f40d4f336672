/*
 * Holds one server-offered move parsed from the variants list, or one built directly from an
 * initiator id and a target id. Match compares both ids as strings: both must be equal, and two
 * nulls count as equal. Perfom does nothing, so the parsed fields are read through the properties.
 */
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// One legal move from the server's variants list: an initiator, a target, and whether the
    /// target or the initiator would die.
    /// </summary>
    public class AvailableAction : BaseResponse
    {
        private string _targetFrom;
        private string _targetTo;
        private bool _dead;
        private bool _deadInitiator;

        public AvailableAction()
        {
        }

        public AvailableAction(string targetFrom, string targetTo)
        {
            _targetFrom = targetFrom;
            _targetTo = targetTo;
        }

        public string TargetFrom
        {
            get { return _targetFrom; }
        }

        public string TargetTo
        {
            get { return _targetTo; }
        }

        public bool Dead
        {
            get { return _dead; }
        }

        public bool DeadInitiator
        {
            get { return _deadInitiator; }
        }

        public bool Match(string from, string to)
        {
            // Example: the variant "u1" -> "h2" gives true for Match("u1", "h2") and false for
            // Match("h2", "u1").
            return _targetFrom == from && _targetTo == to;
        }

        /// <summary>
        /// Does not call base.Init; the type field is read at the end, straight into the inherited
        /// _type.
        /// </summary>
        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _targetFrom, TYPE_KEY_TARGET_FROM, s => _targetFrom = null);
            json.GetField(ref _targetTo, TYPE_KEY_TARGET_TO, s => _targetTo = null);
            // A missing death flag reads as false, so a variant counts as non-lethal unless the
            // server says otherwise.
            json.GetField(ref _dead, TYPE_KEY_DEAD, s => _dead = false);
            json.GetField(ref _deadInitiator, TYPE_KEY_DEAD_INITIATOR, s => _deadInitiator = false);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new AvailableAction();
        }

        public override void Perfom()
        {
        }

        public override string ToString()
        {
            return _targetFrom + " -> " + _targetTo;
        }
    }
}
