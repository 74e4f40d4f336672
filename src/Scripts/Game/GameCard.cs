/*
 * Shows one game card as a Unity object, fills it from a Card data object, and handles how it is
 * picked, dragged and played in a match. UpdateGameCard loads new data into the labels, colours,
 * images and the unit or tactic model, then calls Update. Update reads the GameManager instance
 * for turn, mana, energy, board and tutorial state. From these it sets CanBePotentiallyPlayed, the
 * highlight material and the Cross marker. Before the match, TrySelect flips _changeState for the
 * starting-hand exchange, and Update and the material calls read that flag. During play, drag and
 * activation calls pass control to GameManager, which sets target lists, deploys units, shows
 * choices and sends the placed card through its connection handler.
 */
namespace Assets.Scripts.Game
{
  using Assets.Scripts.Configs;
  using Assets.Scripts.Engine;
  using Assets.Scripts.Events;
  using Assets.Scripts.Game.Data;
  using Assets.Scripts.Game.Data.Tutorials;
  using Assets.Scripts.Localization;
  using System;
  using UnityEngine;
  public class GameCard : BaseGameUnit
  {
    /// <summary>
    /// Starts true. TrySelect sets it to the inverse of the highlight state seen before the
    /// start-hand exchange call. It is passed as the second SetCurrentMaterial argument, and when
    /// it is false before the match starts, Update shows the Cross.
    /// </summary>
    private bool _changeState = true;
    private Assets.Scripts.Game.Data.Card _card;
    /// <summary>
    /// Slot number passed to ProcessStartHandCard when this card is toggled in the starting hand.
    /// </summary>
    public int index;
    /// <summary>
    /// Picks the hero in HeroesList when a spell is targeted. It is also the row used for both
    /// points of a deploy action.
    /// </summary>
    private int _PlayerIndex;
    public SpriteRenderer FactionColorImage;
    /// <summary>
    /// Points at either CardModelTactic or CardModelUnit, whichever the last UpdateGameCard chose.
    /// Capture and release show or hide whichever it points at.
    /// </summary>
    public GameObject CardModelCurrent;
    public GameObject CardModelUnit;
    public GameObject CardModelTactic;
    public GameObject CardShirt;
    public GameObject Cross;
    public GameObject[] ManaField;
    public TMPro.TextMeshPro CountInUserCollectionLabel;
    public GameObject FactionLabel;
    public GameObject QuestionLabel;
    public TMPro.TextMeshPro FactionName;
    public TMPro.TextMeshPro RarityName;
    public SpriteRenderer FactionColor;
    public TMPro.TextMeshPro Name;
    public TMPro.TextMeshPro Description;
    public TMPro.TextMeshPro AttackPower;
    public TMPro.TextMeshPro Health;
    public TMPro.TextMeshPro Mana;
    public TMPro.TextMeshPro UnitType;
    public GameObject AttackPowerGO;
    public GameObject HealthGO;
    public SpriteRenderer[] RarityUnit;
    public SpriteRenderer[] RarityTactic;
    public SpriteRenderer[] TypeUnit;
    public ActiveEffectController ActiveEffect;
    public SpriteRenderer image;
    public SpriteRenderer imageTactic;
    public GameObject DeployObject;
    public GameObject NewCardImage;
    public GameObject LimitImage;
    /// <summary>
    /// While true, ReleaseInternal returns at once, so the hidden elements stay hidden until
    /// SetFieldCaptureLock(false).
    /// </summary>
    private bool m_FieldCaptureLocked;
    /// <summary>
    /// Cards start open to the start-hand exchange, and they count as unplayable until Update finds
    /// enough resources and a valid turn.
    /// </summary>
    public GameCard()
    {
      this.CanChangeCard = true;
      this.CanBePotentiallyPlayed = false;
    }
    /// <summary>
    /// When true, images are requested with the last CreateSprite argument false. Update also falls
    /// into its plain-material branch, so no playable highlight is shown.
    /// </summary>
    public bool IsPreview { get; set; }
    public bool ActiveEffectBlocker { get; set; }
    public bool TemporaryActiveEffectBlocker { get; set; }
    public bool FactionEffectBlocker { get; set; }
    public int PlayerIndex
    {
      get
      {
        return this._PlayerIndex;
      }
      set
      {
        this._PlayerIndex = value;
      }
    }
    public bool CanBePotentiallyPlayed { get; set; }
    public bool CanChangeCard { get; set; }
    public bool isSelectionEventCard { get; set; }
    public bool isChoiseEventCard { get; set; }
    public Assets.Scripts.Game.Data.Card Card
    {
      get
      {
        return this._card;
      }
    }
    public override GameCompositeCard RelatedCompositeCard { get; set; }
    public override bool IsUnit()
    {
      return this.Card.IsUnit;
    }
    /// <summary>
    /// Needs RelatedCompositeCard to be set, which UpdateGameCard does as its first step.
    /// </summary>
    public override Vector3 RelatedPositionOnField
    {
      get
      {
        return this.RelatedCompositeCard.transform.localPosition;
      }
    }
    public void IsNewCard(bool flag)
    {
      this.NewCardImage.SetActive(flag);
    }
    public void IsLimitCard(bool flag)
    {
      this.LimitImage.SetActive(flag);
    }
    /// <summary>
    /// The ShirtManager's current shirt sprite only works as a gate. The sprite actually assigned
    /// is looked up by shirtId, and nothing changes when there is no current shirt sprite.
    /// </summary>
    public void SetCardShirtSprite(string shirtId)
    {
      if (UnitySingleton<ShirtManager>.Instance.GetCurrentCardShirtSprite() != null)
      {
        this.CardShirt.GetComponent<SpriteRenderer>().sprite = UnitySingleton<ShirtManager>.Instance.GetCardShirtSpriteById(shirtId);
      }
    }
    /// <summary>
    /// Hides attack, health, the mana marks and the mana label, clears the highlight material and
    /// blocks faction glow. GoForeground undoes this.
    /// </summary>
    public void GoBackground()
    {
      if (this.AttackPowerGO != null)
      {
        this.AttackPowerGO.gameObject.SetActive(false);
      }
      if (this.HealthGO != null)
      {
        this.HealthGO.gameObject.SetActive(false);
      }
      if (this.ManaField != null)
      {
        foreach (GameObject mana in this.ManaField)
        {
          mana.SetActive(false);
        }
      }
      this.ActiveEffect.BlockFactionGlow = true;
      this.ActiveEffect.SetCurrentMaterial(null, false, false, HighlightElement.Colors.Green);
      this.Mana.gameObject.SetActive(false);
    }
    /// <summary>
    /// Besides clearing the material now, setting FactionEffectBlocker makes Update choose a null
    /// material whenever a blocker or preview mode is active.
    /// </summary>
    public void DisableHighlight()
    {
      this.FactionEffectBlocker = true;
      this.ActiveEffect.SetCurrentMaterial(null, false, false, HighlightElement.Colors.Green);
    }
    /// <summary>
    /// Attack and health come back only for non-spell cards, but the faction glow reads
    /// _card.Faction, so a card must already be loaded.
    /// </summary>
    public void GoForeground()
    {
      if (this.AttackPowerGO != null)
      {
        this.AttackPowerGO.gameObject.SetActive(this._card != null && !this._card.IsSpell);
      }
      if (this.HealthGO != null)
      {
        this.HealthGO.gameObject.SetActive(this._card != null && !this._card.IsSpell);
      }
      if (this.ManaField != null)
      {
        foreach (GameObject mana in this.ManaField)
        {
          mana.SetActive(true);
        }
      }
      this.ActiveEffect.BlockFactionGlow = false;
      this.ActiveEffect.ActivateFactionGlow(this._card.Faction);
      this.Mana.gameObject.SetActive(true);
      // Rebuilds the text meshes after the objects are shown again, so the labels draw their
      // current text at once.
      this.Name.ForceMeshUpdate();
      this.Description.ForceMeshUpdate();
      this.AttackPower.ForceMeshUpdate();
      this.Health.ForceMeshUpdate();
      this.Mana.ForceMeshUpdate();
      this.UnitType.ForceMeshUpdate();
    }
    /// <summary>
    /// Binds this view to its composite card and redraws it. A null card or a card whose StringId
    /// is "cypher" in any letter case gets a hidden placeholder layout, and every other card gets
    /// its full layout.
    /// </summary>
    public void UpdateGameCard(GameCompositeCard reference, Assets.Scripts.Game.Data.Card card)
    {
      this.RelatedCompositeCard = reference;
      // The null check comes first, so StringId is never read on a null card.
      if (card == null || card.StringId.ToLower() == "cypher")
      {
        this._card = card;
        this.Id = string.Empty;
        this.Name.text = LocalizationHelper.GetString("cypher", CaseTranslator.Case.MakeFirstLetterUpper);
        this.Name.ForceMeshUpdate();
        this.Description.text = string.Empty;
        this.Description.ForceMeshUpdate();
        this.AttackPower.text = string.Empty;
        this.AttackPower.ForceMeshUpdate();
        this.Health.text = string.Empty;
        this.Health.ForceMeshUpdate();
        this.Mana.text = string.Empty;
        this.Mana.ForceMeshUpdate();
        this.UnitType.text = string.Empty;
        this.UnitType.ForceMeshUpdate();
        // The placeholder uses the "question" image for both renderers and shows the tactic model
        // without stats or card back.
        this.image.sprite = SimpleSingleton<ImageCache>.Instance.CreateSprite("question", !this.IsPreview);
        this.imageTactic.sprite = SimpleSingleton<ImageCache>.Instance.CreateSprite("question", !this.IsPreview);
        this.CardModelTactic.SetActive(false);
        this.CardModelUnit.SetActive(false);
        this.AttackPower.gameObject.transform.parent.gameObject.SetActive(false);
        this.Health.gameObject.transform.parent.gameObject.SetActive(false);
        this.CardModelCurrent = this.CardModelTactic;
        this.CardShirt.SetActive(false);
        this.CardModelCurrent.SetActive(true);
      }
      else
      {
        this._card = card;
        this.Id = card.Id;
        this.Name.text = card.Name;
        this.Name.ForceMeshUpdate();
        this.Description.text = card.Description;
        this.Description.ForceMeshUpdate();
        this.AttackPower.text = card.Attack.ToString();
        this.AttackPower.ForceMeshUpdate();
        // Each stat is compared with the same stat on CompressedCard. For attack, lower turns the
        // text red, higher turns it green and equal turns it white. For example, Attack 2 against
        // 3 gives red.
        if (this._card.Attack < this._card.CompressedCard.Attack)
        {
          this.AttackPower.color = new Color(255f, 0f, 0f);
        }
        else if (this._card.Attack > this._card.CompressedCard.Attack)
        {
          this.AttackPower.color = new Color(0f, 255f, 0f);
        }
        else
        {
          this.AttackPower.color = new Color(255f, 255f, 255f);
        }
        this.Health.text = card.Health.ToString();
        this.Health.ForceMeshUpdate();
        // Health follows the same rule as attack: lower than CompressedCard is red, higher is
        // green and equal is white.
        if (this._card.Health < this._card.CompressedCard.Health)
        {
          this.Health.color = new Color(255f, 0f, 0f);
        }
        else if (this._card.Health > this._card.CompressedCard.Health)
        {
          this.Health.color = new Color(0f, 255f, 0f);
        }
        else
        {
          this.Health.color = new Color(255f, 255f, 255f);
        }
        this.Mana.text = card.ManaCost.ToString();
        this.Mana.ForceMeshUpdate();
        // Mana is the reverse of the other stats, because a cheaper card is better. For example,
        // ManaCost 1 against 3 gives green, and 4 against 3 gives red.
        if (this._card.ManaCost < this._card.CompressedCard.ManaCost)
        {
          this.Mana.color = new Color(0f, 255f, 0f);
        }
        else if (this._card.ManaCost > this._card.CompressedCard.ManaCost)
        {
          this.Mana.color = new Color(255f, 0f, 0f);
        }
        else
        {
          this.Mana.color = new Color(255f, 255f, 255f);
        }
        if (this.RarityUnit != null)
        {
          foreach (SpriteRenderer rarityUnit in this.RarityUnit)
          {
            rarityUnit.sprite = SimpleSingleton<RarityStorage>.Instance.GetSprite(card.Quality, RarityStorage.RarityType.Unit, true);
          }
        }
        if (this.TypeUnit != null)
        {
          foreach (SpriteRenderer spriteRenderer in this.TypeUnit)
          {
            // The sprite is looked up once per renderer. When GroupId has no sprite, the
            // renderer's parent is hidden instead of showing an empty icon.
            var unitTypeSprite = UnitySingleton<UnitTypesStorage>.Instance.GetSprite(card.GroupId);
            if (unitTypeSprite != null)
            {
              spriteRenderer.transform.parent.gameObject.SetActive(true);
              spriteRenderer.sprite = unitTypeSprite;
            }
            else
            {
              spriteRenderer.transform.parent.gameObject.SetActive(false);
            }
          }
        }
        if (this.RarityTactic != null)
        {
          foreach (SpriteRenderer spriteRenderer in this.RarityTactic)
          {
            spriteRenderer.sprite = SimpleSingleton<RarityStorage>.Instance.GetSprite(card.Quality, RarityStorage.RarityType.Tactic, true);
          }
        }
        // The unit type label text comes from IsColoredType on the compressed card data.
        this.UnitType.text = SimpleSingleton<UnitTypesColors>.Instance.IsColoredType(card.CompressedCard);
        this.UnitType.ForceMeshUpdate();
        // Uses the parent's art when StringParentId is set. A null or empty parent id falls back
        // to the card's own StringId.
        var id = !string.IsNullOrEmpty(card.StringParentId) ? card.StringParentId : card.StringId;
        this.image.sprite = SimpleSingleton<ImageCache>.Instance.CreateSpriteWithDefault(id, (!card.IsSpell ? ImageCache.TextureType.Card : ImageCache.TextureType.Tactic), !this.IsPreview);
        this.imageTactic.sprite = SimpleSingleton<ImageCache>.Instance.CreateSpriteWithDefault(id, (!card.IsSpell ? ImageCache.TextureType.Card : ImageCache.TextureType.Tactic), !this.IsPreview);
        // Read before both models are hidden, so the new model is shown only if one was visible
        // before. A card that was hidden stays hidden after a data change.
        var wasEnabled = this.CardModelTactic.activeSelf || this.CardModelUnit.activeSelf;
        this.CardModelTactic.SetActive(false);
        this.CardModelUnit.SetActive(false);
        if (card.IsSpell)
        {
          this.AttackPower.gameObject.transform.parent.gameObject.SetActive(false);
          this.Health.gameObject.transform.parent.gameObject.SetActive(false);
          // In every case, CardModelCurrent ends up as the tactic model for spells.
          if (this.CardModelCurrent == null || this.CardModelCurrent != this.CardModelTactic)
          {
            this.CardModelCurrent = this.CardModelTactic;
          }
          // Moves the mana label to the spell layout position. The unit branch below uses a
          // different x and z.
          Vector3 tempManaPoses = this.Mana.transform.localPosition;
          tempManaPoses.x = -157.35f;
          tempManaPoses.z = -1.5f;
          this.Mana.transform.localPosition = tempManaPoses;
        }
        else
        {
          this.AttackPower.gameObject.transform.parent.gameObject.SetActive(true);
          this.Health.gameObject.transform.parent.gameObject.SetActive(true);
          if (this.CardModelCurrent == null || this.CardModelCurrent != this.CardModelUnit)
          {
            this.CardModelCurrent = this.CardModelUnit;
          }
          Vector3 tempManaPose = this.Mana.transform.localPosition;
          tempManaPose.x = -142;
          tempManaPose.z = -5;
          this.Mana.transform.localPosition = tempManaPose;
        }
        // The description is shown again together with the model only in this case.
        if (wasEnabled)
        {
          this.CardModelCurrent.SetActive(true);
          this.Description.gameObject.SetActive(true);
        }
        if (this.FactionColorImage != null)
        {
          this.FactionColorImage.color = SimpleSingleton<UnitTypesColors>.Instance.GetUnitTypeColor(card.GroupId);
        }
        if (ActiveEffect != null)
        {
          // The material takes _changeState, so a card marked in the start-hand exchange keeps
          // that look after a data refresh.
          this.ActiveEffect.SetCurrentMaterial(this.Card.Faction, this._changeState);
        }
      }
      // Recomputes playability, highlight and Cross from the new data.
      Update();
    }
    /// <summary>
    /// Uses the local player's hero, indexed by GameManager.PlayerIndex, not this card's
    /// PlayerIndex. Both costs must be at most the current amounts, so equal counts pass: ManaCost
    /// 3 with CurrentMana 3 and EnergyCost 0 with CurrentEnergy 0 gives true.
    /// </summary>
    private bool CheckResources()
    {
      return this.Card.ManaCost <= NoSingleton<GameManager>.Instance.BoardState.Heroes[NoSingleton<GameManager>.Instance.PlayerIndex].CurrentMana
        && this.Card.EnergyCost <= NoSingleton<GameManager>.Instance.BoardState.Heroes[NoSingleton<GameManager>.Instance.PlayerIndex].CurrentEnergy;
    }
    /// <summary>
    /// CanBePotentiallyPlayed is cleared first, so any early return leaves the card unplayable.
    /// Without a GameManager instance, both the material and the Cross are left as they are.
    /// </summary>
    private void Update()
    {
      this.CanBePotentiallyPlayed = false;
      if (!NoSingleton<GameManager>.HasInstance())
      {
        return;
      }
      if (this.Card != null)
      {
        // A card is playable only when the match has started, resources suffice and it is our
        // turn. On top of that, a unit needs a free board slot and any other card type needs
        // targets from HasTargets.
        if (NoSingleton<GameManager>.Instance.IsStarted && CheckResources() && NoSingleton<GameManager>.Instance.PlayerIndex == NoSingleton<GameManager>.Instance.CurrentPlayerIndex &&
          ((this.Card.CardType == "unit" && !NoSingleton<GameManager>.Instance.IsPlayerBoardFull()) || ((this.Card.CardType != "unit") && this.HasTargets())))
        {
          if (this.ActiveEffect != null)
          {
            // Even then the card counts as playable only if an ActiveEffect exists and there is no
            // tutorial step, or the step expects an Event action.
            this.CanBePotentiallyPlayed = NoSingleton<GameManager>.Instance.TutorialStep == null ||
                                      NoSingleton<GameManager>.Instance.TutorialStep.CurrentExpectAction == TutorialStep.ExpectAction.Event;
          }
        }
        // Blockers or preview mode force the plain faction material, or none when
        // FactionEffectBlocker is set, with no playable highlight. Either blocker or IsPreview
        // alone is enough, as long as an ActiveEffect is assigned.
        if ((this.TemporaryActiveEffectBlocker || this.ActiveEffectBlocker || this.IsPreview) && this.ActiveEffect != null)
        {
          if (this.FactionEffectBlocker)
          {
            this.ActiveEffect.SetCurrentMaterial(null);
          }
          else
          {
            this.ActiveEffect.SetCurrentMaterial(this.Card.Faction);
          }
        }
        else
        {
          // Before the match starts, this branch leaves the material untouched.
          if (NoSingleton<GameManager>.Instance.IsStarted)
          {
            if (CheckResources() && NoSingleton<GameManager>.Instance.PlayerIndex == NoSingleton<GameManager>.Instance.CurrentPlayerIndex)
            {
              if ((this.Card.CardType == "unit" && !NoSingleton<GameManager>.Instance.IsPlayerBoardFull()) || ((this.Card.CardType != "unit") && this.HasTargets()))
              {
                if (ActiveEffect != null)
                {
                  // Yellow combo glow is added when the card has ComboGlow and removed otherwise,
                  // but only while the card is playable.
                  if (this.Card.ComboGlow != null)
                  {
                    this.ActiveEffect.AddCardGLowColor(HighlightElement.Colors.Yellow);
                  }
                  else
                  {
                    this.ActiveEffect.RemoveCardGLowColor(HighlightElement.Colors.Yellow);
                  }
                  // A tutorial step waiting for another action keeps the plain faction material,
                  // so the card shows no playable highlight. Otherwise the true argument turns the
                  // highlight on.
                  if (NoSingleton<GameManager>.Instance.TutorialStep != null &&
                    NoSingleton<GameManager>.Instance.TutorialStep.CurrentExpectAction != TutorialStep.ExpectAction.Event)
                  {
                    this.ActiveEffect.SetCurrentMaterial(this.Card.Faction);
                  }
                  else
                  {
                    this.ActiveEffect.SetCurrentMaterial(this.Card.Faction, true);
                  }
                }
              }
              else
              {
                if (this.ActiveEffect != null)
                {
                  this.ActiveEffect.SetCurrentMaterial(this.Card.Faction);
                }
              }
            }
            else
            {
              if (ActiveEffect != null)
              {
                this.ActiveEffect.SetCurrentMaterial(this.Card.Faction);
              }
            }
          }
        }
      }
      // The Cross shows before the match when _changeState is false, which marks a card for the
      // exchange. During the match it shows for a choice event card whose energy cost exceeds the
      // local hero's current energy.
      if (this.Cross != null)
      {
        if ((!this._changeState && !NoSingleton<GameManager>.Instance.IsStarted) ||
            (NoSingleton<GameManager>.Instance.IsStarted && this.Card != null &&
              (this.Card.EnergyCost > NoSingleton<GameManager>.Instance.BoardState.Heroes[NoSingleton<GameManager>.Instance.PlayerIndex].CurrentEnergy) &&
              isChoiseEventCard))
        {
          this.Cross.SetActive(true);
        }
        else
        {
          this.Cross.SetActive(false);
        }
      }
    }
    /// <summary>
    /// Null target lists count as having targets. With choices, one choice with a null or non-empty
    /// list is enough: choices with 0 and 1 targets give true, and choices with 0 and 0 give false.
    /// Without choices, the card's own list is tested the same way.
    /// </summary>
    public bool HasTargets()
    {
      if (this.Card.ChoiseList.Count > 0)
      {
        foreach (var choice in Card.ChoiseList)
        {
          if (choice.TargetsList == null || choice.TargetsList.Count > 0)
          {
            return true;
          }
        }
        return false;
      }
      return this.Card.TargetsList == null || this.Card.TargetsList.Count > 0;
    }
    /// <summary>
    /// Returns true only in a started match with no emote choices open and the card already
    /// highlighted. Every other path returns false, after doing its side effect.
    /// </summary>
    public override bool TrySelect()
    {
      if (!NoSingleton<GameManager>.Instance.IsStarted && this.CanChangeCard && !SimpleSingleton<GameConfig>.Instance.BlockChangeCards)
      {
        // Saves the highlight state before GameManager processes the exchange, then inverts it.
        // For example, active true makes _changeState false, which shows the Cross in Update.
        this._changeState = this.ActiveEffect.IsActive;
        NoSingleton<GameManager>.Instance.ProcessStartHandCard(this.index);
        this._changeState = !this._changeState;
        if (!NoSingleton<GameManager>.Instance.IsStartCardsChanged && this.Card != null)
        {
          this.ActiveEffect.SetCurrentMaterial(this.Card.Faction, this._changeState);
        }
        return false;
      }
      // A selection event card sends its id through the connection handler and closes the start
      // hand instead of being played.
      if (this.isSelectionEventCard)
      {
        NoSingleton<GameManager>.Instance.ConnectionHandler.SelectCard(this.Card.Id);
        NoSingleton<GameManager>.Instance.HideStartHand();
        return false;
      }
      if (NoSingleton<GameManager>.Instance.IsStarted && !NoSingleton<GameManager>.Instance.PlayerEmoteController.ChoicesActive)
      {
        if (this.ActiveEffect.IsActive)
        {
          return true;
        }
        // These are hints only. They explain why an unhighlighted card can't be played: the board
        // is full, there is too little mana on OurHero, or the target list is empty. Energy is not
        // checked here.
        if (this.Card != null)
        {
          if (this.Card.CardType == "unit" && NoSingleton<GameManager>.Instance.IsPlayerBoardFull())
          {
            NoSingleton<GameManager>.Instance.ContextHelper.ShowContextHelp(ContextHelpType.AssistantPhrase, ContextHelpMessageType.UnitsLimitReached, CustomObject.Empty);
          }
          else
          {
            if (NoSingleton<GameManager>.Instance.OurHero.CurrentMana < this.Card.ManaCost)
            {
              NoSingleton<GameManager>.Instance.ContextHelper.ShowContextHelp(ContextHelpType.AssistantPhrase, ContextHelpMessageType.NotEnoughSupply, CustomObject.Empty);
            }
            else if (this.Card.TargetsList != null && this.Card.TargetsList.Count == 0)
            {
              NoSingleton<GameManager>.Instance.ContextHelper.ShowContextHelp(ContextHelpType.AssistantPhrase, ContextHelpMessageType.NoSuitableTargets, CustomObject.Empty);
            }
          }
        }
        return false;
      }
      return false;
    }
    public override void DoWhenDragStarted()
    {
      NoSingleton<GameManager>.Instance.StartDragging(this);
    }
    /// <summary>
    /// For a spell with targets, entering the field while no battlecry target list is set loads the
    /// card's targets, selects our hero and hides the drag preview. Leaving the field with a list
    /// set brings the preview back and unselects. The drag always goes on.
    /// </summary>
    public override void DoWhenDragInProgress(Vector2 mousePos, bool onTheField)
    {
      if (this.Card.IsSpell)
      {
        if (RelatedCompositeCard.HasTargets)
        {
          if (NoSingleton<GameManager>.Instance.BattlecryTargetList == null)
          {
            if (onTheField)
            {
              NoSingleton<GameManager>.Instance.SetTargetList(this.Card.TargetsList, true);
              NoSingleton<GameManager>.Instance.SelectUnit(NoSingleton<GameManager>.Instance.HeroesList[this.PlayerIndex].Hero, false);
              NoSingleton<GameManager>.Instance.DisableDraggablePreview();
            }
          }
          if (NoSingleton<GameManager>.Instance.BattlecryTargetList != null && !onTheField)
          {
            NoSingleton<GameManager>.Instance.EnableDraggablePreview();
            NoSingleton<GameManager>.Instance.UnselectUnit();
          }
        }
      }
      NoSingleton<GameManager>.Instance.ContinueDragging(mousePos);
    }
    /// <summary>
    /// Auto unselect is skipped while a target list is pending or the start hand is open.
    /// </summary>
    public override bool IsAutoUnselectNeeded()
    {
      return NoSingleton<GameManager>.Instance.BattlecryTargetList == null && !NoSingleton<GameManager>.Instance.StartHandGameObject.activeSelf;
    }
    /// <summary>
    /// Energize mode takes only a choice event card target whose Cross is hidden. It hands that
    /// card back through nextGameUnit and never plays this card. Outside energize mode, dropping
    /// off the field fails.
    /// </summary>
    protected override GameUnitOperationResult TryActivateInternal(bool onTheField, int positionOnField, BaseGameUnit target, ref BaseGameUnit nextGameUnit)
    {
      if (NoSingleton<GameManager>.Instance.EnergizeGameCard != null)
      {
        var card = target as GameCard;
        if (target is GameCard && (target as GameCard).isChoiseEventCard && !card.Cross.activeSelf)
        {
          nextGameUnit = card;
          return GameUnitOperationResult.Succeed;
        }
        return GameUnitOperationResult.Failed;
      }

      if (onTheField)
      {
        // A targeted card stops here with MoreOperationsNeeded, so the target pick can follow. If
        // a target list is already pending, it fails instead, so a second list never replaces the
        // first.
        if (this.Card.TargetsList != null && this.Card.TargetsList.Count > 0)
        {
          if (NoSingleton<GameManager>.Instance.BattlecryTargetList != null)
          {
            return GameUnitOperationResult.Failed;
          }
          NoSingleton<GameManager>.Instance.SetTargetList(this.Card.TargetsList, true);
          if (this.Card.IsUnit)
          {
            // A unit is deployed at once from "hand", from point (PlayerIndex, 0) to (PlayerIndex,
            // positionOnField). The new unit is then selected and set free, so it can pick its
            // battlecry target.
            var unit = NoSingleton<GameManager>.Instance.DeployUnit(DeployAction.CreateDeploy(this.Card, new Point(this.PlayerIndex, 0), new Point(this.PlayerIndex, positionOnField), "hand")).Unit;
            NoSingleton<GameManager>.Instance.SelectUnit(unit, true);
            unit.SetBusyState(BaseGameUnit.PositionState.Free);
          }
          else if (this.Card.IsSpell && RelatedCompositeCard.HasTargets)
          {
            NoSingleton<GameManager>.Instance.SelectUnit(NoSingleton<GameManager>.Instance.HeroesList[this.PlayerIndex].Hero, false);
            NoSingleton<GameManager>.Instance.DisableDraggablePreview();
          }
          else
          {
            NoSingleton<GameManager>.Instance.SelectUnit(this, true);
          }
          NoSingleton<GameManager>.Instance.DisableDraggablePreview();
          return GameUnitOperationResult.MoreOperationsNeeded;
        }
        // A card with choices opens the choice UI unless a target list is pending, and waits for
        // the pick.
        if (Card.ChoiseList.Count > 0 && NoSingleton<GameManager>.Instance.BattlecryTargetList == null)
        {
          NoSingleton<GameManager>.Instance.OnShowChoice(this);
          return GameUnitOperationResult.MoreOperationsNeeded;
        }
        // Untargeted cards are played at once. A card with ParentId is reported through its parent
        // id and ParentIndex, and any other card through its own Id.
        NoSingleton<GameManager>.Instance.ActivateCard(this, positionOnField);
        if (Card.ParentId != null)
        {
          NoSingleton<GameManager>.Instance.ConnectionHandler.PutCard(Card.ParentId, positionOnField, Card.ParentIndex);
        }
        else
        {
          NoSingleton<GameManager>.Instance.ConnectionHandler.PutCard(Id, positionOnField);
        }
        NoSingleton<GameManager>.Instance.DisableDraggablePreview();
        return GameUnitOperationResult.Succeed;
      }
      return GameUnitOperationResult.Failed;
    }
    /// <summary>
    /// On small screens the New marker clears only while the primary mouse button is held, and
    /// elsewhere hovering is enough. Its StringId is also removed from AvailableCards' new-card
    /// list.
    /// </summary>
    void OnMouseOver()
    {
      if (NewCardImage != null && NewCardImage.activeSelf)
      {
        if ((Versions.IsSmallScreen && Input.GetMouseButton(0)) || !Versions.IsSmallScreen)
        {
          this.IsNewCard(false);
          AvailableCards.Instance.RemoveNewCard(this.Card.StringId);
        }
      }
    }
    /// <summary>
    /// The badge is shown only for two or more copies. Counts up to 99 read "X" plus the number,
    /// and larger ones read "x99": 5 shows "X5", 1 is hidden, and 150 shows "x99".
    /// </summary>
    public void SetCountInUserCollection(int count)
    {
      if (this.CountInUserCollectionLabel != null)
      {
        this.CountInUserCollectionLabel.transform.parent.gameObject.SetActive(count >= 2);
        this.CountInUserCollectionLabel.text = count <= 99 ? "X" + count : "x99";
      }
    }
    /// <summary>
    /// Shows the faction label with the localized faction name and colour. The rarity name is set
    /// only where a RarityName label exists.
    /// </summary>
    public void EnableFaction(string faction, string rarity)
    {
      this.FactionLabel.gameObject.SetActive(true);
      this.FactionName.text = LocalizationHelper.GetString(faction, CaseTranslator.Case.MakeFirstLetterUpper);
      this.FactionColor.color = (Color)SimpleSingleton<FactionColors>.Instance.GetFactionColor(faction);
      if (this.RarityName != null)
      {
        this.RarityName.text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<RarityStorage>.Instance.GetName(rarity), CaseTranslator.Case.MakeFirstLetterUpper);
      }
    }
    /// <summary>
    /// true hides the elements now and holds them hidden. false clears the lock before
    /// ReleaseInternal, so the release is not blocked by the lock.
    /// </summary>
    public void SetFieldCaptureLock(bool value)
    {
      m_FieldCaptureLocked = value;
      if (m_FieldCaptureLocked)
        CaptureInternal();
      else
        ReleaseInternal();
    }
    /// <summary>
    /// Hides the elements whatever the lock state, unlike ReleaseInternal.
    /// </summary>
    public override void CaptureInternal()
    {
      CardModelCurrent.SetActive(false);
      Description.gameObject.SetActive(false);
      Mana.gameObject.SetActive(false);
      Name.gameObject.SetActive(false);
    }
    public override void ReleaseInternal()
    {
      if (m_FieldCaptureLocked)
        return;

      CardModelCurrent.SetActive(true);
      Description.gameObject.SetActive(true);
      Mana.gameObject.SetActive(true);
      Name.gameObject.SetActive(true);
    }
    public override bool IsOpensHand()
    {
      return true;
    }
    /// <summary>
    /// Follows the first two checks of TrySelect: a card open to the start-hand exchange and a
    /// selection event card are clicked, not dragged.
    /// </summary>
    public override bool IsDragPossible()
    {
      if (!NoSingleton<GameManager>.Instance.IsStarted && this.CanChangeCard && !SimpleSingleton<GameConfig>.Instance.BlockChangeCards)
      {
        return false;
      }
      if (this.isSelectionEventCard)
      {
        return false;
      }
      return true;
    }
    /// <summary>
    /// Weapons also count as spells here, while the layout and drag code test only Card.IsSpell.
    /// </summary>
    public override bool IsSpell()
    {
      return Card.IsSpell || Card.IsWeapon;
    }
  }
}
