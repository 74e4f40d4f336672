/*
 * Renders a hero skill as a card. UpdateModuleInfo first blanks every optional node through Reset,
 * then turns on the active or passive frame and the supply and energy cost badges, or a trigger
 * badge when both costs are zero, and fills in the icons, faction tint, rarity sprite and card
 * back. The skill is kept in _heroSkill, so GoForeground can redraw the card after GoBackground
 * blanks it. ConvertToPreview moves the hierarchy to layer 11, disables its box colliders and
 * resets its scale, and later icon requests pass the negated preview flag. Hovering a card marked
 * new clears that mark here and in AvailableCards.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.SceneContollers.Game;
using Holoville.HOTween;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class ModuleInfo : MonoBehaviour, ICardVisualObject
	{
		public Tweener CurrentTweener { get; set; }

		public Sequence CurrentSequence { get; set; }

		public HeroSkill HeroSkill
		{
			get
			{
				return this._heroSkill;
			}
		}

		/// <summary>
		/// Attaches SetStatSize to both cost labels when the component wakes, before any skill is
		/// drawn.
		/// </summary>
		public void Awake()
		{
			this.EnergyCountText.gameObject.AddComponent<SetStatSize>();
			this.SupplyCountText.gameObject.AddComponent<SetStatSize>();
		}

		/// <summary>
		/// Hides every optional node and empties both texts so each redraw starts from a blank
		/// card; the icons, faction tints and card back are not touched and keep their old values
		/// until overwritten.
		/// </summary>
		private void Reset()
		{
			this.NameText.text = string.Empty;
			this.DescriptionText.text = string.Empty;
			this.ActiveFade.SetActive(false);
			this.PassiveFade.SetActive(false);
			this.ActiveNode.SetActive(false);
			this.PassiveNode.SetActive(false);
			this.SupplyNode.SetActive(false);
			this.EnergyNode.SetActive(false);
			this.TriggerNode.SetActive(false);
			this.SpriteRarity.gameObject.SetActive(false);
			this.SpriteRarityPassive.gameObject.SetActive(false);
			this.CountInUserCollectionNode.SetActive(false);
		}

		/// <summary>
		/// Order matters: Reset runs first so badges from a previous skill do not linger, and the
		/// active or passive node is chosen before the faction and rarity blocks, which read
		/// activeSelf to decide which sprite to change.
		/// </summary>
		public void UpdateModuleInfo(HeroSkill heroSkill)
		{
			this.Reset();
			this._heroSkill = heroSkill;
			this.NameText.text = this.HeroSkill.Name;
			this.DescriptionText.text = this.HeroSkill.Description;
			if (this.HeroSkill.IsPassive)
			{
				this.PassiveFade.SetActive(true);
				this.PassiveNode.SetActive(true);
			}
			else
			{
				this.ActiveFade.SetActive(true);
				this.ActiveNode.SetActive(true);
			}
			// The cost badges are independent: Mana 2 with Energy 1 shows both, and Mana 0 with
			// Energy 0 shows only TriggerNode; a negative cost shows neither its badge nor the
			// trigger.
			if (this.HeroSkill.Mana > 0)
			{
				this.SupplyNode.SetActive(true);
				this.SupplyCountText.text = this.HeroSkill.Mana.ToString();
			}
			if (this.HeroSkill.Energy > 0)
			{
				this.EnergyNode.SetActive(true);
				this.EnergyCountText.text = this.HeroSkill.Energy.ToString();
			}
			if (this.HeroSkill.Mana == 0 && this.HeroSkill.Energy == 0)
			{
				this.TriggerNode.SetActive(true);
			}
			foreach (SpriteRenderer spriteRenderer in this.Icons)
			{
				// Every icon renderer gets the same sprite keyed by StringId; the second argument
				// is true only while the card is not a preview.
				spriteRenderer.sprite = SimpleSingleton<ImageCache>.Instance.CreateSprite(this.HeroSkill.StringId, !this._isPreview);
			}
			// Only the faction sprite of the node enabled above is tinted; an empty faction leaves
			// the previous tint in place.
			if (!string.IsNullOrEmpty(heroSkill.Faction))
			{
				if (this.PassiveNode.activeSelf)
				{
					this.SpriteFactionPassive.color = SimpleSingleton<FactionColors>.Instance.GetFactionColor(heroSkill.Faction);
				}
				else if (this.ActiveNode.activeSelf)
				{
					this.SpriteFactionActive.color = SimpleSingleton<FactionColors>.Instance.GetFactionColor(heroSkill.Faction);
				}
			}
			if (!string.IsNullOrEmpty(heroSkill.Quality))
			{
				if (this.PassiveNode.activeSelf)
				{
					this.SpriteRarityPassive.gameObject.SetActive(true);
					// Quality "5" scales the passive rarity sprite to 1.2, and any other quality
					// scales it to 1.33.
					this.SpriteRarityPassive.transform.localScale = ((!(heroSkill.Quality == "5")) ? new Vector3(1.33f, 1.33f, 1.33f) : new Vector3(1.2f, 1.2f, 1.2f));
					this.SpriteRarityPassive.sprite = SimpleSingleton<RarityStorage>.Instance.GetSprite(heroSkill.Quality, RarityStorage.RarityType.Tactic, true);
				}
				if (this.ActiveNode.activeSelf)
				{
					this.SpriteRarity.gameObject.SetActive(true);
					this.SpriteRarity.sprite = SimpleSingleton<RarityStorage>.Instance.GetSpriteForModule(heroSkill.Quality);
				}
			}
			// The card back is replaced only when ShirtManager reports a current shirt sprite; the
			// sprite assigned is looked up by the id in AvailableShirts.CurrentShirt.
			if (UnitySingleton<ShirtManager>.Instance.GetCurrentCardShirtSprite() != null)
			{
				this.SpriteShirt.sprite = UnitySingleton<ShirtManager>.Instance.GetCardShirtSpriteById(AvailableShirts.Instance.CurrentShirt);
			}
		}

		/// <summary>
		/// Sets the layer on go and recurses into every descendant, inactive ones included; deeper
		/// objects are reached both from this loop and from the nested calls, and each visit writes
		/// the same layer.
		/// </summary>
		public void SetLayerRecursively(GameObject go, int layerNumber)
		{
			go.layer = layerNumber;
			Transform[] componentsInChildren = go.GetComponentsInChildren<Transform>(true);
			foreach (Transform transform in componentsInChildren)
			{
				if (transform != go.transform)
				{
					this.SetLayerRecursively(transform.gameObject, layerNumber);
				}
			}
		}

		public void ConvertToPreview()
		{
			// The _isPreview guard makes repeat calls do nothing; the flag is never cleared, so
			// every later UpdateModuleInfo requests icons with the preview setting.
			if (!this._isPreview)
			{
				this._isPreview = true;
				this.SetLayerRecursively(base.gameObject, 11);
				foreach (BoxCollider boxCollider in base.GetComponentsInChildren<BoxCollider>(true))
				{
					boxCollider.enabled = false;
				}
				base.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}

		public void GoBackground()
		{
			this.Reset();
		}

		/// <summary>
		/// Rebuilds the card from the skill stored by the last UpdateModuleInfo, undoing
		/// GoBackground.
		/// </summary>
		public void GoForeground()
		{
			this.UpdateModuleInfo(this._heroSkill);
		}

		public void SetCountInUserCollection(int count)
		{
			if (this.CountInUserCollectionLabel != null)
			{
				// The badge's parent is shown only for two or more copies; counts above 99 read
				// "x99", and smaller ones read "X" plus the number, so 5 gives "X5".
				this.CountInUserCollectionLabel.transform.parent.gameObject.SetActive(count >= 2);
				this.CountInUserCollectionLabel.text = ((count <= 99) ? ("X" + count) : "x99");
			}
		}

		public void IsNewCard(bool flag)
		{
			this.NewCardImage.SetActive(flag);
		}

		/// <summary>
		/// Unity sends this only when the pointer enters a collider, so a preview card, whose
		/// colliders are disabled, never clears its new mark this way.
		/// </summary>
		private void OnMouseEnter()
		{
			if (this.NewCardImage != null)
			{
				if (this.NewCardImage.activeSelf)
				{
					this.IsNewCard(false);
					AvailableCards.Instance.RemoveNewCard(this._heroSkill.StringId);
				}
			}
		}

		public Transform Transform
		{
			get
			{
				return base.transform;
			}
		}

		public GameObject CardGameObject
		{
			get
			{
				return base.gameObject;
			}
		}

		public GameObject VisualQuestionMark
		{
			get
			{
				return this.QuestionLabel;
			}
		}

		public ICard CardData
		{
			get
			{
				return this._heroSkill;
			}
		}

		public GameUnitEffects EffectsObject
		{
			get
			{
				return this.Effects;
			}
		}

		public string RevealAnimationPostfix
		{
			get
			{
				// Passive skills use the "modulesp" postfix and active ones use "modules".
				return (!this._heroSkill.IsPassive) ? "modules" : "modulesp";
			}
		}

		/// <summary>
		/// Shows the faction label with the localized faction name, its first letter upper-cased,
		/// and the faction colour; the rarity name is set only when a RarityName label is assigned.
		/// </summary>
		public void EnableFaction(string faction, string rarity)
		{
			this.FactionLabel.gameObject.SetActive(true);
			this.FactionName.text = LocalizationHelper.GetString(faction, CaseTranslator.Case.MakeFirstLetterUpper);
			this.FactionColor.color = SimpleSingleton<FactionColors>.Instance.GetFactionColor(faction);
			if (this.RarityName != null)
			{
				this.RarityName.text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<RarityStorage>.Instance.GetName(rarity), CaseTranslator.Case.MakeFirstLetterUpper);
			}
		}

		public void IsLimitCard(bool flag)
		{
			if (this.LimitImage != null)
			{
				this.LimitImage.SetActive(flag);
			}
		}

        /// <summary>
        /// The skill last drawn, shared by redraws, the hover handler and the ICardVisualObject
        /// getters.
        /// </summary>
        private HeroSkill _heroSkill;
		private bool _isPreview = false;


		public GameObject ActiveFade;


		public GameObject PassiveFade;


		public GameObject ActiveNode;


		public TextMeshPro DescriptionText;


		public TextMeshPro EnergyCountText;


		public GameObject EnergyNode;


		public SpriteRenderer[] Icons;


		public TextMeshPro NameText;


		public GameObject PassiveNode;


		public SpriteRenderer SpriteFactionActive;


		public SpriteRenderer SpriteFactionPassive;

		public SpriteRenderer SpriteRarity;


		public SpriteRenderer SpriteRarityPassive;


		public SpriteRenderer SpriteShirt;

		public TextMeshPro SupplyCountText;


		public GameObject SupplyNode;


		public GameObject TriggerNode;


		public TextMeshPro CountInUserCollectionLabel;

		public GameObject CountInUserCollectionNode;


		public GameObject NewCardImage;

		public GameUnitEffects Effects;

		public GameObject FactionLabel;

		public GameObject QuestionLabel;

		public TextMeshPro FactionName;

		public TextMeshPro RarityName;

		public SpriteRenderer FactionColor;


		public GameObject LimitImage;
	}
}
