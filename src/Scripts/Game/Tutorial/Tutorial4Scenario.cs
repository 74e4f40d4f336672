/*
 * Builds the "tutorial_5" deck-building tutorial as a linear sequence of steps, where each step
 * pairs an action with a condition. GetScenario chains these pairs through
 * TutorialScenario.TutorialScenarioBuilder, and the private helpers fill those slots. The actions
 * drive the shared TutorialPopup singleton: its text keys, buttons, arrows and a replaceable
 * update callback. They also raise GameConfig block flags and install button-command overrides.
 * Finalizator lowers those flags and removes the overrides. On small screens, several steps swap
 * UI checks for a temporary tap listener. That listener's static state is shared between the steps
 * that start it and the steps that stop it.
 */
using System;
using Assets.A_A_Test_place.Script;
using Assets.Dependencies;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.CardAnimation;
using Assets.Scripts.Engine.Gui;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Engine.Tutorial;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Game.PopupControllers;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.Stacking;
using Assets.Scripts.UI.SceneContollers.Common;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using UnityEngine;
using Assets.Scripts.UI.Core;

namespace Assets.Scripts.Game.Tutorial
{
	
	public class Tutorial4Scenario
	{
		/// <summary>
		/// Holds the scenario id. GetScenario, DontAllowPlay and the StartTutorial step repeat the
		/// same literal instead of using this constant, so a change to the id has to be made in
		/// every one of those places.
		/// </summary>
		public const string TUTORIAL_4 = "tutorial_5";

		/// <summary>
		/// Binder created by StartInputListening and disposed by EndInputListening. It is static,
		/// so it survives from the step that opens the listener to the step that closes it.
		/// </summary>
		private static UserActionsBinder _actionsBinder;

		/// <summary>
		/// Set by any mouse-down that the temporary listener catches, and cleared each time
		/// IsTapped reads it.
		/// </summary>
		private static bool _wasTap;

		/// <summary>
		/// Tracks whether StartInputListening has run without a matching EndInputListening. This
		/// lets the extra EndInputListening call in Finalizator do nothing when the listener is
		/// already closed.
		/// </summary>
		private static bool _startInputListening;

		/// <summary>
		/// Condition for steps that only apply settings and should run as soon as their turn comes.
		/// </summary>
		private static bool AlwaysTrue()
		{
			return true;
		}

		/// <summary>
		/// Holds back a step while the tutorial popup is still active. This is how steps that show
		/// an "ok" popup wait before the next step's action runs.
		/// </summary>
		private static bool NoTutorialsConditions()
		{
			return !UnitySingleton<TutorialPopup>.Instance.IsActive();
		}

		private static bool NoPreviewPopupCondtion()
		{
			return !UnitySingleton<PopupsController>.Instance.IsAnyPopupsOnScene();
		}

		private static bool InitialCondition()
		{
			return "SplashScene" != SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() && !UnitySingleton<TutorialPopup>.Instance.IsActive();
		}

		private static void InitialStep()
		{
			if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "HomeScene")
			{
				UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
			}
		}

		/// <summary>
		/// Used negated as the condition of the step that hides the tutorial popup once the player
		/// has left the home scene.
		/// </summary>
		private static bool IsHomeScreen()
		{
			return SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "HomeScene";
		}

		/// <summary>
		/// Registered with SetFinalizator. Lowers every GameConfig flag the scenario raises,
		/// removes the button-command overrides, and restores deck-builder controls that individual
		/// steps disabled or locked.
		/// </summary>
		private static void Finalizator()
		{
			UnityEngine.Debug.LogError("finalizator 4");
			SimpleSingleton<GameConfig>.Instance.ActivateChooseHeroButton = false;
			SimpleSingleton<GameConfig>.Instance.BlockChooseHeroButton = false;
			SimpleSingleton<GameConfig>.Instance.TutorialNotActiveOverride = false;
			SimpleSingleton<GameConfig>.Instance.BlockEditButton = false;
			SimpleSingleton<GameConfig>.Instance.BlockDeleteButton = false;
			SimpleSingleton<GameConfig>.Instance.BlockFusionModeButton = false;
			SimpleSingleton<GameConfig>.Instance.BlockCardModulesToggle = false;
			SimpleSingleton<GameConfig>.Instance.BlockBackDeckBuilderButton = false;
			SimpleSingleton<GameConfig>.Instance.BlockDeckScroll = false;
			SimpleSingleton<GameConfig>.Instance.BlockCreateDeckButton = false;
			SimpleSingleton<GameConfig>.Instance.BlockObjects = false;
			SimpleSingleton<GameConfig>.Instance.BlockOpenProfileButton = false;
            SimpleSingleton<GameConfig>.Instance.BlockDeckBuilderFiltersPanelMovement = false;
            // Removes the OpenModeSelectionScreen override installed by the second step, plus any
            // overrides for the deck-builder and shop commands, so those buttons go back to their
            // normal commands.
            GlobalRoot.Instance.ButtonCommandsStorage.RemoveActionOverride(ButtonCommandTypes.OpenModeSelectionScreen);
			GlobalRoot.Instance.ButtonCommandsStorage.RemoveActionOverride(ButtonCommandTypes.OpenDeckBuilder);
			GlobalRoot.Instance.ButtonCommandsStorage.RemoveActionOverride(ButtonCommandTypes.OpenShopPopup);
			// The deck-builder restoration is skipped when no DeckManager exists, which happens
			// when the scenario ends outside the deck builder.
			if (DeckManager.HasInstance())
			{
				DeckManager.Instance.IdFilter.Value = null;
				// Re-enables the new-deck button at index 1 of NewDeckGameObjects, which
				// PopupDeckTutorial6 made non-interactable.
				DeckManager.Instance.BuilderUi.NewDeckGameObjects[1].GetComponent<UnityEngine.UI.Button>().interactable = true;
				if (DeckManager.Instance.BuilderUi.DeckEditor.DeckInfoToggle != null)
				{
					DeckManager.Instance.BuilderUi.DeckEditor.DeckInfoToggle.isOn = false;
					DeckManager.Instance.BuilderUi.DeckEditor.DeckInfoToggle.interactable = true;
				}
				if (DeckManager.Instance.BuilderUi.OpenBoosterOpenerButton != null)
				{
					DeckManager.Instance.BuilderUi.OpenBoosterOpenerButton.interactable = true;
				}
				DeckManager.Instance.RunLeftSideAnimation(true, false);
			}
			// Hiding the popup and clearing its update callback must come before
			// OpenAllFactionsInCarousel. That call installs a fresh callback, and a later
			// OverrideUpdate(null) would discard it.
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
			UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(null);
			if (Versions.IsSmallScreen)
			{
				EndInputListening();
			}
			// On small screens this queues the carousel unlock. The HeroesScreen call below
			// separately undoes the faction limits set by PopupDeckTutorial7 and
			// PopupDeckTutorial8.
			OpenAllFactionsInCarousel();
			if (DeckManager.HasInstance())
			{
				DeckManager.Instance.BuilderUi.HeroesScreen.OpenAllFactions();
			}
		}

		/// <summary>
		/// Installed on desktop as the override for the mode-selection button. Instead of starting
		/// play, it closes the chat and friends popups and shows the tutorial popup with two
		/// choices. It also clears BlockDeckBuilderButton so the deck builder can be reached.
		/// </summary>
		private static void DontAllowPlay()
		{
			UnitySingleton<ChatController>.Instance.CloseFriendsPopup();
			UnitySingleton<ChatController>.Instance.CloseChatPopup();
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, true, false);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_1");
			// Left button: postpones the scenario and opens the current deck for editing, either
			// as a popup on the duel screen or by loading DeckBuilderScene. It first copies the
			// selected deck from DecksScroll into MainMenuManager.EditCurrentDeck when one is
			// selected.
			UnitySingleton<TutorialPopup>.Instance.SetLeftButtonAction(delegate
			{
				// With a postpone count above zero, the postpone happens at once. At zero, the
				// same work runs only after the player confirms in an are-you-sure popup.
				if (SimpleSingleton<TutorialScenarios>.Instance.GetCurrentPostponeCountForScenario("tutorial_5") > 0)
				{
					UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
					SimpleSingleton<TutorialsController>.Instance.PostponeScenario();
					if (NoSingleton<DecksScroll>.HasInstance() && NoSingleton<DecksScroll>.Instance.SelectedDeckButton != null)
					{
						UnitySingleton<MainMenuManager>.Instance.EditCurrentDeck = NoSingleton<DecksScroll>.Instance.SelectedDeckButton.Deck;
					}
					if (UnitySingleton<MainMenuManager>.Instance.IsDuelScreen)
					{
						SimpleSingleton<PopupController>.Instance.ShowEditDeckPopup();
					}
					else
					{
						UnitySingleton<SceneLoader>.Instance.GoToNextScene("DeckBuilderScene");
					}
				}
				else
				{
					AreYouSurePopup component = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();
					component.ContentString = SimpleSingleton<Strings>.Instance.GetString("are_you_sure_deck_builder");
					AreYouSurePopup areYouSurePopup = component;
					areYouSurePopup.YesClick = delegate(AreYouSurePopup thisPopup)
					{
						UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
						SimpleSingleton<TutorialsController>.Instance.PostponeScenario();
						if (NoSingleton<DecksScroll>.HasInstance() && NoSingleton<DecksScroll>.Instance.SelectedDeckButton != null)
						{
							UnitySingleton<MainMenuManager>.Instance.EditCurrentDeck = NoSingleton<DecksScroll>.Instance.SelectedDeckButton.Deck;
						}
						if (UnitySingleton<MainMenuManager>.Instance.IsDuelScreen)
						{
							SimpleSingleton<PopupController>.Instance.ShowEditDeckPopup();
						}
						else
						{
							UnitySingleton<SceneLoader>.Instance.GoToNextScene("DeckBuilderScene");
						}
					};
				}
			});
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			SimpleSingleton<GameConfig>.Instance.BlockDeckBuilderButton = false;
			// Right button: hides the popup, cancels any pending duel and resets both duel flags,
			// clears EditCurrentDeck, and then always loads DeckBuilderScene.
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(delegate
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, true);
				if (UnitySingleton<MainMenuManager>.Instance.IsDuelScreen)
				{
					UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.CancelDuel();
					UnitySingleton<MainMenuManager>.Instance.IsInvitedForDuel = false;
					UnitySingleton<MainMenuManager>.Instance.IsWaitingForDuel = false;
				}
				if (UnitySingleton<MainMenuManager>.HasInstance())
				{
					UnitySingleton<MainMenuManager>.Instance.EditCurrentDeck = null;
				}
				UnitySingleton<SceneLoader>.Instance.GoToNextScene("DeckBuilderScene");
			});
		}

		private static void PopupDeckTutorial1()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, false);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, false);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_3");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			Transform transform = DeckManager.Instance.BuilderUi.CardsField.transform;
			GameCompositeCard gameCompositeCard = null;
			for (int i = 0; i < transform.childCount; i++)
			{
				GameCompositeCard component = transform.GetChild(i).GetComponent<GameCompositeCard>();
				if (component != null && component.gameObject.activeSelf && component.Card.Card.CardType == "tactic")
				{
					gameCompositeCard = component;
				}
			}
			if (gameCompositeCard != null)
			{
				DeckCardPreviewPopupController.ShowPopup(gameCompositeCard.Card.Card);
			}
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(delegate
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
				UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(delegate
				{
					if (!NoPreviewPopupCondtion())
					{
						UnitySingleton<TutorialPopup>.Instance.SetCanvasAlpha(0f);
					}
					else
					{
						UnitySingleton<TutorialPopup>.Instance.SetCanvasAlpha(1f);
					}
				});
			});
		}

		private static void ActivateFactionToggle(string faction)
		{
			if (!DeckManager.HasInstance())
			{
				return;
			}
			if (!Versions.IsSmallScreen)
			{
				for (int i = 0; i < DeckManager.Instance.BuilderUi.FactionsFilterGroup.transform.childCount; i++)
				{
					FactionFilterButton component = DeckManager.Instance.BuilderUi.FactionsFilterGroup.transform.GetChild(i).GetComponent<FactionFilterButton>();
					component.Interactable = false;
					if (component.FactionFilterValue.ToLower() == faction.ToLower())
					{
						component.Interactable = true;
						UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(component.transform.position));
					}
				}
			}
			else
			{
				UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(delegate
				{
					if (!DeckManager.Instance.BuilderUi.FactionCarousel.IsAnimationInProgress)
					{
						for (int j = 0; j < DeckManager.Instance.BuilderUi.FactionToggles.Length; j++)
						{
							FactionFilterButton button = DeckManager.Instance.BuilderUi.FactionToggles[j];
							button.Interactable = button.FactionFilterValue.ToLower() == faction.ToLower() || IsCurrentFaction(button.FactionFilterValue.ToLower());
							if (button.FactionFilterValue.ToLower() == faction.ToLower())
							{
								EffectSkeleton arrow = UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(button.transform.position));
								UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(delegate
								{
									arrow.transform.position = ConvertArrowPosition(button.transform.position);
								});
							}
						}
					}
				});
			}
		}

		private static void OpenAllFactionsInCarousel()
		{
			if (!Versions.IsSmallScreen)
			{
				return;
			}
			UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(delegate
			{
				if (!DeckManager.HasInstance())
				{
					UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(null);
				}
				else if (!DeckManager.Instance.BuilderUi.FactionCarousel.IsAnimationInProgress)
				{
					for (int i = 0; i < DeckManager.Instance.BuilderUi.FactionToggles.Length; i++)
					{
						FactionFilterButton factionFilterButton = DeckManager.Instance.BuilderUi.FactionToggles[i];
						factionFilterButton.Interactable = true;
					}
					UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(null);
				}
			});
		}

		private static bool IsCurrentFaction(string faction)
		{
			if (!DeckManager.HasInstance())
			{
				return false;
			}
			return DeckManager.Instance.FactionFilter.Value == faction;
		}

		private static bool ChangePageCondition()
		{
			if (Versions.IsSmallScreen)
			{
				return Mathf.Abs(NoSingleton<DeckBuilderCardField>.Instance.CurrentCardsScrollPositionY - NoSingleton<DeckBuilderCardField>.Instance.RememberedCardsScrollPositionY) > 100f;
			}
			return !(NoSingleton<DeckBuilderCardField>.Instance.Page == 0);
		}

		/// <summary>
		/// Runs once DeckBuilderScene is loaded. Both popup buttons are removed, so the only way
		/// forward is the new-deck button at index 1, which this step makes interactable. The next
		/// scenario step waits for the create-deck popup.
		/// </summary>
		private static void PopupDeckTutorial5()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(!Versions.IsSmallScreen, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_6");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.DeactivateRightButton();
			GameObject gameObject = DeckManager.Instance.BuilderUi.NewDeckGameObjects[1];
			// The arrow is rotated -180 degrees around z. Its position goes through
			// ConvertArrowPosition, so it is relative to the deck builder's UI camera.
			UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(gameObject.transform.position), Vector3.one, new Vector3(0f, 0f, -180f));
			DeckManager.Instance.BuilderUi.NewDeckGameObjects[1].GetComponent<UnityEngine.UI.Button>().interactable = true;
			// Clears any update callback left from earlier, so nothing keeps moving arrows or
			// changing the popup from a previous step.
			UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(null);
			if (Versions.IsSmallScreen)
			{
				// On small screens, the selected-deck options are reduced so the new-deck action
				// stands out.
				DeckManager.Instance.SelectedDeckOptionsController.HideOtherButtons();
			}
		}

		/// <summary>
		/// True once PopupController holds a CreateDeckPopupController. PopupDeckTutorial6 depends
		/// on this, because it reads the last popup as that type.
		/// </summary>
		private static bool HaveNewDeckPopup()
		{
			return SimpleSingleton<PopupController>.Instance.HasPopup<CreateDeckPopupController>();
		}

		/// <summary>
		/// Disables the new-deck button again so a second popup cannot be opened. Inside the
		/// create-deck popup, only EmptyButton stays usable, with an arrow on it. BaseButton and
		/// CancelButton are disabled.
		/// </summary>
		private static void PopupDeckTutorial6()
		{
			DeckManager.Instance.BuilderUi.NewDeckGameObjects[1].GetComponent<UnityEngine.UI.Button>().interactable = false;
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			if (Versions.IsSmallScreen)
			{
				UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, false);
			}
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_7");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.DeactivateRightButton();
			UnitySingleton<TutorialPopup>.Instance.DeactivateOptionsButton();
			// GetLast is assumed to be the create-deck popup. That only holds because this step
			// waits on HaveNewDeckPopup and nothing else opens a popup in between.
			CreateDeckPopupController component = SimpleSingleton<PopupController>.Instance.GetLast().GetComponent<CreateDeckPopupController>();
			component.EmptyButton.interactable = true;
			Vector3 position = component.Camera.transform.position;
			// The arrow is made relative to the create-deck popup's own camera, not the deck
			// builder's UI camera that ConvertArrowPosition uses.
			UnitySingleton<TutorialPopup>.Instance.AddArrow(component.EmptyButton.transform.position - position);
			component.BaseButton.interactable = false;
			component.CancelButton.interactable = false;
		}

		/// <summary>
		/// Gates PopupDeckTutorial7 on the deck screen switching to hero selection after the
		/// empty-deck choice.
		/// </summary>
		private static bool SelectHeroScreen()
		{
			return DeckManager.Instance.CurrentState == DeckManager.DeckScreenStates.SelectHero;
		}

		/// <summary>
		/// Gates the step that hides the tutorial popup after EditDeck9, once the player has backed
		/// out to deck selection.
		/// </summary>
		private static bool SelectDeckScreen()
		{
			return DeckManager.Instance.CurrentState == DeckManager.DeckScreenStates.SelectDeck;
		}

		/// <summary>
		/// Limits hero selection to two factions and preselects "annunaki" so the player has to
		/// switch. It points an arrow at the "terran" filter button and blocks the choose-hero
		/// button until OnHeroChoose lets PopupDeckTutorial8 run.
		/// </summary>
		private static void PopupDeckTutorial7()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, false);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_9");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.DeactivateRightButton();
			DeckManager.Instance.BuilderUi.HeroesScreen.UpdateAvailableFactions(new string[2]
			{
				"annunaki",
				"terran"
			});
			DeckManager.Instance.FactionFilter.Value = "annunaki";
			UnityEngine.Vector3 ar = ConvertArrowPosition(Assets.Scripts.UI.SceneContollers.DeckBuilder.DeckManager.Instance.BuilderUi.HeroesScreen.GetFilterButton("terran").transform.position);
			EffectSkeleton arrow = Assets.Scripts.Engine.UnitySingleton<TutorialPopup>.Instance.AddArrow(ar);
			// The filter button can move, for example inside a carousel, so this callback
			// recomputes the converted position on every update instead of keeping the value
			// captured above.
			Action value = delegate
			{
				UnityEngine.Vector3 ar2 = ConvertArrowPosition(Assets.Scripts.UI.SceneContollers.DeckBuilder.DeckManager.Instance.BuilderUi.HeroesScreen.GetFilterButton("terran").transform.position);
				arrow.transform.position = ar2;
			};
			UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(value);
			SimpleSingleton<GameConfig>.Instance.BlockChooseHeroButton = true;
		}

		/// <summary>
		/// Runs after "terran" is chosen. It replaces the block on the choose-hero button with a
		/// forced activation and points at it. It also narrows the available factions to "terran"
		/// alone.
		/// </summary>
		private static void PopupDeckTutorial8()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_9");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.DeactivateRightButton();
			SimpleSingleton<GameConfig>.Instance.BlockChooseHeroButton = false;
			SimpleSingleton<GameConfig>.Instance.ActivateChooseHeroButton = true;
			UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(DeckManager.Instance.BuilderUi.HeroesScreen.SelectHeroButton.transform.position));
			// On small screens, the faction list is changed only once ChooseHeroFactionCarousel
			// has stopped animating. The callback then clears itself, so the update runs exactly
			// once. This path also removes the arrow-tracking callback from PopupDeckTutorial7. On
			// desktop both happen at once.
			if (Versions.IsSmallScreen)
			{
				UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(delegate
				{
					if (!DeckManager.Instance.BuilderUi.ChooseHeroFactionCarousel.IsAnimationInProgress)
					{
						DeckManager.Instance.BuilderUi.HeroesScreen.UpdateAvailableFactions(new string[1]
						{
							"terran"
						});
						UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(null);
					}
				});
			}
			else
			{
				DeckManager.Instance.BuilderUi.HeroesScreen.UpdateAvailableFactions(new string[1]
				{
					"terran"
				});
				UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(null);
			}
		}

		/// <summary>
		/// Reads the HeroesScreen filter, not DeckManager.FactionFilter, which PopupDeckTutorial7
		/// set to "annunaki".
		/// </summary>
		private static bool OnHeroChoose()
		{
			return Assets.Scripts.UI.SceneContollers.DeckBuilder.DeckManager.Instance.BuilderUi.HeroesScreen.FactionFilter.Value == "terran";
		}

		private static bool IsDeckbuilder()
		{
			return "DeckBuilderScene" == SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName();
		}

		private static bool MousePressedCondition()
		{
			return UnitySingleton<CapturingInputManager>.Instance.AnyClicks;
		}

		/// <summary>
		/// True only when PopupController reports zero popups. Tutorial popups are checked
		/// separately by NoTutorialsConditions.
		/// </summary>
		private static bool NoPopupsCondition()
		{
			return SimpleSingleton<PopupController>.Instance.Count == 0;
		}

		private static void RemoveAllPopups()
		{
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
		}

		/// <summary>
		/// First step in deck editing, reached when the screen state is ManageDeck. It unblocks the
		/// cards/modules toggle and empties the deck of modules so that IsModuleAdded, two steps
		/// later, can only succeed through a module the player adds.
		/// </summary>
		private static void EditDeck0_1()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			if (Versions.IsSmallScreen)
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_9_1_phone");
			}
			else
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_9_1");
			}
			SimpleSingleton<GameConfig>.Instance.BlockCardModulesToggle = false;
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.DeactivateRightButton();
			// On desktop, arrows mark every toggle whose IsCard is false, meaning the module tabs.
			// ChooseModuleTabCondition later checks those same toggles.
			if (!Versions.IsSmallScreen)
			{
				CardModuleFilterButton[] cardsToggle = DeckManager.Instance.BuilderUi.CardsToggle;
				foreach (CardModuleFilterButton cardModuleFilterButton in cardsToggle)
				{
					if (!cardModuleFilterButton.GetComponent<CardModuleFilterButton>().IsCard)
					{
						UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(cardModuleFilterButton.transform.position));
					}
				}
			}
			else
			{
				// Small screens have no arrows here. A tap listener is opened instead, and
				// ChooseModuleTabCondition treats any tap as progress. EditDeck0_2 closes it
				// again.
				StartInputListening();
			}
			DeckManager.Instance.BuilderUi.DeckEditor.RemoveAllModules();
		}

		/// <summary>
		/// Runs after the module tab is chosen. It activates the "terran" faction filter from
		/// either the filter group (desktop) or the faction toggles (small screen), then points at
		/// the first entry in the modules list.
		/// </summary>
		private static void EditDeck0_2()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_9_2");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.DeactivateRightButton();
			if (!Versions.IsSmallScreen)
			{
				for (int i = 0; i < DeckManager.Instance.BuilderUi.FactionsFilterGroup.transform.childCount; i++)
				{
					FactionFilterButton component = DeckManager.Instance.BuilderUi.FactionsFilterGroup.transform.GetChild(i).GetComponent<FactionFilterButton>();
					if (component.FactionFilterValue.ToLower() == "terran")
					{
						component.SetActive();
					}
				}
			}
			else
			{
				FactionFilterButton[] factionToggles = DeckManager.Instance.BuilderUi.FactionToggles;
				foreach (FactionFilterButton factionFilterButton in factionToggles)
				{
					if (factionFilterButton.FactionFilterValue.ToLower() == "terran")
					{
						factionFilterButton.SetActive();
					}
				}
			}
			EffectSkeleton arrow;
			// With an empty ModulesList the arrow starts at the origin plus the offset. The
			// callback below hides it until a module exists.
			Vector3 modulePosition = NoSingleton<DeckBuilderCardField>.Instance.ModulesList.Count > 0 ? NoSingleton<DeckBuilderCardField>.Instance.ModulesList[0].transform.position : Vector3.zero;
			if (Versions.IsSmallScreen)
			{
				arrow = UnitySingleton<TutorialPopup>.Instance.AddArrow(modulePosition + Vector3.left * 100f, Vector3.one, new Vector3(0f, 0f, 90f));
			}
			else
			{
				arrow = UnitySingleton<TutorialPopup>.Instance.AddArrow(modulePosition + Vector3.up * 200f);
			}
			// Each update, the arrow is shown only while the first module exists and is active. It
			// follows that module, offset 100 units left on small screens (the arrow is rotated 90
			// degrees there) or 200 units up on desktop.
			UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(delegate
			{
				if (NoSingleton<DeckBuilderCardField>.Instance.ModulesList.Count > 0 && NoSingleton<DeckBuilderCardField>.Instance.ModulesList[0].gameObject.activeSelf)
				{
					arrow.gameObject.SetActive(true);
					if (Versions.IsSmallScreen)
					{
						arrow.transform.position = NoSingleton<DeckBuilderCardField>.Instance.ModulesList[0].transform.position + Vector3.left * 100f;
					}
					else
					{
						arrow.transform.position = NoSingleton<DeckBuilderCardField>.Instance.ModulesList[0].transform.position + Vector3.up * 200f;
					}
				}
				else
				{
					arrow.gameObject.SetActive(false);
				}
			});
			// Closes the listener that EditDeck0_1 opened on small screens.
			if (Versions.IsSmallScreen)
			{
				EndInputListening();
			}
		}

		/// <summary>
		/// Runs once the deck has at least one module. It places an arrow on each module already in
		/// the deck editor and waits for the "ok" dismissal through NoTutorialsConditions.
		/// </summary>
		private static void EditDeck0_3()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(!Versions.IsSmallScreen, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_9_3");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			foreach (GameAbility deckModule in DeckManager.Instance.BuilderUi.DeckEditor.DeckModules)
			{
				UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(deckModule.transform.position));
			}
			// An empty callback replaces EditDeck0_2's module-tracking callback so that arrow
			// stops being moved or toggled.
			UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(delegate
			{
			});
		}

		/// <summary>
		/// Prompts a switch back to the cards tab. On small screens, a tap listener is opened and
		/// the method returns before placing any arrows. EditDeck1 closes the listener.
		/// </summary>
		private static void EditDeck0_4()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_9_4");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.DeactivateRightButton();
			if (Versions.IsSmallScreen)
			{
				StartInputListening();
				return;
			}
			// On desktop, arrows mark the toggles whose IsCard is true, matching what
			// ChooseCardTabCondition checks.
			CardModuleFilterButton[] cardsToggle = DeckManager.Instance.BuilderUi.CardsToggle;
			foreach (CardModuleFilterButton cardModuleFilterButton in cardsToggle)
			{
				if (cardModuleFilterButton.GetComponent<CardModuleFilterButton>().IsCard)
				{
					UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(cardModuleFilterButton.transform.position));
				}
			}
		}

		/// <summary>
		/// Runs after the cards tab is chosen, whether by toggle or by any tap on small screens. It
		/// shows the next text, with no buttons, and closes the tap listener.
		/// </summary>
		private static void EditDeck1()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_10_mobile");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.DeactivateRightButton();
			if (Versions.IsSmallScreen)
			{
				EndInputListening();
			}
		}

		/// <summary>
		/// Runs once the deck holds at least 10 cards. It points at the deck's card counter and
		/// shows an "ok" button, which NoTutorialsConditions waits on before EditDeck4.
		/// </summary>
		private static void EditDeck2()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, false);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_11");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(DeckManager.Instance.BuilderUi.DeckEditor.CardsCounterTransform.transform.position));
			// On small screens, the deck-info toggle is forced on and locked. EditDeck4 unlocks
			// it, EditDeck5_1 locks it again, EditDeck7_1 unlocks it, and Finalizator resets it.
			if (Versions.IsSmallScreen)
			{
				DeckManager.Instance.BuilderUi.DeckEditor.DeckInfoToggle.isOn = true;
				DeckManager.Instance.BuilderUi.DeckEditor.DeckInfoToggle.interactable = false;
			}
		}

		/// <summary>
		/// Points a -90-degree arrow at the last active card among the first few card nodes in the
		/// deck view.
		/// </summary>
		private static void EditDeck4()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_13_mobile");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			// Only the first 5 nodes on small screens, or 6 on desktop, are searched. For example,
			// with 8 children on desktop, num is 6, and the loop checks indexes 5, 4 and so on
			// down to 0, stopping at the first active one. With no children, num is 0 and no arrow
			// is added.
			int num = Mathf.Min(DeckManager.Instance.DeckEditor.DeckCardsView.CardsNodeTransform.transform.childCount, Versions.IsSmallScreen ? 5 : 6);
			GameObject gameObject = null;
			for (int num2 = num - 1; num2 >= 0; num2--)
			{
				GameObject gameObject2 = DeckManager.Instance.DeckEditor.DeckCardsView.CardsNodeTransform.transform.GetChild(num2).gameObject;
				if (gameObject2.activeSelf)
				{
					gameObject = gameObject2;
					break;
				}
			}
			if (gameObject != null)
			{
				UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(gameObject.transform.position), Vector3.one, new Vector3(0f, 0f, -90f));
			}
			if (Versions.IsSmallScreen)
			{
				DeckManager.Instance.BuilderUi.DeckEditor.DeckInfoToggle.isOn = false;
				DeckManager.Instance.BuilderUi.DeckEditor.DeckInfoToggle.interactable = true;
			}
		}

		/// <summary>
		/// A text-only step with an "ok" button. The popup is shown with its third visibility
		/// argument false, unlike the surrounding steps.
		/// </summary>
		private static void EditDeck5()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, false);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_14_mobile");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
		}

		/// <summary>
		/// Points at the deck's mana curve. On small screens it locks the deck-info toggle on, as
		/// EditDeck2 does.
		/// </summary>
		private static void EditDeck5_1()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(!Versions.IsSmallScreen, false);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_14_1");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(DeckManager.Instance.DeckEditor.ManaCurve.transform.position));
			if (Versions.IsSmallScreen)
			{
				DeckManager.Instance.BuilderUi.DeckEditor.DeckInfoToggle.isOn = true;
				DeckManager.Instance.BuilderUi.DeckEditor.DeckInfoToggle.interactable = false;
			}
		}

		/// <summary>
		/// On small screens, hides the filter panel first. It clears any update callback and
		/// unlocks the deck-info toggle again.
		/// </summary>
		private static void EditDeck7_1()
		{
			if (Versions.IsSmallScreen)
			{
				DeckManager.Instance.BuilderUi.FilterPanel.HidePanel();
			}
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_16");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(null);
			if (Versions.IsSmallScreen)
			{
				DeckManager.Instance.BuilderUi.DeckEditor.DeckInfoToggle.isOn = false;
				DeckManager.Instance.BuilderUi.DeckEditor.DeckInfoToggle.interactable = true;
			}
		}

		/// <summary>
		/// Runs once the deck reaches 25 cards. It shows an "ok" prompt, after which the filters
		/// panel is locked and EditDeck9 waits on NoTutorialsConditions.
		/// </summary>
		private static void EditDeck8()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_17");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
		}

		/// <summary>
		/// Final editing prompt. It unblocks and shows the back button and points at it with a
		/// 180-degree arrow, so leaving the editor becomes the next action.
		/// </summary>
		private static void EditDeck9()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			if (Versions.IsSmallScreen)
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_18_mobile");
			}
			else
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_4_18");
			}
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.DeactivateRightButton();
			SimpleSingleton<GameConfig>.Instance.BlockBackDeckBuilderButton = false;
			DeckManager.Instance.BuilderUi.BackButton.gameObject.SetActive(true);
			if (Versions.IsSmallScreen)
			{
				UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(DeckManager.Instance.BuilderUi.BackButton.transform.position), Vector3.one, new Vector3(0f, 0f, 180f));
			}
			else
			{
				// On desktop, the arrow is moved 150 left and 50 down from the back button before
				// conversion to camera-relative coordinates.
				UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(DeckManager.Instance.BuilderUi.BackButton.transform.position + new Vector3(-150f, -50f, 0f)), Vector3.one, new Vector3(0f, 0f, 180f));
			}
		}

		/// <summary>
		/// Last step. It reports the end of the "deck_creation" tutorial step through
		/// TutorialEvents once deck selection has been reached and the popup hidden.
		/// </summary>
		private static void EndEditDeck()
		{
			SimpleSingleton<TutorialEvents>.Instance.EndTutorialStep("deck_creation");
		}

		private static bool IsEditDeck()
		{
			return DeckManager.Instance.CurrentState == DeckManager.DeckScreenStates.ManageDeck;
		}

		/// <summary>
		/// Count() is compared to 10, the threshold for EditDeck2. A deck of 9 keeps the scenario
		/// waiting, while 10 or more lets it continue.
		/// </summary>
		private static bool IsEnoughCards()
		{
			return DeckManager.Instance.CurrentDeck.Count() >= 10;
		}

		private static bool OpenFilterPanelCondition()
		{
			if (Versions.IsSmallScreen)
			{
				return DeckManager.Instance.BuilderUi.FilterPanel.IsShown;
			}
			return IsCurrentFaction("neutral");
		}

		/// <summary>
		/// Same check with a threshold of 25, used to reach EditDeck8.
		/// </summary>
		private static bool IsEnoughCards25()
		{
			return DeckManager.Instance.CurrentDeck.Count() >= 25;
		}

		private static bool IsDeckBuilderScene()
		{
			return "DeckBuilderScene" == SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName();
		}

		/// <summary>
		/// On desktop, true when any toggle with IsCard set is on. On small screens it only asks
		/// whether a tap happened, so it depends on the listener that EditDeck0_4 opens.
		/// </summary>
		private static bool ChooseCardTabCondition()
		{
			if (Versions.IsSmallScreen)
			{
				return IsTapped();
			}
			CardModuleFilterButton[] cardsToggle = DeckManager.Instance.BuilderUi.CardsToggle;
			foreach (CardModuleFilterButton cardModuleFilterButton in cardsToggle)
			{
				if (cardModuleFilterButton.IsCard && cardModuleFilterButton.GetComponent<UnityEngine.UI.Toggle>().isOn)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Mouse-down handler for both buttons. The position is ignored, and only the fact of a tap
		/// is stored.
		/// </summary>
		private static void OnTapped(Vector2 pos)
		{
			_wasTap = true;
		}

		/// <summary>
		/// Reads and resets the flag in one call, so each tap satisfies a condition once. For
		/// example, a tap followed by two polls returns true and then false.
		/// </summary>
		private static bool IsTapped()
		{
			bool wasTap = _wasTap;
			_wasTap = false;
			return wasTap;
		}

		/// <summary>
		/// Mirror of ChooseCardTabCondition for the module toggles (IsCard false). On small screens
		/// it depends on the listener from EditDeck0_1.
		/// </summary>
		private static bool ChooseModuleTabCondition()
		{
			if (Versions.IsSmallScreen)
			{
				return IsTapped();
			}
			CardModuleFilterButton[] cardsToggle = DeckManager.Instance.BuilderUi.CardsToggle;
			foreach (CardModuleFilterButton cardModuleFilterButton in cardsToggle)
			{
				if (!cardModuleFilterButton.IsCard && cardModuleFilterButton.GetComponent<UnityEngine.UI.Toggle>().isOn)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks the modules of the current deck. Because EditDeck0_1 removed all modules, this
		/// passes only after the player adds one.
		/// </summary>
		private static bool IsModuleAdded()
		{
			if (DeckManager.Instance.CurrentDeck.Modules.Count > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Makes a world position relative to the deck builder's UI camera before it is handed to
		/// AddArrow. For example, a button at (500, 300, 0) with the camera at (0, 0, -10) becomes
		/// (500, 300, 10). This needs DeckManager to exist.
		/// </summary>
		private static Vector3 ConvertArrowPosition(Vector3 pos)
		{
			return pos - DeckManager.Instance.BuilderUi.UiCamera.transform.position;
		}

		/// <summary>
		/// Pushes a fresh StackableUiElement onto the shared UI stack and binds left and right
		/// mouse-down to OnTapped through a new, private ButtonCommandsStorage. It is not guarded
		/// against a second call, so each start should be matched by one EndInputListening.
		/// </summary>
		private static void StartInputListening()
		{
			StackableUiElement uiElement = new StackableUiElement();
			SimpleSingleton<UiElementsStack>.Instance.PushUiElement(uiElement);
			IButtonCommandsStorage commandsStorage = new ButtonCommandsStorage();
			_actionsBinder = new UserActionsBinder(uiElement, commandsStorage);
			_actionsBinder.AddMouseListener(MouseButtonTypes.Left, ActionTypes.Down, OnTapped);
			_actionsBinder.AddMouseListener(MouseButtonTypes.Right, ActionTypes.Down, OnTapped);
			_startInputListening = true;
		}

		/// <summary>
		/// Pops the UI stack and disposes the binder only if a listen is open. The flag is cleared
		/// even when the binder is null, so repeated calls are harmless.
		/// </summary>
		private static void EndInputListening()
		{
			if (_startInputListening)
			{
				if (_actionsBinder != null)
				{
					SimpleSingleton<UiElementsStack>.Instance.PopUiElement(null);
					_actionsBinder.Dispose();
				}
				_startInputListening = false;
			}
		}

		/// <summary>
		/// Small-screen override for the mode-selection button. It closes the chat and friends
		/// popups, clears BlockDeckBuilderButton, and opens the deck-builder tutorial popup.
		/// </summary>
		private static void ShowDeckBuilderTutorialPopup()
		{
			UnitySingleton<ChatController>.Instance.CloseFriendsPopup();
			UnitySingleton<ChatController>.Instance.CloseChatPopup();
			SimpleSingleton<GameConfig>.Instance.BlockDeckBuilderButton = false;
			SimpleSingleton<PopupController>.Instance.ShowDeckBuilderTutorialPopup();
		}

		/// <summary>
		/// Holds the scenario until the mode-selection override has had an effect. On desktop that
		/// means the tutorial popup is active. On small screens it means the loaded scene is still
		/// SplashScene while the scene loader targets DeckBuilderScene.
		/// </summary>
		private static bool IsFirstPopup()
		{
			if (Versions.IsSmallScreen)
			{
				return SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "SplashScene" && UnitySingleton<SceneLoader>.Instance.SceneName == "DeckBuilderScene";
			}
			return UnitySingleton<TutorialPopup>.Instance.IsActive();
		}

		/// <summary>
		/// The scenario starts only on HomeScene, with no popups and no active tutorial popup.
		/// </summary>
		private static bool StartScenarioCondition()
		{
			return SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "HomeScene" && NoPopupsCondition() && NoTutorialsConditions();
		}

		/// <summary>
		/// Builds the scenario. Each AddStep gives an action and the condition for that step, and
		/// the actions are written to rely on their conditions, as PopupDeckTutorial6 relies on
		/// HaveNewDeckPopup. Finalizator is attached last to undo the settings.
		/// </summary>
		public static TutorialScenario GetScenario()
		{
			return new TutorialScenario.TutorialScenarioBuilder("tutorial_5").AddStep(delegate
			{
				SimpleSingleton<GameConfig>.Instance.TutorialNotActiveOverride = true;
			}, new Func<bool>(StartScenarioCondition)).AddStep(delegate
			{
				// Redirects the mode-selection button to a tutorial prompt, a different one for
				// desktop and small screens. Finalizator removes this override.
				if (!Versions.IsSmallScreen)
				{
					GlobalRoot.Instance.ButtonCommandsStorage.AddActionOverride(ButtonCommandTypes.OpenModeSelectionScreen, new ButtonCommand(delegate
					{
						DontAllowPlay();
					}));
				}
				else
				{
					GlobalRoot.Instance.ButtonCommandsStorage.AddActionOverride(ButtonCommandTypes.OpenModeSelectionScreen, new ButtonCommand(delegate
					{
						ShowDeckBuilderTutorialPopup();
					}));
				}
			}, new Func<bool>(AlwaysTrue)).AddStep(delegate
			{
			}, new Func<bool>(IsFirstPopup)).AddStep(delegate
			{
				// TutorialNotActiveOverride stays raised only from the start condition until the
				// first prompt appears.
				SimpleSingleton<GameConfig>.Instance.TutorialNotActiveOverride = false;
			}, new Func<bool>(AlwaysTrue)).AddStep(delegate
			{
				// The following flag steps run back to back because their conditions are always
				// true. They lock delete, edit, fusion mode, the deck builder's back button and
				// the profile button before the deck builder opens.
				SimpleSingleton<GameConfig>.Instance.BlockDeleteButton = true;
			}, new Func<bool>(AlwaysTrue)).AddStep(delegate
			{
				SimpleSingleton<GameConfig>.Instance.BlockEditButton = true;
			}, new Func<bool>(AlwaysTrue)).AddStep(delegate
			{
				SimpleSingleton<GameConfig>.Instance.BlockFusionModeButton = true;
			}, new Func<bool>(AlwaysTrue)).AddStep(delegate
			{
				SimpleSingleton<GameConfig>.Instance.BlockBackDeckBuilderButton = true;
			}, new Func<bool>(AlwaysTrue)).AddStep(delegate
			{
				SimpleSingleton<GameConfig>.Instance.BlockOpenProfileButton = true;
			}, new Func<bool>(AlwaysTrue)).AddStep(delegate
			{
			}, new Func<bool>(IsDeckBuilderScene)).AddStep(delegate
			{
				// Once DeckBuilderScene is loaded, the booster opener is disabled if present.
				// Finalizator re-enables it.
				if (DeckManager.Instance.BuilderUi.OpenBoosterOpenerButton != null)
				{
					DeckManager.Instance.BuilderUi.OpenBoosterOpenerButton.interactable = false;
				}
			}, new Func<bool>(AlwaysTrue)).AddStep(delegate
			{
				GlobalRoot.Instance.ButtonCommandsStorage.RemoveActionOverride(ButtonCommandTypes.OpenDeckBuilder);
			}, new Func<bool>(AlwaysTrue)).AddStep(delegate
			{
				// The next two flags block other objects and the cards/modules toggle. EditDeck0_1
				// later unblocks the toggle.
				SimpleSingleton<GameConfig>.Instance.BlockObjects = true;
			}, new Func<bool>(AlwaysTrue)).AddStep(delegate
			{
				SimpleSingleton<GameConfig>.Instance.BlockCardModulesToggle = true;
			}, new Func<bool>(AlwaysTrue)).AddStep(RemoveAllPopups, () => !IsHomeScreen())
				.AddStep(delegate
				{
					// The step before this one hides the tutorial popup once the scene is no
					// longer HomeScene. This step then reports the tutorial start.
					SimpleSingleton<TutorialEvents>.Instance.StartTutorial("tutorial_5");
				}, new Func<bool>(AlwaysTrue))
				.AddStep(PopupDeckTutorial5, new Func<bool>(IsDeckbuilder))
				.AddStep(delegate
				{
					// Locks the create-deck button once the new-deck prompt has been shown. The
					// steps that follow go through deck creation, hero choice, module and card
					// picks, and the 10-card and 25-card thresholds.
					SimpleSingleton<GameConfig>.Instance.BlockCreateDeckButton = true;
				}, new Func<bool>(AlwaysTrue)).AddStep(PopupDeckTutorial6, new Func<bool>(HaveNewDeckPopup))
				.AddStep(PopupDeckTutorial7, new Func<bool>(SelectHeroScreen))
				.AddStep(PopupDeckTutorial8, new Func<bool>(OnHeroChoose))
				.AddStep(EditDeck0_1, new Func<bool>(IsEditDeck))
				.AddStep(EditDeck0_2, new Func<bool>(ChooseModuleTabCondition))
				.AddStep(EditDeck0_3, new Func<bool>(IsModuleAdded))
				.AddStep(EditDeck0_4, new Func<bool>(NoTutorialsConditions))
				.AddStep(EditDeck1, new Func<bool>(ChooseCardTabCondition))
				.AddStep(EditDeck2, new Func<bool>(IsEnoughCards))
				.AddStep(EditDeck4, new Func<bool>(NoTutorialsConditions))
				.AddStep(EditDeck5, new Func<bool>(NoTutorialsConditions))
				.AddStep(EditDeck5_1, new Func<bool>(NoTutorialsConditions))
				.AddStep(EditDeck7_1, new Func<bool>(NoTutorialsConditions))
				.AddStep(EditDeck8, new Func<bool>(IsEnoughCards25))
				.AddStep(delegate
				{
					// Locks the deck-builder filters panel after the 25-card prompt. Finalizator
					// unlocks it.
					SimpleSingleton<GameConfig>.Instance.BlockDeckBuilderFiltersPanelMovement = true;
				}, new Func<bool>(AlwaysTrue))
				.AddStep(EditDeck9, new Func<bool>(NoTutorialsConditions))
				.AddStep(delegate
				{
					// Hides the tutorial popup once the player has returned to deck selection,
					// just before the end event and Finalizator.
					UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
				}, new Func<bool>(SelectDeckScreen))
				.AddStep(EndEditDeck, new Func<bool>(AlwaysTrue))
				.SetFinalizator(Finalizator)
				.ToScenario();
		}
	}
}
