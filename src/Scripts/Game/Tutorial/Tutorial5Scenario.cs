/*
 * Builds the fusion tutorial as an ordered chain of steps, each an action paired with a condition,
 * through TutorialScenario.TutorialScenarioBuilder. The early steps call SkipScenario when the
 * player's scrap is below the neut_u_Attache create cost or they already hold its maximum count.
 * The later steps lock home and deck builder controls through GameConfig flags and interactable
 * toggles, then guide the player from the Decks button to the Fusion button and through the
 * dispersion screen. Each popup step configures the shared TutorialPopup singleton after calling
 * SetDefaults, and Finalizator clears the GameConfig flags the steps set and re-enables the
 * controls they disabled.
 */
namespace Assets.Scripts.Game.Tutorial
{
    using Assets.Scripts.AssetManagement;
    using Assets.Scripts.Configs;
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game.Data;
    using Assets.Scripts.Game.Friends;
    using Assets.Scripts.Popups;
    using Assets.Scripts.UI.SceneContollers.DeckBuilder;
    using Assets.Scripts.UI.SceneContollers.Home;
    using System;
    using System.Collections.Generic;
    using UniLinq;
    using UnityEngine;
    using UnityEngine.UI;
    using Object = UnityEngine.Object;

    public class Tutorial5Scenario
    {
        /// <summary>
        /// Scenario id passed both to the builder and to TutorialEvents.StartTutorial, so the two
        /// refer to the same string.
        /// </summary>
        public const string TUTORIAL_5 = "tutorial_6";

        /// <summary>
        /// Registered through SetFinalizator, so it resets every GameConfig flag the steps set to
        /// true, hides the popup and drops any update override left by Fusion2. Each UI block is
        /// guarded by HasInstance because the scene that owns those controls may not be loaded.
        /// </summary>
        private static void Finalizator()
        {
            Debug.LogError("finalizator 5");
            SimpleSingleton<GameConfig>.Instance.BlockCardModulesToggle = false;
            SimpleSingleton<GameConfig>.Instance.BlockExitFromFusionMode = false;
            SimpleSingleton<GameConfig>.Instance.BlockFusionModeButton = false;
            SimpleSingleton<GameConfig>.Instance.TutorialNotActiveOverride = false;
            SimpleSingleton<GameConfig>.Instance.BlockBackDeckBuilderButton = false;
            SimpleSingleton<GameConfig>.Instance.DispersionChosenCardLocked = false;
            SimpleSingleton<GameConfig>.Instance.BlockCreateDeckButton = false;
            SimpleSingleton<GameConfig>.Instance.BlockObjects = false;
            SimpleSingleton<GameConfig>.Instance.BlockOpenProfileButton = false;
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
            UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(null);
            if (DeckManager.HasInstance())
            {
                if (DeckManager.Instance.BuilderUi.OpenBoosterOpenerButton != null)
                {
                    DeckManager.Instance.BuilderUi.OpenBoosterOpenerButton.interactable = true;
                }
                // Index 1 is the same new-deck object that a later step makes non-interactable, so
                // both places must change together.
                DeckManager.Instance.BuilderUi.NewDeckGameObjects[1].GetComponent<Button>().interactable = true;
                // Clears the neut_u_Attache id filter set in Fusion1, which would otherwise keep
                // the collection showing only that card.
                DeckManager.Instance.IdFilter.Value = string.Empty;
            }
            if (Versions.IsSmallScreen &&
                NoSingleton<SmallScreenHomeSceneUi>.HasInstance())
            {
                NoSingleton<SmallScreenHomeSceneUi>.Instance.OpenBoosterOpenerButton.interactable = true;
                NoSingleton<SmallScreenHomeSceneUi>.Instance.OpenMissionsButton.interactable = true;
            }
            if (NoSingleton<HomeSceneUi>.HasInstance())
            {
                NoSingleton<HomeSceneUi>.Instance.PlayButton.interactable = true;
                NoSingleton<HomeSceneUi>.Instance.ShopButton.interactable = true;
                NoSingleton<HomeSceneUi>.Instance.SetOpenLoreButtonActive(true);
            }
            // It undoes the faction lock set in Fusion1 (only in the deck builder, like the block above).
            for (int i = 0; DeckManager.HasInstance() && i < DeckManager.Instance.BuilderUi.FactionsFilterGroup.transform.childCount; i++)
            {
                Toggle toggle = DeckManager.Instance.BuilderUi.FactionsFilterGroup.transform.GetChild(i).GetComponent<Toggle>();
                toggle.interactable = true;
            }
        }

        /// <summary>
        /// Steps are added in the order they are meant to run: start override, two skip checks, the
        /// Decks button hint, event and lock setup, the Fusion button hint, six fusion popups with
        /// the chosen-card lock around Fusion4, and a final step that reports the end of the fusion
        /// step.
        /// </summary>
        public static TutorialScenario GetScenario()
        {
            var builder = new TutorialScenario.TutorialScenarioBuilder(TUTORIAL_5);
            return builder.AddStep(() =>
            {
                // Set here and cleared a few steps later, after StartTutorial has been sent;
                // Finalizator also clears it in case the scenario ends early.
                SimpleSingleton<GameConfig>.Instance.TutorialNotActiveOverride = true;
            }, AlwaysTrue)
                .AddStep(SkipIfNoScrap,
                () => PlayerOpenedFusionMode() || (IsHomeScene() && SimpleSingleton<PopupController>.Instance.Count == 0 && PlayerHasExtraCards()))
                .AddStep(SkipIfAlreadyTwoAttache, AlwaysTrue)
                .AddStep(FirstTutorialStep, AlwaysTrue)
                .AddStep(() =>
                {
                    SimpleSingleton<TutorialEvents>.Instance.StartTutorial(TUTORIAL_5);
                }, AlwaysTrue)
                .AddStep(() =>
                {
                    SimpleSingleton<GameConfig>.Instance.TutorialNotActiveOverride = false;
                }, AlwaysTrue)
                .AddStep(() =>
                {
                    SimpleSingleton<GameConfig>.Instance.BlockObjects = true;
                    if (NoSingleton<HomeSceneUi>.HasInstance())
                    {
                        // RaidButton is listed as blocked but, unlike Play and Shop, is not made
                        // non-interactable here, and Finalizator re-enables only Play and Shop.
                        NoSingleton<HomeSceneUi>.Instance.BlockedSelectables = new Selectable[]
                        {
                            NoSingleton<HomeSceneUi>.Instance.PlayButton,
                            NoSingleton<HomeSceneUi>.Instance.RaidButton,
                            NoSingleton<HomeSceneUi>.Instance.ShopButton
                        };
                        NoSingleton<HomeSceneUi>.Instance.PlayButton.interactable = false;
                        NoSingleton<HomeSceneUi>.Instance.ShopButton.interactable = false;
                        NoSingleton<HomeSceneUi>.Instance.SetOpenLoreButtonActive(false);
                    }
                }, AlwaysTrue)
                .AddStep(() =>
                {
                    if (Versions.IsSmallScreen &&
                        NoSingleton<SmallScreenHomeSceneUi>.HasInstance())
                    {
                        NoSingleton<SmallScreenHomeSceneUi>.Instance.OpenBoosterOpenerButton.interactable = false;
                        NoSingleton<SmallScreenHomeSceneUi>.Instance.OpenMissionsButton.interactable = false;
                    }
                }, AlwaysTrue)
                .AddStep(SecondTutorialStep, IsDeckbuilder)
                .AddStep(() =>
                {
                    SimpleSingleton<GameConfig>.Instance.BlockCreateDeckButton = true;
                }, AlwaysTrue)
                .AddStep(() =>
                {
                    SimpleSingleton<GameConfig>.Instance.BlockBackDeckBuilderButton = true;
                }, AlwaysTrue)
                .AddStep(() =>
                {
                    SimpleSingleton<GameConfig>.Instance.BlockOpenProfileButton = true;
                }, AlwaysTrue)
                .AddStep(() =>
                {
                    if (DeckManager.HasInstance())
                    {
                        if (DeckManager.Instance.BuilderUi.OpenBoosterOpenerButton != null)
                        {
                            DeckManager.Instance.BuilderUi.OpenBoosterOpenerButton.interactable = false;
                        }
                    }
                }, AlwaysTrue)
                .AddStep(() =>
                {
                    if (DeckManager.HasInstance())
                    {
                        // Disables the same new-deck button, index 1, that Finalizator re-enables.
                        DeckManager.Instance.BuilderUi.NewDeckGameObjects[1].GetComponent<Button>().interactable = false;
                    }
                }, AlwaysTrue)
                .AddStep(Fusion1, IsFusionModeActive)//Fusion Factory info
                .AddStep(Fusion2, NoTutorialsConditions)//pick attache
                .AddStep(Fusion3, IsCardSelectedFusion)//pick attache
                .AddStep(() =>
                {
                    // Set and cleared around Fusion4, so the chosen card stays locked only for
                    // that one step.
                    SimpleSingleton<GameConfig>.Instance.DispersionChosenCardLocked = true;
                }, AlwaysTrue)
                .AddStep(Fusion4, IsCreateClicked)
                .AddStep(() =>
                {
                    SimpleSingleton<GameConfig>.Instance.DispersionChosenCardLocked = false;
                }, AlwaysTrue)
                .AddStep(Fusion5, NoTutorialsConditions)
                .AddStep(Fusion6, NoTutorialsConditions)
                .AddStep(
                () =>
                {
                    SimpleSingleton<TutorialEvents>.Instance.EndTutorialStep("fusion");
                },
                () => NoTutorialsConditions() || (!UnitySingleton<TutorialPopup>.Instance.IfRightButtonActive && !PlayerHasExtraCards()))
                    .SetFinalizator(Finalizator)
                    .ToScenario();
        }

        private static bool AlwaysTrue()
        {
            return true;
        }

        private static bool IsDeckbuilder()
        {
            return SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "DeckBuilderScene";
        }

        private static bool IsHomeScene()
        {
            return SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "HomeScene";
        }

        private static bool NoTutorialsConditions()
        {
            return !UnitySingleton<TutorialPopup>.Instance.IsActive();
        }

        /// <summary>
        /// Reads DeckManager.Instance without a HasInstance check, so it is only meaningful once
        /// the deck builder is loaded.
        /// </summary>
        private static bool IsFusionModeActive()
        {
            return DeckManager.Instance.CurrentState == DeckManager.DeckScreenStates.Dispersion;
        }

        /// <summary>
        /// The dispersion screen shows the chosen card either as a canvas card or as a preview
        /// card, each holding its id at a different path; the canvas card is checked first, and if
        /// neither mode is on no card counts as selected.
        /// </summary>
        private static bool IsCardSelectedFusion()
        {
            if (NoSingleton<DispersionManager>.Instance.UseCanvasCard)
            {
                return NoSingleton<DispersionManager>.Instance.CardOnScene.Card != null &&
                    NoSingleton<DispersionManager>.Instance.CardOnScene.Card.StringId == "neut_u_Attache";
            }
            if (NoSingleton<DispersionManager>.Instance.UsePreviewCard)
            {
                return NoSingleton<DispersionManager>.Instance.PreviewCard.Card.Card != null &&
                    NoSingleton<DispersionManager>.Instance.PreviewCard.Card.Card.CompressedCard.StringId == "neut_u_Attache";
            }
            return false;
        }

        private static bool IsCreateClicked()
        {
            return NoSingleton<DispersionManager>.Instance.IsCardCreated;
        }

        private static bool PlayerOpenedFusionMode()
        {
            // IsDeckbuilder is evaluated first, so the && stops before IsFusionModeActive touches
            // DeckManager outside the deck builder scene.
            return IsDeckbuilder() && IsFusionModeActive();
        }

        /// <summary>
        /// Adds up the scrap value of every copy held beyond its maximum count, over both the card
        /// list and the hero skill list. For example, 3 copies of a card with MaxCount 2 and
        /// DisenchantCost 5 add (3 - 2) × 5 = 5, so the result is true. Exactly 2 copies add max(0,
        /// 0) = 0, and a card with DisenchantCost 0 never counts.
        /// </summary>
        private static bool PlayerHasExtraCards()
        {
            // Both collections come from GlobalManager request results keyed by name and are
            // merged into a single ICard list before summing.
            var list = ((AvailableCards)(object)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"]).CardsList.Cast<ICard>().ToList<ICard>();
            list.AddRange(((AvailableHeroSkills)(object)SimpleSingleton<GlobalManager>.Instance.Requests["out.availableheroskills"]).HeroSkills.Cast<ICard>());
            return list.Select((ICard card) => new
            {
                card,
                count = card.CountInUserCollection
            }).Select(a => new
            {
                a,
                maxCount = a.card.MaxCount
            }).Sum(x => Mathf.Max(x.a.count - x.maxCount, 0) * x.a.card.DisenchantCost) > 0;
        }

        /// <summary>
        /// Ends the scenario when the player's scrap budget cannot pay for one neut_u_Attache, the
        /// card the tutorial asks them to create. For example, a budget of 30 against a CreateCost
        /// of 40 skips the scenario, while a budget of exactly 40 continues.
        /// </summary>
        private static void SkipIfNoScrap()
        {
            var userState = (UserState)(object)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            int moneyBudget = userState.GetMoneyBudget("scrap");
            if (moneyBudget < AvailableCards.Instance.FindCardById("neut_u_Attache").CreateCost)
            {
                SimpleSingleton<TutorialsController>.Instance.SkipScenario();
            }
        }

        /// <summary>
        /// Ends the scenario when no further copy of neut_u_Attache can be added: with MaxCount 2,
        /// owning 2 or more skips. A null lookup result does not skip.
        /// </summary>
        private static void SkipIfAlreadyTwoAttache()
        {
            var compressedCard = AvailableCards.Instance.FindCardById("neut_u_Attache");
            if (compressedCard != null && compressedCard.CountInUserCollection >= compressedCard.MaxCount)
            {
                SimpleSingleton<TutorialsController>.Instance.SkipScenario();
            }
        }

        /// <summary>
        /// With no surplus cards this returns before showing anything, so the popup stays as it was
        /// and no arrow is drawn.
        /// </summary>
        private static void FirstTutorialStep()
        {
            if (!PlayerHasExtraCards()) return;
            // The friends and chat popups are closed before the tutorial popup opens over the home
            // scene.
            UnitySingleton<ChatController>.Instance.CloseFriendsPopup();
            UnitySingleton<ChatController>.Instance.CloseChatPopup();
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_5_0");
            UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
            UnitySingleton<TutorialPopup>.Instance.DeactivateRightButton();
            // Uses the Decks button's raw world position; ConvertArrowPosition is applied only to
            // deck builder and dispersion controls.
            UnitySingleton<TutorialPopup>.Instance.AddArrow(NoSingleton<HomeSceneUi>.Instance.DecksButton.transform.position);
        }

        /// <summary>
        /// Like FirstTutorialStep, this does nothing when the player has no surplus cards.
        /// </summary>
        private static void SecondTutorialStep()
        {
            if (!PlayerHasExtraCards()) return;
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, true);
            // Both layouts point at the same Fusion button; the arrow is rotated 90 degrees on
            // small screens and 180 degrees otherwise.
            if (Versions.IsSmallScreen)
            {
                UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(DeckManager.Instance.BuilderUi.FusionButton.transform.position), Vector3.one, new Vector3(0f, 0f, 90f));
            }
            else
            {
                UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(DeckManager.Instance.BuilderUi.FusionButton.transform.position), Vector3.one, new Vector3(0f, 0f, 180f));
            }
        }

        /// <summary>
        /// Locks the player inside fusion mode and narrows the collection to the single
        /// neut_u_Attache card, so the first card slot that Fusion2 points at is that card.
        /// </summary>
        private static void Fusion1()
        {
            SimpleSingleton<GameConfig>.Instance.BlockFusionModeButton = true;
            SimpleSingleton<GameConfig>.Instance.BlockExitFromFusionMode = true;
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, false);
            UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_5_2");
            DeckManager.Instance.FactionFilter.Value = "neutral";
            DeckManager.Instance.ManaCostFilter.Value = -1;
            DeckManager.Instance.SearchStringFilter.Value = string.Empty;
            // The card module filter is set only on screens that are not small.
            if (!Versions.IsSmallScreen)
            {
                DeckManager.Instance.CardModuleFilter.Value = CardModuleFilterType.Cards;
            }
            DeckManager.Instance.IdFilter.Value = "neut_u_Attache";
            UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");

            // Only the toggle whose FactionFilterValue is "neutral" in lower case stays
            // interactable, so the faction filter cannot be changed away from the card;
            // Finalizator re-enables every toggle.
            for (int i = 0; i < DeckManager.Instance.BuilderUi.FactionsFilterGroup.transform.childCount; i++)
            {
                Toggle toggle = DeckManager.Instance.BuilderUi.FactionsFilterGroup.transform.GetChild(i).GetComponent<Toggle>();
                toggle.interactable = toggle.GetComponent<FactionFilterButton>().FactionFilterValue.ToLower() == "neutral";
            }
        }

        private static void Fusion2()
        {
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetAnchor(Versions.IsSmallScreen, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_5_5");
            UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
            UnitySingleton<TutorialPopup>.Instance.DeactivateRightButton();
            // The arrow targets the first child of CardsField, which the filters in Fusion1 leave
            // as the Attache slot.
            var arrow = UnitySingleton<TutorialPopup>.Instance.AddArrow(DeckManager.Instance.BuilderUi.CardsField.transform.GetChild(0).gameObject.transform.position);
            // The update override runs each frame until it is replaced, hiding the arrow whenever
            // that slot object is inactive; Fusion3 clears it with null.
            UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(() =>
            {
                arrow.gameObject.SetActive(DeckManager.Instance.BuilderUi.CardsField.transform.GetChild(0).gameObject.activeSelf);
            });
        }

        /// <summary>
        /// Follows card selection and points at the Create button, with no text shown in the popup.
        /// </summary>
        private static void Fusion3()
        {
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, true);
            UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(NoSingleton<DispersionManager>.Instance.CreateButton.transform.position));
            UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(null);
        }

        /// <summary>
        /// Shown after the card has been created, while DispersionChosenCardLocked is set; its ok
        /// button is what the following NoTutorialsConditions step waits on.
        /// </summary>
        private static void Fusion4()
        {
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_5_7");
            UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
        }

        /// <summary>
        /// Points at the Disperse button and explains it, dismissed with ok.
        /// </summary>
        private static void Fusion5()
        {
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_5_9");
            UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
            UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(NoSingleton<DispersionManager>.Instance.DisperseButton.transform.position));
        }

        /// <summary>
        /// Points at the Disperse All button; its right button depends on whether surplus cards
        /// remain.
        /// </summary>
        private static void Fusion6()
        {
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_5_10");
            UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();

            // While surplus cards remain there is no ok button, so the player has to disperse
            // them, which then satisfies the final step's condition.
            if (PlayerHasExtraCards())
            {
                UnitySingleton<TutorialPopup>.Instance.DeactivateRightButton();
            }

            else
            {
                UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
            }

            UnitySingleton<TutorialPopup>.Instance.AddArrow(ConvertArrowPosition(NoSingleton<DispersionManager>.Instance.DisperseAllButton.transform.position));
        }

        /// <summary>
        /// Subtracts the UI camera's world position from the target. For example, a button at (2,
        /// 1, 0) with the camera at (0, 0, -10) gives (2, 1, 10). DeckManager must exist, so this
        /// is used only for deck builder and dispersion controls.
        /// </summary>
        private static Vector3 ConvertArrowPosition(Vector3 pos)
        {
            return pos - DeckManager.Instance.BuilderUi.UiCamera.transform.position;
        }
    }
}
