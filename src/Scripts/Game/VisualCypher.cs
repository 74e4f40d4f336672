using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// One hidden-card (cypher) slot of a side on the board. The slot shows while enabled; a known
    /// card can be previewed, an unknown one shows only its back.
    /// </summary>
    public class VisualCypher : BaseGameUnit
    {
        public GameObject CypherNode;
        public GameObject TacticMark;
        public GameObject KnownCardMark;

        private bool _isEnabled;
        private bool _isTactic;
        private Data.Card _card;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                if (CypherNode != null)
                {
                    CypherNode.SetActive(value);
                }
            }
        }

        public bool IsTactic
        {
            get { return _isTactic; }
            set
            {
                _isTactic = value;
                if (TacticMark != null)
                {
                    TacticMark.SetActive(value);
                }
            }
        }

        /// <summary>
        /// The card hidden in this slot when this side may know it; null otherwise.
        /// </summary>
        public Data.Card Card
        {
            get { return _card; }
            set
            {
                _card = value;
                if (KnownCardMark != null)
                {
                    KnownCardMark.SetActive(value != null);
                }
            }
        }
    }
}
