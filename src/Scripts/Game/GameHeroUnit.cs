/*
 * Drives the on-screen view of a hero from HeroUnit data. UpdateHero pushes the stats into the
 * text fields, and the Attack and Hp setters play a pulse animation when a stat already shown
 * changes. Awake must run first: it attaches that animation to the stat texts and adds the
 * CanvasGroup that Update fades. Each frame, Update rebuilds the effect visuals from the hero's
 * effect list, toggles the green "can act" highlight and shows the attack badge only while damage
 * is positive. TrySelect and TryActivateInternal connect player input to GameManager, either
 * giving context help or starting an attack on a target.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Data;
using Assets.Scripts.UI.SceneContollers.Game;
using Holoville.HOTween;
using UnityEngine;
using Color = UnityEngine.Color;
using Random = UnityEngine.Random;

using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Assets.Scripts.Game
{
    public class GameHeroUnit : BaseGameUnit
    {
        /// <summary>
        /// Name under which the stat-change clip is loaded from Resources and registered on each
        /// stat text.
        /// </summary>
        public const string STATS_ANIM_NAME = "Hero_stats_change";

        public bool IsEnemy;

        public Text AttackText;
        public Text HealthText;

        public Text EnergyText;

        public Image EnergyBar;

        public Text Firepower;
        public Text Psycharge;

        public Image HeroImage;

        public HighlightElement HeroImageActive;

        /// <summary>
        /// While true, it suppresses both the green highlight and selection, even on the owner's
        /// turn.
        /// </summary>
        public bool ActiveEffectBlocker;

        /// <summary>
        /// When false, Update stops rebuilding effect visuals and keeps whatever was last
        /// committed.
        /// </summary>
        public bool EffectsEnabled = true;

        /// <summary>
        /// Parent of AttackText; its CanvasGroup alpha hides or shows the attack badge.
        /// </summary>
        private GameObject _attackNode;

        private HeroUnit _heroUnit;
        /// <summary>
        /// Energy bar fill tween still running, killed before a new one starts.
        /// </summary>
        private Tweener _currentEnergyTweener;
        /// <summary>
        /// -1 means nothing has been shown yet, so the first assignment sets the value without
        /// playing the change animation.
        /// </summary>
        private int _attack = -1;
        private int _health = -1;
        private Animation AttackAnimator { get; set; }
        private Animation HealthAnimator { get; set; }
        private Animation FirepowerAnimator { get; set; }
        private Animation PsyChargeAnimator { get; set; }

        public override int Attack
        {
            get
            {
                return _attack;
            }
            set
            {
                // Animates only on a real change after the first value. For example, -1 to 2 is
                // silent, 2 to 3 plays the clip and 3 to 3 does not.
                if (_attack != -1 && _attack != value)
                {
                    AttackAnimator.Play(STATS_ANIM_NAME);
                }

                _attack = value;

                AttackText.text = string.Empty + value;
            }
        }

        /// <summary>
        /// Hides the parents of the bar and the text, not just the widgets; a field left unassigned
        /// is skipped.
        /// </summary>
        public void HideEnergyBar()
        {
            if (EnergyBar != null)
            {
                EnergyBar.transform.parent.gameObject.SetActive(false);
            }
            if (EnergyText != null)
            {
                EnergyText.transform.parent.gameObject.SetActive(false);
            }
        }

        public void ShowEnergyBar()
        {
            if (EnergyBar != null)
            {
                EnergyBar.transform.parent.gameObject.SetActive(true);
            }
            if (EnergyText != null)
            {
                EnergyText.transform.parent.gameObject.SetActive(true);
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
                // Uses the same -1 sentinel rule as Attack.
                if (_health != -1 && _health != value)
                {
                    HealthAnimator.Play(STATS_ANIM_NAME);
                }

                _health = value;

                HealthText.text = string.Empty + value;

                // Health below the hero's maximum is tinted red; full health is white.
                if (_health < HeroUnit.MaxHealth)
                {
                    HealthText.color = new Color(255, 0, 0);
                }
                else
                {
                    HealthText.color = new Color(255, 255, 255);
                }
            }
        }

        public HeroUnit HeroUnit
        {
            get
            {
                return _heroUnit;
            }
            // Assigning null throws here, because Id is copied from the value before anything
            // else.
            set
            {
                _heroUnit = value;

                Id = value.Id;

                // A UI image gets a faction texture from the image cache keyed by BotId; otherwise
                // a tk2dSprite on the same object is switched to the sprite named by BotId.
                if (HeroImage != null)
                {
                    HeroImage.sprite = SimpleSingleton<ImageCache>.Instance.TextureForKey(_heroUnit.BotId, (texture1) =>
                    {
                    }
                        , ImageCache.TextureType.Faction);
                }
                else
                {
                    var heroSprite = GetComponent<tk2dSprite>();
                    if (heroSprite != null)
                    {
                        heroSprite.SetSprite(_heroUnit.BotId);
                    }
                }
            }
        }

        /// <summary>
        /// All five stat texts and HeroImageActive must be assigned, or Awake throws.
        /// </summary>
        private void Awake()
        {
            AttackText.text = "0";
            HealthText.text = "?";

            _attackNode = AttackText.transform.parent.gameObject;

            // Added once here so Update can fade the attack badge through alpha without adding
            // components every frame.
            _attackNode.AddComponent<CanvasGroup>();

            HeroImageActive.gameObject.AddComponent<SetGlowSize>();

            List<Text> texts = new List<Text>();
            texts.Add(AttackText);
        	texts.Add(HealthText);
            texts.Add(Firepower);
            texts.Add(Psycharge);
            texts.Add(EnergyText);

            // The same clip is attached to every stat text; EnergyText also gets one, but no
            // animator reference is kept for it.
            var clip = Resources.Load(STATS_ANIM_NAME) as AnimationClip;

            foreach (var text in texts)
            {
                var anim = text.gameObject.AddComponent<Animation>();
                anim.AddClip(clip, STATS_ANIM_NAME);
            }

            AttackAnimator = AttackText.GetComponent<Animation>();
            HealthAnimator = HealthText.GetComponent<Animation>();
            FirepowerAnimator = Firepower.GetComponent<Animation>();
            PsyChargeAnimator = Psycharge.GetComponent<Animation>();
        }

        // Use this for initialization
        private void Start()
        {
            Effects.Prefix = "Hero_";
            // A hero uses -1 as its board index.
            UnitBoardIndex = -1;
        }

        // Update is called once per frame
        private void Update()
        {
            if (_heroUnit != null && EffectsEnabled)
            {
                // Effects are rebuilt from scratch every frame: clear, activate each current tag,
                // then commit.
                Effects.ClearEffects();
                foreach (Effect effect in _heroUnit.EffectsList)
                {
                    Effects.ActivateUnitEffect(effect.Tag);
                }
                Effects.CommitEffects();
            }

            if (GameManager.Instance.IsStarted)
            {
                // The hero can act if it is active itself or its weapon is active.
                if (HeroUnit.IsActive || (HeroUnit.Weapon != null && HeroUnit.Weapon.Active))
                {
                    // Green shows only when it is the local player's turn, this hero belongs to
                    // the local player and nothing is blocking.
                    if (GameManager.Instance.PlayerIndex == GameManager.Instance.CurrentPlayerIndex && PlayerIndex == GameManager.Instance.PlayerIndex && !ActiveEffectBlocker)
                    {
                        HeroImageActive.AddColorState(HighlightElement.Colors.Green, false);
                    }
                    else
                    {
                        HeroImageActive.RemoveColorState(HighlightElement.Colors.Green);
                    }
                }
                else
                {
                    HeroImageActive.RemoveColorState(HighlightElement.Colors.Green);
                }
            }

            // The attack badge is visible only while damage is above zero, and with no hero it
            // stays hidden.
            if (HeroUnit != null && HeroUnit.Damage > 0)
            {
                _attackNode.GetComponent<CanvasGroup>().alpha = 1;
            }
            else
            {
                _attackNode.GetComponent<CanvasGroup>().alpha = 0;
            }
        }

        public override string GetDescription()
        {
            if (HeroUnit != null)
            {
                // Name, psycharge and firepower, each on its own line; an empty string when no
                // hero is set.
                return string.Empty + HeroUnit.Hero.Name + "\nPsycharge: " + HeroUnit.PsyCharge + "\nFirepower: " + HeroUnit.Power;
            }
            return string.Empty;
        }

        public override bool ContainsEffect(string tag)
        {
            return HeroUnit != null && HeroUnit.ContainsEffect(tag);
        }

        public override bool TrySelect()
        {
            // Only the owner, on their own turn and not blocked, can select the hero; every other
            // path returns false.
            if (PlayerIndex == GameManager.Instance.PlayerIndex && PlayerIndex == GameManager.Instance.CurrentPlayerIndex && !ActiveEffectBlocker)
            {
                if (HeroUnit.IsActive || (HeroUnit.Weapon != null && HeroUnit.Weapon.Active))
                {
                    UnitySingleton<AudioStorage>.Instance.PlayCardActionSound("hero", "se_select");
                    return true;
                }
                else if (HeroUnit.Damage <= 0 || HeroUnit.ContainsEffect("DSBL"))
                {
                    GameManager.Instance.ContextHelper.ShowContextHelp(ContextHelpType.SimplePhrase, ContextHelpMessageType.CommanderCantAttack, CustomObject.Empty);
                }
                else
                {
                    GameManager.Instance.ContextHelper.ShowContextHelp(ContextHelpType.SimplePhrase, ContextHelpMessageType.CommanderAlreadyAttacked, CustomObject.Empty);
                }
            }
            return false;
        }

        public override void DoWhenDragStarted()
        {
            GameManager.Instance.SelectUnit(this, true);
        }

        protected override GameUnitOperationResult TryActivateInternal(bool onTheField, int positionOnField, BaseGameUnit target, ref BaseGameUnit nextGameUnit)
        {
            // Targeting itself fails; any other target is handed to GameManager as an attack, and
            // success is reported without checking the result.
            if (target == this)
            {
                return GameUnitOperationResult.Failed;
            }

            GameManager.Instance.Attack(this, target);

            return GameUnitOperationResult.Succeed;
        }

        /// <summary>
        /// Only "energy" and "health" are recognised; any other id gives null.
        /// </summary>
        public Text GetTextWithId(string textID)
        {
            if (textID == "energy")
            {
                return EnergyText;
            }
            if (textID == "health")
            {
                return HealthText;
            }
            return null;
        }

        public void UpdateHero(HeroUnit heroUnit, int index)
        {
            // The hero is assigned first so Id and the portrait are set, and then the stats go
            // through the animating setters.
            HeroUnit = heroUnit;
            PlayerIndex = index;

            Attack = heroUnit.Damage;
            Hp = heroUnit.Health;

            // The psycharge and firepower badges are shown only for positive values, but their
            // text is updated either way.
            Psycharge.transform.parent.gameObject.SetActive(heroUnit.PsyCharge > 0);
            Psycharge.text = heroUnit.PsyCharge.ToString();

            Firepower.transform.parent.gameObject.SetActive(heroUnit.Power > 0);
            Firepower.text = heroUnit.Power.ToString();

            EnergyText.text = heroUnit.CurrentEnergy.ToString();

            // Stops the previous fill tween so two tweens never fight over fillAmount.
            if (_currentEnergyTweener != null)
            {
                _currentEnergyTweener.Kill();
                _currentEnergyTweener = null;
            }

            // Tweens the fill to the current/max energy ratio over 0.2 s. For example, 3 of 5
            // energy gives 0.6.
            _currentEnergyTweener = HOTween.To(EnergyBar, 0.2f, "fillAmount", ((float)heroUnit.CurrentEnergy / heroUnit.MaxEnergy), false, EaseType.EaseOutSine, 0f);

            // Marks the cipher list as the enemy's when this hero's index is not the local
            // player's, then runs it.
            HeroUnit.CypherList.IsEnemy = !(index == GameManager.Instance.PlayerIndex);
            HeroUnit.CypherList.Perfom();
        }

        public override bool IsUnit()
        {
            return true;
        }

        /// <summary>
        /// The white hover state is added and removed separately from the green action state.
        /// </summary>
        private void OnMouseEnter()
        {
            HeroImageActive.AddColorState(HighlightElement.Colors.White, false);
        }

        private void OnMouseExit()
        {
            HeroImageActive.RemoveColorState(HighlightElement.Colors.White);
        }

        /// <summary>
        /// Heroes can always be dragged to start an attack and never show a preview.
        /// </summary>
        public override bool IsDragPossible()
        {
            return true;
        }

        public override bool IsNeedPreview()
        {
            return false;
        }
    }
}
