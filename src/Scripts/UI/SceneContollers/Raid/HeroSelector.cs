/*
 * Shows the heroes available for a raid, keeps the hero info panel in step with the selected
 * faction, and sends the player's final choice to the raid manager. Init wires the faction
 * buttons, the choose and info buttons and the carousel, and subscribes to the shared faction
 * container. The selected hero is always looked up from the container's current faction value.
 * Setting Cards rebuilds the toggles and the carousel. After ChooseHero runs, faction changes are
 * forced back to the chosen hero. Init has to run before Cards is set, because UpdateHeroes reads
 * the faction container and the toggles' parent.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.MenuControllers.PlayMenu;
using Assets.Scripts.Popups;
using Assets.Scripts.Raid;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.Carousel;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;
using Faction = Assets.Scripts.UI.SceneContollers.DeckBuilder.ISingleElementContainer<string>;

namespace Assets.Scripts.UI.SceneContollers.Raid
{
	/// <summary>
	/// Класс отвечает за то, чтобы
	/// 1. установить правильные картинки и текст на перелистывании вкладок в соответствии с текущим героем и интерфейсом
	/// 2. выбрать героя для начала рейда, отправить на сервер выбор и выйти в рейд
	/// </summary>
	public class HeroSelector : MonoBehaviour
	{
		#region Variables

		[SerializeField]
		private Button _chooseHeroButton;

		[SerializeField]
		private Button _fullInfoButton;

		public GameObject HeroBlock;

		public Text Name;
		public Text Faction;
		public Text SpecialAbility;
		public Text KeyAbility;
		public Text GameFocus;

		public Image AbilityIcon;

		private Hero _currentHero;

		private Hero _chosenHero;
		public GameObject HeroContainer;
		private IResponse[] _cards;
		public Toggle[] HeroesToggle;

		public HeroImageController HeroImageController;

		public GameObject Background;

		public CarouselControl CarouselControl;

		private Faction _factionContainer;

		private IUserActionsBinder _userActionsBinder;

		private Transform _togglesParent;
		#endregion

		/// <summary>
		/// Assigning cards at once rebuilds the toggles and the carousel through UpdateHeroes.
		/// </summary>
		public IResponse[] Cards
		{
			get { return _cards; }
			set
			{
				_cards = value;
				UpdateHeroes();
			}
		}

		/// <summary>
		/// Устанавливает героев, сохраняет биндер, отображает информацию про героя
		/// </summary>
		/// <param name="binder"></param>
		/// <param name="factionContainer"> </param>
		public void Init(UserActionsBinder binder, Faction factionContainer)
		{
			// UpdateHeroes returns toggles to this parent when it removes their carousel wrappers.
			// HeroesToggle must not be empty here.
			_togglesParent = HeroesToggle[0].transform.parent;
			_factionContainer = factionContainer;
			// OnDestroy removes this subscription.
			_factionContainer.Changed += OnHeroChanged;

			foreach (var toggle in HeroesToggle)
			{
				toggle.GetComponent<FactionFilterButton>().Init(binder, factionContainer);
			}
			_userActionsBinder = binder;

			binder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_chooseHeroButton), ChooseHero);
		    binder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_fullInfoButton), ShowHeroInfoPopuop);

			if (CarouselControl != null)
			{
				CarouselControl.Init(binder);
			}
			// Fills the panel for whatever faction the container already holds.
			OnHeroChanged();
		}

		private void OnHeroChanged()
		{
			// Once a hero is chosen, any faction change is overwritten with the chosen hero's
			// lowercased faction, so the selection stays locked.
			if (_chosenHero != null)
			{
				_factionContainer.Value = _chosenHero.Faction.ToLower();
			}
			else
			{
				UpdateCurrentHero();
				OnHeroChange();
			}

		}

		private void OnDestroy()
		{
			if (_factionContainer != null)
				_factionContainer.Changed -= OnHeroChanged;
		}

		private Hero SelectedHero
		{
			get
			{
				var availableHeroes = (AvailableHeroes)SimpleSingleton<GlobalManager>.Instance.Requests["out.myheroes"];
				// Callers treat a null result as no hero for the current faction.
				return availableHeroes.FindByFaction(_factionContainer.Value);
			}
		}

		private void OnHeroChange()
		{
			// Форсировано установили фракцию - убираем фоновый герой-логотип на карусели
			Background.SetActive(false);
			_currentHero = SelectedHero;
			if (_currentHero != null)
				HeroImageController.SetImage(_currentHero.Faction, true);
		}

		/// <summary>
		/// Обновляет информацию про текущего героя. Может очистить поля с информацией про героя
		/// </summary>
		public void UpdateCurrentHero()
		{
			var hero = SelectedHero;
			if (hero == null)
			{
				Name.text = string.Empty;
				Faction.text = string.Empty;
				KeyAbility.text = string.Empty;
				GameFocus.text = string.Empty;
				SpecialAbility.text = string.Empty;
				// A fully transparent color hides the icon but keeps its sprite.
				AbilityIcon.color = new Color(0, 0, 0, 0);
				HeroBlock.SetActive(false);
			}
			else
			{
				Name.text = hero.Name;
				KeyAbility.text = hero.KeyAbility;
				GameFocus.text = hero.GameFocus;
				Faction.text = hero.FactionName;
				SpecialAbility.text = hero.Skill.Description;
				AbilityIcon.color = new Color(1, 1, 1, 1);
				AbilityIcon.sprite = SimpleSingleton<AbilityIconsProvider>.Instance.GetOffAbilityIcon(hero.Faction);
				HeroBlock.SetActive(true);
			}
		}

		/// <summary>
		/// Отображает popup с информацией про текущего героя
		/// </summary>
		public void ShowHeroInfoPopuop()
		{
			var selectedHero = SelectedHero;
			if (selectedHero != null)
				SimpleSingleton<PopupController>.Instance.ShowHeroInfoPopup(selectedHero);
		}

		/// <summary>
		/// Отображает выбор героев для игрока
		/// </summary>
		public void UpdateHeroes()
		{
			HeroContainer.SetActive(true);
			// If Cards is null, or any element is not a Hero, the container is hidden and the
			// toggles and carousel are left as they were.
			if (Cards != null)
				for (var i = 0; i < Cards.Length; i++)
				{
					if (Cards == null || !(Cards[i] is Hero))
					{
						HeroContainer.SetActive(false);
						return;
					}
				}
			else
			{
				HeroContainer.SetActive(false);
				return;
			}

			// Every toggle is disabled first. A toggle is enabled again only if its
			// FactionFilterValue matches some card's faction, ignoring case.
			foreach (var testToggle in HeroesToggle)
			{
				testToggle.interactable = false;
			}

			// Cards are the outer loop, so firstFaction comes from the earliest matching card. For
			// example, cards [Terran, Annunaki] with toggles for both give "terran".
			string firstFaction = null;
			for (var i = 0; i < Cards.Length; i++)
			{
				foreach (var toggle in HeroesToggle)
				{
					var hero = Cards[i] as Hero;
					if (toggle.GetComponent<FactionFilterButton>().FactionFilterValue.ToLower() == hero.Faction.ToLower())
					{
						if (firstFaction == null)
						{
							firstFaction = hero.Faction.ToLower();
						}
						toggle.interactable = true;
					}
				}
			}
			// A faction already chosen is kept. If no card matched a toggle, this assigns null.
			if (_factionContainer.Value == null)
			{
				_factionContainer.Value = firstFaction;
			}

			
			if (CarouselControl != null)
			{
				// Swapping in an empty list hands back the old items. Each wrapper's toggle goes
				// back to its original parent before the wrapper is destroyed, so the toggles
				// survive.
				var oldCarouselElements = CarouselControl.ChangeContent(new List<ICarouselItem>(), 0);
				foreach (var carouselItem in oldCarouselElements)
				{
					var ccIte = carouselItem as ContainerCarouselItem;
					ccIte.Child.SetParent(_togglesParent, false);
					DestroyImmediate(ccIte.gameObject);
				}

				var newCarouselElements = new List<ContainerCarouselItem>();
				foreach (var toggle in HeroesToggle)
				{
					// Toggles with no matching hero are hidden and left out of the carousel.
					if (!toggle.interactable)
					{
						toggle.gameObject.SetActive(false);
						continue;
					}
					toggle.gameObject.SetActive(true);
					var container = new GameObject("Carousel scroll item");

					container.AddComponent<RectTransform>();
					container.AddComponent<CanvasGroup>();

					var item = container.gameObject.AddComponent<ContainerCarouselItem>();

					var toggleCopied = toggle;
					// The toggle's RectTransform becomes the item's content, and the carousel
					// turns that toggle on or off through the callback.
					item.Init(_userActionsBinder, toggle.GetComponent<RectTransform>(), delegate(bool b)
					{
						toggleCopied.isOn = b;
					});



					newCarouselElements.Add(item);

				}
				// The carousel gets only the enabled toggles, starting at index 0.
				CarouselControl.ChangeContent(newCarouselElements.Cast<ICarouselItem>(), 0);
			}

		}

		/// <summary>
		/// Пользователь выбрал героя. Ничего не меняем и отправляем выбор на сервер
		/// </summary>
		private void ChooseHero()
		{
			// Only the first press while a hero is selected counts. Later presses do nothing.
			if (SelectedHero != null && _chosenHero == null)
			{
				_chosenHero = SelectedHero;
				HeroImageController.HeroesAnimator.gameObject.SetActive(false);
				SimpleSingleton<RaidManager>.Instance.RaidMakeChoice(SelectedHero.UniqueId);
			}
		}
	}
}
