using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// A commander's module button on the board (and in the deck editor). It is picked like a
	/// unit and aimed at one of its skill's targets; on the board its slot index is -2.
	/// </summary>
	public class GameAbility : BaseGameUnit
	{
		public const int ABILITY_BOARD_INDEX = -2;

		public Button AbilityButton;
		public HighlightElement CurrentHighlightElement;
		public GameObject GameAbilityEffect;
		public Text CostText;

		private HeroSkill _skill;

		public HeroSkill Skill
		{
			get { return _skill; }
		}

		public bool IsEnemyAbility { get; private set; }

		public bool ActiveEffectBlocker { get; set; }

		/// <summary>
		/// Set while the module's enlarged preview is shown in the deck editor.
		/// </summary>
		public bool Preview { get; set; }

		private void Awake()
		{
			UnitBoardIndex = ABILITY_BOARD_INDEX;
		}

		private void Update()
		{
			if (CurrentHighlightElement == null || _skill == null || !NoSingleton<GameManager>.HasInstance())
			{
				return;
			}
			if (IsUsable())
			{
				CurrentHighlightElement.AddColorState(HighlightElement.Colors.Green, false);
			}
			else
			{
				CurrentHighlightElement.RemoveColorState(HighlightElement.Colors.Green);
			}
		}

		public void UpdateAbilityState(HeroSkill skill, int playerIndex, bool isEnemy)
		{
			_skill = skill;
			PlayerIndex = playerIndex;
			IsEnemyAbility = isEnemy;
			UnitBoardIndex = ABILITY_BOARD_INDEX;
			Id = skill != null ? skill.Id : null;

			if (CostText != null)
			{
				CostText.text = skill == null ? string.Empty : (skill.IsEnergy() ? skill.Energy : skill.Mana).ToString();
			}
			if (AbilityButton != null)
			{
				AbilityButton.interactable = skill != null && !isEnemy && skill.Active && !skill.IsPassive;
			}
		}

		/// <summary>
		/// Empties the slot, as in a deck without this module.
		/// </summary>
		public void Reset()
		{
			_skill = null;
			Id = null;
			Preview = false;
			if (CostText != null)
			{
				CostText.text = string.Empty;
			}
			HideGameAbilityEffect();
		}

		/// <summary>
		/// True when the commander has the supply and energy the module costs.
		/// </summary>
		public bool IsResourceAvailable()
		{
			if (_skill == null || !NoSingleton<GameManager>.HasInstance() || NoSingleton<GameManager>.Instance.BoardState == null)
			{
				return false;
			}
			var hero = NoSingleton<GameManager>.Instance.BoardState.Heroes[PlayerIndex];
			return hero != null && _skill.Mana <= hero.CurrentMana && _skill.Energy <= hero.CurrentEnergy;
		}

		public void ShowGameAbilityEffect()
		{
			if (GameAbilityEffect != null)
			{
				GameAbilityEffect.SetActive(true);
			}
		}

		public void HideGameAbilityEffect()
		{
			if (GameAbilityEffect != null)
			{
				GameAbilityEffect.SetActive(false);
			}
		}

		public override bool IsDragPossible()
		{
			return IsUsable();
		}

		public override bool TrySelect()
		{
			return IsUsable() && !NoSingleton<GameManager>.Instance.AnythingBlocksInput();
		}

		/// <summary>
		/// Shows the skill's targets and draws the aiming arrow from the module.
		/// </summary>
		public override void DoWhenDragStarted()
		{
			var gameManager = NoSingleton<GameManager>.Instance;
			gameManager.SelectUnit(this, false);
			gameManager.SetTargetList(_skill.TargetsList != null ? _skill.TargetsList : new List<string>(), false);
		}

		protected override GameUnitOperationResult TryActivateInternal(bool onTheField, int positionOnField, BaseGameUnit target, ref BaseGameUnit nextGameUnit)
		{
			if (target == null || target == this)
			{
				return GameUnitOperationResult.Failed;
			}
			NoSingleton<GameManager>.Instance.Attack(this, target);
			return GameUnitOperationResult.Succeed;
		}

		private bool IsUsable()
		{
			if (_skill == null || IsEnemyAbility || ActiveEffectBlocker || !NoSingleton<GameManager>.HasInstance())
			{
				return false;
			}
			var gameManager = NoSingleton<GameManager>.Instance;
			return gameManager.IsStarted
				&& PlayerIndex == gameManager.PlayerIndex
				&& gameManager.PlayerIndex == gameManager.CurrentPlayerIndex
				&& _skill.Active && !_skill.IsPassive && !_skill.IsTrigger()
				&& IsResourceAvailable();
		}
	}
}
