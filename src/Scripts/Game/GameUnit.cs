/*
 * Drives the on-board view of one unit card. It shows the unit's attack and health text with up
 * and down animations and tint colors, rebuilds the unit's effect visuals every frame through its
 * Effects component, and sets the faction highlight that marks a unit able to attack. UpdateUnit
 * binds the view to a Unit data object and gives the stats their first values. Selection and drag
 * send attacks to GameManager. DestroyUnit hides the unit, lets UpdateStatus show a death effect,
 * and removes the composite card about two seconds later from a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Animations;
using UnityEngine;
using Assets.Scripts.Effects;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.Tutorials;
using Assets.Scripts.Game.Effects;
using Assets.Scripts.Log;
using Assets.Scripts.UI.Global;
using Assets.Scripts.UI.SceneContollers.Game;
using TMPro;
using Unit = Assets.Scripts.Game.Data.Unit;

namespace Assets.Scripts.Game
{
	[RequireComponent(typeof(ParentModifier))]
	public class GameUnit : BaseGameUnit
	{
		/// <summary>
		/// These clip names serve both as Resources paths in Awake and as the names the clips are
		/// registered under on each stat's Animation.
		/// </summary>
		public const string STATS_ANIM_NAME_UP = "Card_stats_up";
		public const string STATS_ANIM_NAME_DOWN = "Card_stats_down";

		private Unit _unit;

		public SpriteRenderer UnitBorder;
		public TextMeshPro AttackPower;
		public TextMeshPro Health;
        public bool ActiveEffectBlocker;
        public bool TemporaryActiveEffectBlocker;
        public tk2dTextMesh EffectsList;
		public SpriteRenderer Rarity;
		public SpriteRenderer TypeUnit;
        public ActiveEffectController ActiveEffect;
		public SpriteRenderer image;
		public GameObject AttackPowerNode;
		public GameObject HealthNode;

		private string _deployName;
		public GameObject AttackPowerModelNode;
		public GameObject HealthModelNode;
		private GameObject _deployEffect;
		public GameCompositeCard CompositeCard;
		public GameObject TutorialTooltipEnemy;
		public GameObject TutorialTooltipFriend;


		public bool EffectsEnabled { get; set; }
		public bool TemporaryDeploy { get; set; }
		public bool WaitingForServerResponse { get; set; }
		
		/// <summary>
		/// -1 marks a stat that was never set, so the first assignment (from UpdateUnit) only
		/// writes the text and plays no up or down animation.
		/// </summary>
		private int _attack = -1;
		private int _health = -1;

		/// <summary>
		/// DestroyUnit sets this, and from then on UpdateStatus adds the death effect on every
		/// frame's effect rebuild.
		/// </summary>
		private bool _destroyed;

		/// <summary>
		/// When DestroyUnit passes a null or empty name, UpdateStatus picks a random effect once
		/// and keeps it, so the death effect does not change from frame to frame.
		/// </summary>
		private string _deathEffectName;

		private Animation AttackAnimator { get; set; }
		private Animation HealthAnimator { get; set; }

		public override GameCompositeCard RelatedCompositeCard { get; set; }

		/// <summary>
		/// This stays true while the deploy effect started by OnDeploy is still active, and
		/// UpdateStatus hides the stat nodes for that time.
		/// </summary>
		public bool IsDeploying
		{
			get { return _deployEffect != null && _deployEffect.activeSelf; }
		}

		public Unit Unit
		{
			get { return _unit; }
			set { _unit = value; }
		}

		public override Vector3 RelatedPositionOnField
		{
			get { return RelatedCompositeCard.transform.localPosition; }
		}

		public override int Attack
		{
			get
			{
				return _attack;
			}
			set
			{
				// An animation plays only for a real change after the first set. For example, 3 to
				// 5 plays the up clip, 5 to 2 plays the down clip, and setting 3 again plays
				// nothing.
				if (_attack != -1 && _attack != value)
				{
					if (_attack > value)
					{
						AttackAnimator.Play(STATS_ANIM_NAME_DOWN);
					}
					else
					{
						AttackAnimator.Play(STATS_ANIM_NAME_UP);
					}
				}
				_attack = value;
				// The text is rewritten only when it differs, so repeated equal assignments leave
				// the TextMeshPro untouched.
				if (AttackPower.text != _attack + string.Empty)
				{
					AttackPower.text = _attack + string.Empty;
				}
				// Attack above the card's base attack is tinted green, and attack equal to or
				// below it stays white.
				if(value > Unit.Card.Attack)
				{
					AttackPower.color = new Color(0, 255, 0);
				}
				else
				{
					AttackPower.color = new Color(255, 255, 255);
				}
			}
		}

		public override int Hp
		{
			get
			{
				return _health;
			}
			set
			{
				if (_health != -1 && _health != value)
				{
					if (_health > value)
					{
						HealthAnimator.Play(STATS_ANIM_NAME_DOWN);
					}
					else
					{
						HealthAnimator.Play(STATS_ANIM_NAME_UP);
					}
				}
				_health = value;
				if (Health.text != _health + string.Empty)
				{
					Health.text = _health + string.Empty;
				}
				// Three cases are checked in order: below the unit's HealthMax is red, else above
				// the card's base Health is green, else white. For example, with HealthMax 6 and
				// card Health 4, health 5 is red and health 6 is green.
				if (_health < Unit.HealthMax)
				{
					Health.color = new Color(255, 0, 0);
				}
				else
				{
					if(_health > Unit.Card.Health)
					{
						Health.color = new Color(0, 255, 0);
					}
					else
					{
						Health.color = new Color(255, 255, 255);
					}
				}
			}
		}

		private void Awake()
		{
			EffectsEnabled = true;

			// Each stat text's parent gets an Animation component, created if missing, that holds
			// both clips under their constant names.
			var textMeshes = new List<TextMeshPro>();
			textMeshes.Add(AttackPower);
			textMeshes.Add(Health);
			var animClipUp = Resources.Load(STATS_ANIM_NAME_UP) as AnimationClip;
			var animClipDown = Resources.Load(STATS_ANIM_NAME_DOWN) as AnimationClip;
			foreach (var textMesh in textMeshes)
			{
				var animation = textMesh.gameObject.transform.parent.gameObject.GetComponent<Animation>();
				if (animation == null)
				{
					animation = textMesh.gameObject.transform.parent.gameObject.AddComponent<Animation>();
				}
				if (animation == null)
				{
					ScLogger.LogError("Can't create Animation on stat", ScLogger.ModuleType.World);
					continue;
				}
				animation.AddClip(animClipUp, STATS_ANIM_NAME_UP);
				animation.AddClip(animClipDown, STATS_ANIM_NAME_DOWN);
			}
			// This wraps the text in a new "Text" object at the same place and scale and adds
			// SetStatSize to the text. The SetStatSize check keeps the text from being wrapped a
			// second time.
			if (AttackPower.GetComponent<SetStatSize>() == null)
			{
				var sizeableObject = new GameObject("Text");
				sizeableObject.layer = AttackPower.gameObject.layer;
				sizeableObject.transform.SetParent(AttackPower.transform.parent, false);
				sizeableObject.transform.localPosition = new Vector3(0, 0, 0);
				sizeableObject.transform.localScale = new Vector3(1, 1, 1);
				AttackPower.transform.SetParent(sizeableObject.transform);
				AttackPower.gameObject.AddComponent<SetStatSize>();
			}
			if (Health.GetComponent<SetStatSize>() == null)
			{
				var sizeableObject = new GameObject("Text");
				sizeableObject.layer = Health.gameObject.layer;
				sizeableObject.transform.SetParent(Health.transform.parent, false);
				sizeableObject.transform.localPosition = new Vector3(0, 0, 0);
				sizeableObject.transform.localScale = new Vector3(1, 1, 1);
				Health.transform.SetParent(sizeableObject.transform);
				Health.gameObject.AddComponent<SetStatSize>();
			}

			// After the wrap, the text's grandparent is the original parent that received the
			// Animation above, which is why the lookup goes two levels up. This lookup must come
			// after the wrap block.
			AttackAnimator = AttackPower.gameObject.transform.parent.transform.parent.GetComponent<Animation>();
			HealthAnimator = Health.gameObject.transform.parent.transform.parent.GetComponent<Animation>();
		}
		private void Start()
		{
		}
		/// <summary>
		/// Rebuilding the status every frame keeps effect visuals, the highlight and stat
		/// visibility in step with the Unit data.
		/// </summary>
		void Update()
		{
			UpdateStatus();
		}
		/// <summary>
		/// A deploy from "hand" uses one effect whose stat text is filled from the current attack
		/// and health text, and any other source uses a second effect without stat text. The deploy
		/// sound plays only for the local player's units.
		/// </summary>
		public void OnDeploy(string source)
		{
			if (source == "hand")
			{
				_deployName = "PERM_DPLY1";
				_deployEffect = Effects.ActivatePermanentUnitEffect(_deployName, null).gameObject;
				_deployEffect.GetComponent<DeployStatsSetter>().UpdateText(AttackPower.text, Health.text);
			}
			else
			{
				_deployName = "PERM_DPLY2";
				_deployEffect = Effects.ActivatePermanentUnitEffect(_deployName, null).gameObject;
			}
			if(PlayerIndex == GameManager.Instance.PlayerIndex)
			{
				AudioStorage.Instance.PlayCardActionSound(Unit.Card.StringId, "deploy");
			}
		}

		public void HideStatus()
		{
			HealthModelNode.transform.parent.gameObject.SetActive(false);
			TypeUnit.transform.parent.gameObject.SetActive(false);
			Rarity.gameObject.SetActive(false);
		}

		public void UpdateStatus()
		{
			if (Unit != null)
			{
				if (EffectsEnabled)
				{
					// Effects are cleared and then re-activated from the unit's current effect
					// list, so an effect removed from the data is switched off at the commit
					// below.
					Effects.ClearEffects();
					foreach (Effect effect in Unit.EffectsList)
					{
						Effects.ActivateUnitEffect(effect.Tag, null);
					}

					if (_destroyed)
					{
						if (string.IsNullOrEmpty(_deathEffectName))
						{
							_deathEffectName = DeathEffectContainer.Instance.RandomEffectName;
						}
						Effects.ActivateUnitEffect(_deathEffectName, null);
					}

					Effects.CommitEffects();
				}

                // Green marks a unit that can attack now: it is active, not blocked, owned by the
                // local player, on that player's turn and has attack above zero. These are the
                // same conditions TrySelect accepts.
                if (_unit.IsActive &&
                    !ActiveEffectBlocker && 
                    !TemporaryActiveEffectBlocker &&
                    PlayerIndex == GameManager.Instance.PlayerIndex &&
                    PlayerIndex == GameManager.Instance.CurrentPlayerIndex &&
				    _unit.Damage > 0)
				{
                    ActiveEffect.SetCurrentMaterial(Unit.Card.Faction, true, true, HighlightElement.Colors.Green);
                }
                else
                {
                    ActiveEffect.SetCurrentMaterial(Unit.Card.Faction);
                }

				// During a tutorial step that expects anything other than an Event, the plain
				// faction material overrides the green highlight set above.
				if (GameManager.Instance.TutorialStep != null && GameManager.Instance.TutorialStep.CurrentExpectAction != TutorialStep.ExpectAction.Event)
				{
					ActiveEffect.SetCurrentMaterial(Unit.Card.Faction);
				}

				if (!IsDeploying)
				{
					AttackPowerNode.gameObject.SetActive(true);
					HealthNode.gameObject.SetActive(true);
				}
				else
				{
					AttackPowerNode.gameObject.SetActive(false);
					HealthNode.gameObject.SetActive(false);
				}
			}
		}

		private void OnMouseEnter()
		{
			if (ActiveEffect != null && Unit != null)
			{
                ActiveEffect.SetCurrentMaterial(Unit.Card.Faction, true, true, HighlightElement.Colors.White);
            }
		}

		public TextMeshPro GetTextWithId(string textID)
		{
			TextMeshPro result = null;
			if (textID == "health")
			{
				result = Health;
			}
			else if (textID == "attack")
			{
				result = AttackPower;
			}
			return result;
		}

		void OnMouseExit()
		{
			if (ActiveEffect != null && Unit != null)
			{
                ActiveEffect.SetCurrentMaterial(Unit.Card.Faction, false, true, HighlightElement.Colors.White);
            }
		}

		/// <summary>
		/// Unit must be set before Attack and Hp are assigned, because both setters read Unit.Card
		/// for their color. The stat nodes are shown, re-parented under their model nodes and
		/// centered. The tutorial tooltip appears only on enemy units in a tutorial game.
		/// </summary>
		public void UpdateUnit(GameCompositeCard card, Unit unitData)
		{
			RelatedCompositeCard = card;

			Unit = unitData;
			Id = unitData.Id;

			AttackPowerNode.gameObject.SetActive(true);
			HealthNode.gameObject.SetActive(true);

			if (AttackPowerNode.transform.parent != AttackPowerModelNode.transform.parent)
			{
				AttackPowerNode.transform.parent = AttackPowerModelNode.transform;
			}
			if (HealthNode.transform.parent != HealthModelNode.transform.parent)
			{
				HealthNode.transform.parent = HealthModelNode.transform;
			}

			AttackPowerNode.transform.localPosition = new Vector3(0,0,0);
            HealthNode.transform.localPosition = new Vector3(0, 0, 0);
			Rarity.sprite = Effects.IsEnemyEffects ? RarityStorage.Instance.GetSprite(Unit.Card.Quality, RarityStorage.RarityType.Unit, false) : RarityStorage.Instance.GetSprite(Unit.Card.Quality, RarityStorage.RarityType.Unit, false);
			if (TypeUnit != null)
			{
				// A group id with no sprite hides the type badge's parent object.
				var type = UnitTypesStorage.Instance.GetSprite(Unit.Card.GroupId);
				if (type != null)
				{
					TypeUnit.transform.parent.gameObject.SetActive(true);
					TypeUnit.sprite = type;
				}
				else
				{
					TypeUnit.transform.parent.gameObject.SetActive(false);
				}
			}

			Attack = unitData.Damage;
			Hp = unitData.Health;
			// A card that has a parent id uses the parent card's image.
			var id = string.IsNullOrEmpty(unitData.Card.StringParentId) ? unitData.Card.StringId : unitData.Card.StringParentId;
			image.sprite = ImageCache.Instance.CreateSpriteWithDefault(id, ImageCache.TextureType.CardUnit);
			UpdateStatus();
			if (GameManager.HasInstance() && GameManager.Instance.IsTutorialGame
					&& PlayerIndex != GameManager.Instance.PlayerIndex && TutorialTooltipEnemy != null)
			{
				TutorialTooltipEnemy.SetActive(true);
			}

		}

		/// <summary>
		/// This returns true and plays the attack sound only when the local player owns the unit,
		/// it is that player's turn, nothing blocks input, and the unit is active with attack above
		/// zero. If those checks pass but the unit can't attack, a help message gives the first
		/// matching reason: no attack or a DSBL or PACF effect, then sleep, then no attacks left.
		/// If none of these match, no message is shown.
		/// </summary>
		public override bool TrySelect()
		{
			if (PlayerIndex == GameManager.Instance.PlayerIndex
				&& PlayerIndex == GameManager.Instance.CurrentPlayerIndex
				&& !ActiveEffectBlocker
                && !TemporaryActiveEffectBlocker
                && !GameManager.Instance.AnythingBlocksInput())
			{
					if (Unit.IsActive && Unit.Damage > 0)
					{
						AudioStorage.Instance.PlayCardActionSound(Unit.Card.StringId, "attack");
                        return true;
					}
					else
					{
						if (Unit.Damage <= 0 || Unit.ContainsEffect("DSBL")
							|| Unit.ContainsEffect("PACF"))
						{	
							GameManager.Instance.ContextHelper.ShowContextHelp(ContextHelpType.SimplePhrase, ContextHelpMessageType.UnitCantAttack, CustomObject.Empty);	
						}
						else if (Unit.Sleep)
						{
							GameManager.Instance.ContextHelper.ShowContextHelp(ContextHelpType.SimplePhrase,ContextHelpMessageType.UnitCantAttackThisTurn, CustomObject.Empty);
						}
						else if (Unit.AttacksCount == 0)
						{
							GameManager.Instance.ContextHelper.ShowContextHelp(ContextHelpType.SimplePhrase, ContextHelpMessageType.UnitAlreadyAttacked, CustomObject.Empty);
						}
					}
			}
			return false;
		}

		public override void DoWhenDragStarted()
		{
			GameManager.Instance.SelectUnit(this, true);
		}

		public override bool ContainsEffect(string tag)
		{
			return (Unit!=null)?Unit.ContainsEffect(tag):false;
		}

		protected override GameUnitOperationResult TryActivateInternal(bool onTheField, int positionOnField, BaseGameUnit target, ref BaseGameUnit nextGameUnit)
		{
			// An attack on itself is refused. Any other target is passed to GameManager.Attack and
			// reported as a success.
			if (target == this)
			{
				return GameUnitOperationResult.Failed;
			}
			GameManager.Instance.Attack(this, target);
			return GameUnitOperationResult.Succeed;
		}

		/// <summary>
		/// The death sound changes when the unit carries a CGCY effect. Turning off every child
		/// renderer and collider hides the unit and stops clicks on it. The stored effect name
		/// makes the UpdateStatus call below start showing the death effect.
		/// </summary>
		public void DestroyUnit(string effectName)
		{
			if(PlayerIndex == GameManager.Instance.PlayerIndex)
			{
				if (!Unit.ContainsEffect("CGCY"))
				{
					AudioStorage.Instance.PlayCardActionSound(Unit.Card.StringId, "death");
				}
				else
				{
					AudioStorage.Instance.PlayCardActionSound(Unit.Card.StringId, "se_contingency");
				}
				
			}
			_destroyed = true;
			_deathEffectName = effectName;
			ActiveEffect.HideHighlight();

			foreach (var o in GetComponentsInChildren<Renderer>())
			{
				o.enabled = false;
			}
			foreach (var collider in GetComponentsInChildren<Collider>())
			{
				collider.enabled = false;
			}

			UpdateStatus();
			// The coroutine runs on the GameManager, so it does not depend on this component
			// staying active while the card is removed.
			GameManager.Instance.StartCoroutine(SelfDestroy());
		}

		/// <summary>
		/// This waits until at least two seconds of frame time have passed, then destroys the whole
		/// composite card and has GameManager lay out the remaining units.
		/// </summary>
		private IEnumerator SelfDestroy()
		{
			float timeFromStart = 0;
			while (timeFromStart < 2f)
			{
				timeFromStart += Time.deltaTime;
				yield return null;
			}
			
			Destroy(CompositeCard.gameObject);
			GameManager.Instance.CalculateUnitsPositions();
			yield return null;
		}

		/// <summary>
		/// The first element of parms must be the GameObject to destroy, or the cast throws.
		/// </summary>
		void OnAnimationClompleteCallback(Holoville.HOTween.TweenEvent pCallbackData)
		{
			Destroy((GameObject) ((object[])pCallbackData.parms)[0]);
			GameManager.Instance.CalculateUnitsPositions();
		}

		/// <summary>
		/// Side becomes the owning player index, and Position becomes the slot on that side.
		/// </summary>
		public void SetBoardPosition(Point targetTo)
		{
			PlayerIndex = targetTo.Side;
			UnitBoardIndex = targetTo.Position;
		}

		public override bool IsUnit()
		{
			return true;
		}
	}
}
