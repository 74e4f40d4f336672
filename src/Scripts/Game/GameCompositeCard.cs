/*
 * Shows one game object either as a card or as a minion on the field, and switches between the
 * two. UpdateGameCard turns on the card visual and turns off the unit component. UpdateGameUnit
 * picks the friendly or enemy unit visual, moves and scales the minion holder, and hides the card.
 * The IsUnitInternal flag these two methods set decides whether Id and HandId read unit data or
 * card data. Most card-facing members simply pass the call on to the Card component.
 */
using Assets.Scripts.Game.Data;
using Assets.Scripts.UI.SceneContollers.Game;
using Holoville.HOTween;
using UnityEngine;
using Assets.Scripts.Engine;

namespace Assets.Scripts.Game
{
    public class GameCompositeCard : BaseGameUnit, ICardVisualObject
    {
        /// <summary>
        /// Scale applied to the minion holder's x and y in unit mode; z stays at 1.
        /// </summary>
        private const float UNITS_SCALE = 1.08f;

        public GameCard Card;
        public GameUnit Unit;

        /// <summary>
        /// Card-back object; it is hidden once real card data arrives.
        /// </summary>
        public GameObject CardShirt;

        //node with model
        public GameObject UnitNode;
        public GameUnit FriendlyUnit;
        public GameUnit EnemyUnit;
 
        /// <summary>
        /// holder with scale
        /// </summary>
        [SerializeField]
        private GameObject _minionParent;

        /// <summary>
        /// Backing field for IsMinionBusy.
        /// </summary>
        private bool _isMinionBusy;

        /// <summary>
        /// tween action with busy unit position
        /// </summary>
        private Tweener _curBusyAction;

        private Vector3 DefaultUnitPosition
        {
            get { return new Vector3(0f,0f,0f); }
        }

        private Vector3 BusyUnitPosition
        {
            get { return new Vector3(0f, 0f, -250f); }
        }

        /// <summary>
        /// The composite card is its own related composite card, so the setter ignores any assigned
        /// value.
        /// </summary>
        public override GameCompositeCard RelatedCompositeCard
        {
            get
            {
                return this;
            }
            set
            {
            }
        }

        public bool IsMinionBusy
        {
            get
            {
                return _isMinionBusy;
            }
            set
            {
                _isMinionBusy = value;

                if (_curBusyAction != null)
                {
                    _curBusyAction.Kill();
                    _curBusyAction = null;
                }

                var animPos = value ? BusyUnitPosition : DefaultUnitPosition;
            }
        }

        /// <summary>
        /// Requires UnitNode, FriendlyUnit, EnemyUnit and Card to be assigned before Awake runs.
        /// </summary>
        void Awake()
        {
            // A holder set in the inspector is reused; otherwise a new one is created at runtime.
            if (_minionParent == null)
            {
                _minionParent = new GameObject("Minion Parent");          
            }
            // Inserts the holder between UnitNode and its former parent at the local origin, so
            // scaling the holder scales the model around that point.
            _minionParent.transform.parent = UnitNode.transform.parent;
            _minionParent.transform.localPosition = new Vector3(0f, 0f, 0f);

            UnitNode.transform.parent = _minionParent.transform;

            // Both unit variants get the same holder and back-reference, so either one can be
            // activated later without rewiring.
            FriendlyUnit.NearestParent = _minionParent;
            EnemyUnit.NearestParent = _minionParent;

            FriendlyUnit.CompositeCard = this;
            EnemyUnit.CompositeCard = this;

            Card.Mana.gameObject.AddComponent<SetStatSize>();
        }

        /// <summary>
        /// True after UpdateGameUnit and false after UpdateGameCard; it selects the data source for
        /// Id and HandId.
        /// </summary>
        public bool IsUnitInternal { get; private set; }

        /// <summary>
        /// Returns the unit id in unit mode and the card id in card mode, or null when the selected
        /// data object is missing.
        /// </summary>
        public override string Id
        {
            get
            {
                if (IsUnitInternal)
                {
                    if (Unit != null && Unit.Unit != null)
                    {
                        return Unit.Unit.Id;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    if (Card != null && Card.Card != null)
                    {
                        return Card.Card.Id;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Prefers ParentId and falls back to the object's own Id when ParentId is null or empty.
        /// For example, ParentId "" with Id "x" gives "x".
        /// </summary>
        public string HandId
        {
            get
            {
                if (IsUnitInternal)
                {
                    if (Unit != null && Unit.Unit != null)
                    {
                        return string.IsNullOrEmpty(Unit.Unit.ParentId) ? Unit.Unit.Id : Unit.Unit.ParentId;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    if (Card != null && Card.Card != null)
                    {
                        return string.IsNullOrEmpty(Card.Card.ParentId) ? Card.Card.Id : Card.Card.ParentId;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Reads card data whatever the current mode is; true only when the target list exists and
        /// has at least one entry.
        /// </summary>
        public bool HasTargets 
        {
            get 
            {
                return Card.Card.TargetsList != null && Card.Card.TargetsList.Count > 0;
            }
        }

        public void UpdateGameCard(Card card)
        {
            // The flag is cleared before the card update, so Id and HandId already resolve to card
            // data while Card.UpdateGameCard runs.
            IsUnitInternal = false;

            Card.UpdateGameCard(this, card);

            Card.gameObject.SetActive(true);
            Unit.gameObject.GetComponent<GameUnit>().enabled = false;

            // A null card leaves the card back in whatever state it had.
            if (card != null)
            {
                CardShirt.SetActive(false);
            }
        }

        /// <summary>
        /// isFriendly picks which of the two prepared unit visuals becomes Unit; the other one is
        /// deactivated.
        /// </summary>
        public void UpdateGameUnit(Unit unit, bool isFriendly)
        {
            if (isFriendly)
            {
                Unit = FriendlyUnit;

                // If the chosen variant has no Animator, it borrows the other variant's Animator.
                if (Unit.Animator == null && EnemyUnit.Animator != null)
                {
                    Unit.Animator = EnemyUnit.Animator;
                }

                EnemyUnit.gameObject.SetActive(false);
            }
            else
            {
                Unit = EnemyUnit;

                if (Unit.Animator == null && FriendlyUnit.Animator != null)
                {
                    Unit.Animator = FriendlyUnit.Animator;
                }

                FriendlyUnit.gameObject.SetActive(false);
            }

            Unit.gameObject.SetActive(true);
            // Re-parents the holder directly under this card, unlike Awake, which placed it under
            // UnitNode's old parent, and then applies the unit scale.
            _minionParent.transform.parent = transform;
            _minionParent.transform.localScale = new Vector3(UNITS_SCALE, UNITS_SCALE, 1f);

            // Set before UpdateUnit so Id and HandId resolve to unit data during the update.
            IsUnitInternal = true;

            Unit.UpdateUnit(this, unit);

            Card.gameObject.SetActive(false);
            Unit.gameObject.GetComponent<GameUnit>().enabled = true;
        }

        /// <summary>
        /// Always reads from the card side, even in unit mode.
        /// </summary>
        public ICard CardData
        {
            get 
            {
                return Card.Card.CompressedCard;
            }
        }

        public GameUnitEffects EffectsObject
        {
            get 
            {
                return Effects;
            }
        }

        /// <summary>
        /// Spells use the "tactic" reveal animation suffix; every other card uses "card".
        /// </summary>
        public string RevealAnimationPostfix
        {
            get 
            {
                return Card.Card.IsSpell ? "tactic" : "card";
            }
        }

        public void GoForeground()
        {
            Card.GoForeground();
        }

        public void EnableFaction(string faction, string quality)
        {
            Card.EnableFaction(faction, quality);
        }

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        public GameObject CardGameObject
        {
            get 
            {
                return Card.gameObject;
            }
        }

        public GameObject VisualQuestionMark
        {
            get 
            {
                return Card.QuestionLabel;
            }
        }

        public void SetCountInUserCollection(int i)
        {
            Card.SetCountInUserCollection(i);
        }

        /// <summary>
        /// Capture and release are handled only by the card visual.
        /// </summary>
        public override void CaptureInternal()
        {
            Card.CaptureInternal();
        }

        public override void ReleaseInternal()
        {
            Card.ReleaseInternal();
        }
    }
}
