/*
 * Fills a card face from a CompressedCard (names, description, stats, mana, rarity and type icons,
 * artwork and colours), then picks which of two card models, tactic or unit, is the current one.
 * UpdateGameCard is the single entry point. A null card, or one whose string id is "cypher", takes
 * an early branch that shows a placeholder tactic face. Any other card is fully drawn and
 * presented as tactic when it is a spell and as unit otherwise. The artwork scales set there are
 * computed from scales captured on first read, so repeated updates never compound.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Units;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.SceneContollers.Game;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Game
{
    public class GameCardCanvas : BaseGameUnit
    {
        /// <summary>
        /// The card last passed to UpdateGameCard, including null or the placeholder card; exposed
        /// read-only through Card.
        /// </summary>
        private CompressedCard _card;
        public int index;
        private int _PlayerIndex;
        public GameObject CardModelCurrent;
        public GameObject CardModelUnit;
        public GameObject CardModelTactic;
        public GameObject CardShirt;
        public GameObject CountNode;
        public Text CardsCounText;
        public Text[] Name;
        public Text[] Description;
        public Text AttackPower;
        public Text Health;
        public Text[] Mana;
        public Text UnitType;
        public Image[] RarityUnit;
        public Image[] RarityTactic;
        public Image[] GlowImages;
        public Image image;
        public Image imageTactic;
        public Image[] UnitTypeColorImage;
        public Image TypeUnit;
        private float _timer;
        private bool _changeState = true;

        /// <summary>
        /// Vector3.zero means "not yet captured". The first read of InitialTacticScale stores the
        /// tactic image's current local scale, and later reads return that value even after
        /// UpdateGameCard has stretched the image. A real scale of zero cannot be told apart, so it
        /// would be read again on every access.
        /// </summary>
        private Vector3 _initialTacticScale = Vector3.zero;
        public Vector3 InitialTacticScale
        {
            get
            {
                if (_initialTacticScale == Vector3.zero)
                {
                    _initialTacticScale = imageTactic.rectTransform.localScale;
                }
                return _initialTacticScale;
            }
        }

        /// <summary>
        /// The unit image uses the same lazy capture. It must be read first while the image still
        /// has its authored scale, since a scale changed beforehand would be captured instead.
        /// </summary>
        private Vector3 _initialUnitScale = Vector3.zero;
        public Vector3 InitialUnitScale
        {
            get
            {
                if (_initialUnitScale == Vector3.zero)
                {
                    _initialUnitScale = image.rectTransform.localScale;
                }
                return _initialUnitScale;
            }
        }


        public bool IsPreview
        {
            get;
            set;
        }

        public bool ActiveEffectBlocker
        {
            get;
            set;
        }

        public int PlayerIndex
        {
            get { return _PlayerIndex; }
            set { _PlayerIndex = value; }
        }

        public bool CanChangeCard
        {
            get;
            set;
        }

        public bool isSelectionEventCard
        {
            get;
            set;
        }

        public bool isChoiseEventCard
        {
            get;
            set;
        }

        /// <summary>
        /// CanChangeCard starts true for every instance Unity creates.
        /// </summary>
        public GameCardCanvas()
        {
            CanChangeCard = true;
        }

        public CompressedCard Card
        {
            get { return _card; }
        }

        /// <summary>
        /// Attaches a SetStatSize component to the attack text, the health text and every mana
        /// text. These fields and each Mana entry must be assigned, or this throws.
        /// </summary>
        private void Awake()
        {
            AttackPower.gameObject.AddComponent<SetStatSize>();
            Health.gameObject.AddComponent<SetStatSize>();
            foreach (Text mana in Mana)
            {
                mana.gameObject.AddComponent<SetStatSize>();
            }
        }

        /// <summary>
        /// Redraws the whole face for card. For example, a spell (IsSpell true) hides the attack
        /// and health frames and makes the tactic model current, while a unit shows them and makes
        /// the unit model current. Whether that model becomes visible depends on whether either
        /// model was visible before the call.
        /// </summary>
        public void UpdateGameCard(CompressedCard card)
        {
            // Short-circuiting keeps a null card from reaching StringId. The id is lower-cased
            // before comparing, so "Cypher" also takes this branch.
            if (card == null || card.StringId.ToLower() == "cypher")
            {
                _card = card;
                // Id is cleared so the placeholder carries no card identity; Card still returns
                // the passed value, which may be null.
                Id = string.Empty;
                foreach (Text t in Name)
                {
                    t.text = LocalizationHelper.GetString("cypher", CaseTranslator.Case.MakeFirstLetterUpper);
                }

                foreach (Text t in Description)
                {
                    t.text = string.Empty;
                }

                AttackPower.text = string.Empty;
                Health.text = string.Empty;
                foreach (Text t in Mana)
                {
                    t.text = string.Empty;
                }

                UnitType.text = string.Empty;

                // Both images fall back to the "default" card texture; the callback passed does
                // nothing.
                image.sprite = SimpleSingleton<ImageCache>.Instance.TextureForKey("default",
                    delegate(Texture texture1) { }, ImageCache.TextureType.Card);
                imageTactic.sprite = SimpleSingleton<ImageCache>.Instance.TextureForKey("default",
                    delegate(Texture texture1) { }, ImageCache.TextureType.Card);

                CardModelTactic.SetActive(false);
                CardModelUnit.SetActive(false);
                AttackPower.gameObject.transform.parent.gameObject.SetActive(false);
                Health.gameObject.transform.parent.gameObject.SetActive(false);
                // In this branch the placeholder always presents as the tactic model. Unlike the
                // normal path, it is shown unconditionally and the card back is hidden.
                CardModelCurrent = CardModelTactic;

                CardShirt.SetActive(false);
                CardModelCurrent.SetActive(true);
                return;
            }
            _card = card;
            Id = card.Id;
            foreach (Text t in Name)
            {
                t.text = card.Name;
            }
            foreach (Text t in Description)
            {
                t.text = card.Description;
            }

            AttackPower.text = card.Attack.ToString();
            Health.text = card.Health.ToString();
            foreach (Text t in Mana)
            {
                t.text = card.ManaCost.ToString();
            }
            // An Image with no sprite draws as a solid rectangle. So a missing rarity sprite makes
            // the image fully transparent, and a found one restores opaque white. The tactic
            // rarity loop below does the same.
            if (RarityUnit != null)
            {
                foreach (var image1 in RarityUnit)
                {
                    image1.sprite = SimpleSingleton<RarityStorage>.Instance.GetSprite(card.Quality,
                        RarityStorage.RarityType.Unit, true);
                    if (image1.sprite == null)
                    {
                        image1.color = new Color(0, 0, 0, 0);
                    }
                    else
                    {
                        image1.color = new Color(1, 1, 1, 1);
                    }
                }
            }

            // The type icon's parent is hidden when the group has no sprite, so no empty slot
            // remains.
            if (TypeUnit != null)
            {
                Sprite sprite = UnitySingleton<UnitTypesStorage>.Instance.GetSprite(card.GroupId);
                if (sprite != null)
                {
                    TypeUnit.transform.parent.gameObject.SetActive(true);
                    TypeUnit.sprite = sprite;
                }
                else
                {
                    TypeUnit.transform.parent.gameObject.SetActive(false);
                }
            }

            if (RarityTactic != null)
            {
                foreach (var image1 in RarityTactic)
                {
                    image1.sprite = SimpleSingleton<RarityStorage>.Instance.GetSprite(card.Quality,
                        RarityStorage.RarityType.Tactic, true);
                    if (image1.sprite == null)
                    {
                        image1.color = new Color(0, 0, 0, 0);
                    }
                    else
                    {
                        image1.color = new Color(1, 1, 1, 1);
                    }
                }
            }

            UnitType.text = SimpleSingleton<UnitTypesColors>.Instance.IsColoredType(card);

            // Spells load their artwork as Artifact textures and units as Card textures. The
            // returned sprite feeds both images and its rect is read below, so a null result would
            // throw.
            var tex = SimpleSingleton<ImageCache>.Instance.CreateSpriteWithDefault(card.StringId,
                card.IsSpell ? ImageCache.TextureType.Artifact : ImageCache.TextureType.Card, false);

            // Visibility is recorded before both models are hidden. A face that was on screen
            // stays on screen after the swap, and a hidden one stays hidden.
            bool activeTransform = CardModelTactic.activeSelf || CardModelUnit.activeSelf;
            CardModelTactic.SetActive(false);
            CardModelUnit.SetActive(false);

            // Sprites whose width and height differ by less than one pixel count as square.
            // Example: a 512x512 sprite stretches the unit image's x scale and the tactic image's
            // y scale by 1.3913, while a 512x740 sprite leaves both at their captured scales.
            if (Mathf.Abs(tex.rect.width - tex.rect.height) < 1f)
            {
                image.rectTransform.localScale = new Vector3(1.3913f * InitialUnitScale.x, 1 * InitialUnitScale.y,
                    1 * InitialUnitScale.z);
                imageTactic.rectTransform.localScale = new Vector3(1 * InitialTacticScale.x,
                    1.3913f * InitialTacticScale.y, 1 * InitialTacticScale.z);
            }
            else
            {
                image.rectTransform.localScale = new Vector3(1 * InitialUnitScale.x, 1 * InitialUnitScale.y,
                    1 * InitialUnitScale.z);
                imageTactic.rectTransform.localScale = new Vector3(1 * InitialTacticScale.x,
                    1 * InitialTacticScale.y, 1 * InitialTacticScale.z);
            }

            image.sprite = tex;
            imageTactic.sprite = tex;

            if (card.IsSpell)
            {
                AttackPower.gameObject.transform.parent.gameObject.SetActive(false);
                Health.gameObject.transform.parent.gameObject.SetActive(false);
                // The condition only avoids reassigning the same object; either way a spell ends
                // up with the tactic model as current.
                if (CardModelCurrent == null || CardModelCurrent != CardModelTactic)
                {
                    CardModelCurrent = CardModelTactic;
                }
            }
            else
            {
                AttackPower.gameObject.transform.parent.gameObject.SetActive(true);
                Health.gameObject.transform.parent.gameObject.SetActive(true);
                if (CardModelCurrent == null || CardModelCurrent != CardModelUnit)
                {
                    CardModelCurrent = CardModelUnit;
                }
            }

            // Only the chosen model is shown again; the other stays hidden from the step above.
            if (activeTransform)
            {
                CardModelCurrent.SetActive(true);
            }

            // Unlike the rarity arrays, these two arrays are not null-checked, so they must be
            // assigned; individual null entries are skipped.
            foreach (var image1 in UnitTypeColorImage)
            {
                if (image1 != null)
                    image1.color = SimpleSingleton<UnitTypesColors>.Instance.GetUnitTypeColor(card.GroupId);
            }

            foreach (var image1 in GlowImages)
            {
                if (image1 != null)
                    image1.color = SimpleSingleton<FactionColors>.Instance.GetFactionColor(card.Faction);
            }
        }

        void Update()
        {
            _timer += Time.deltaTime;
            if (_timer > 5)
            {
                _timer = 0;
            }
        }

        private void RandomCard()
        {
            UpdateGameCard(AvailableCards.Instance.GetRandomCard());
        }
    }
}
