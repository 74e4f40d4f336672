/*
 * Builds the second tutorial as a chain of steps. Each step pairs an action with a condition
 * delegate and is handed to TutorialScenario.TutorialScenarioBuilder in GetScenario. The chain
 * first raises GameConfig flags and overrides the mode-selection button so it starts the tutorial
 * match. On the home screen it offers that match through TutorialPopup. Inside the match it shows
 * hints as the player's mana grows, then shows a win or loss popup from the "result" request. The
 * helpers share state only through singletons (GameConfig, TutorialPopup, GameManager,
 * GlobalManager), and Finalizator clears every GameConfig flag the chain sets to true and removes
 * the button override.
 */
using System.Text;
using Assets.Scripts.Engine;
using Assets.Scripts.Configs;
using Assets.Scripts.Events;
using Assets.Dependencies;
using UnityEngine;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Popups;
using Assets.Scripts.Localization;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game.Data;

namespace Assets.Scripts.Game.Tutorial
{
    public class Tutorial2Scenario
    {
        /// <summary>
        /// The same key names the builder, is sent with the match search in LoadGameScene and looks
        /// up this scenario again in ShowLoseStep for a retry.
        /// </summary>
        public const string TUTORIAL_2 = "tutorial_2";

        /// <summary>
        /// Condition for steps that need no waiting: their action only changes flags or registers
        /// an override.
        /// </summary>
        static bool AlwaysTrue()
        {
            return true;
        }

        /// <summary>
        /// Registered through SetFinalizator. It resets the four GameConfig flags the opening steps
        /// set, removes the OpenModeSelectionScreen override, clears BreakType and hides the
        /// tutorial popup.
        /// </summary>
        static void Finalizator()
        {
            SimpleSingleton<GameConfig>.Instance.EndTurn = false;
            SimpleSingleton<GameConfig>.Instance.BlockEndSearch = false;
            SimpleSingleton<GameConfig>.Instance.BlockObjects = false;
            SimpleSingleton<GameConfig>.Instance.BlockDeckBuilderButton = false;
            GlobalRoot.Instance.ButtonCommandsStorage.RemoveActionOverride(ButtonCommandTypes.OpenModeSelectionScreen);
            SimpleSingleton<GameConfig>.Instance.BreakType = string.Empty;
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false);
        }

        /// <summary>
        /// Shared by the overridden mode-selection command and the right button of the AfterRewards
        /// popup, so both start the same tutorial match keyed by TUTORIAL_2; the second argument is
        /// passed as null.
        /// </summary>
        static void LoadGameScene()
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchTutorial(TUTORIAL_2, null);
        }

        /// <summary>
        /// Matches the loaded scene name against the literal "HomeScene", the same literal
        /// InitialStep uses to decide whether to load that scene.
        /// </summary>
        static bool IsHomeScreen()
        {
            return SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "HomeScene";
        }

        /// <summary>
        /// An inactive tutorial popup counts as "no tutorial showing", so steps gated on this wait
        /// until the player has closed the previous hint.
        /// </summary>
        static bool NoTutorialsConditions()
        {
            return !UnitySingleton<TutorialPopup>.Instance.IsActive();
        }

        /// <summary>
        /// Sets up the home-screen invitation. The right button hides the popup and starts the
        /// tutorial match; the left button asks for confirmation before skipping.
        /// </summary>
        static void AfterRewards()
        {
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, true, false);
            UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_17");
            UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
            UnitySingleton<TutorialPopup>.Instance.SetLeftButtonText("skip_tutorial");
            UnitySingleton<TutorialPopup>.Instance.SetLeftButtonAction(() =>
                {
                    // The skip is not immediate: only the Yes callback of the confirmation popup
                    // calls SkipScenario and hides the tutorial popup.
                    AreYouSurePopup popup = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup().GetComponent<AreYouSurePopup>();
                    popup.ContentString = SimpleSingleton<Strings>.Instance.GetString("are_you_sure_free_booster");
                    popup.YesClick = (thisPopup) =>
                    {
                        SimpleSingleton<TutorialsController>.Instance.SkipScenario();
                        UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false);
                    };
                });

            UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
                {
                    UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false);
                    LoadGameScene();
                });
        }

        /// <summary>
        /// Waits until the splash scene is gone and no tutorial popup is open, so the redirect in
        /// InitialStep does not fire during startup.
        /// </summary>
        static bool InitialCondition()
        {
            return "SplashScene" != SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() && !UnitySingleton<TutorialPopup>.Instance.IsActive();
        }

        static void InitialStep()
        {
            // Only loads HomeScene when another scene is active, avoiding a reload when the player
            // is already there.
            if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "HomeScene")
            {
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
            }
        }

        /// <summary>
        /// The three mana checks read CurrentMana from the hero panel's ManaVisualizer with strict
        /// thresholds 0, 1 and 2. With CurrentMana 2, HaveMana1 and HaveMana2 are true and
        /// HaveMana3 is false. They need a GameManager instance, which every caller checks first.
        /// </summary>
        static bool HaveMana1()
        {
            return NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.ManaInfo.GetComponent<Visualizers.ManaVisualizer>().CurrentMana > 0;
        }

        static bool HaveMana2()
        {
            return NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.ManaInfo.GetComponent<Visualizers.ManaVisualizer>().CurrentMana > 1;
        }

        static bool HaveMana3()
        {
            return NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.ManaInfo.GetComponent<Visualizers.ManaVisualizer>().CurrentMana > 2;
        }

        /// <summary>
        /// First in-match hint: a text-only popup whose ok button just hides it.
        /// </summary>
        static void ShowGameTutorial1()
        {
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
            UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_2_1_mobile");
            UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
                {
                    UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false);
                });
        }

        static void ShowGameTutorial2()
        {
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            // Anchors the popup before it is shown so the arrow and text sit relative to the first
            // ability.
            UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, false);
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);

            GameObject obj = NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.Ability[0].transform.gameObject;
            if (obj != null)
            {
                 // The arrow is placed 120 units above the first ability slot in world-space y.
                 UnitySingleton<TutorialPopup>.Instance.AddArrow(obj.transform.position + new Vector3(0, 120, 0));
            }

            UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_2_2");
            UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
                {
                    UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false);
                });
        }

        static void ShowGameTutorial3()
        {
            // Same layout and arrow as ShowGameTutorial2; only the text key differs.
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, false);
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);

            GameObject obj = NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.Ability[0].transform.gameObject;
            if (obj != null)
            {
                UnitySingleton<TutorialPopup>.Instance.AddArrow(obj.transform.position + new Vector3(0, 120, 0));
            }

            UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_2_3");
            UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
                {
                    UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false);
                });
        }

        /// <summary>
        /// Casts the "result" entry of GlobalManager.Requests to Result; the entry must exist and
        /// be a Result, or the lookup or cast throws.
        /// </summary>
        static bool HasGameResult()
        {
            Result requestResult = (Result)SimpleSingleton<GlobalManager>.Instance.Requests["result"];
            return requestResult.HasResult;
        }

        static void ShowWinStep()
        {
            // Destroys the player object with false here and true in ShowLoseStep, then shows the
            // reward popup with a claim button.
            NoSingleton<GameManager>.Instance.DestroyPlayer(false);

            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false);
            UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_2_4");
            UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("claim");
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
                {
                    UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false);

                    // The claim click can come after the match manager is gone, so the 8-second
                    // TimeAfterGameFinished is only set while an instance exists.
                    if (NoSingleton<GameManager>.HasInstance())
                    {
                        NoSingleton<GameManager>.Instance.TimeAfterGameFinished = 8f;
                    }
                });
        }

        static void ShowLoseStep()
        {
            // On a loss the try_again button ends the tutorial with "loss" and forces this same
            // scenario, found by TUTORIAL_2, to be the next tutorial, so the player replays it.
            NoSingleton<GameManager>.Instance.DestroyPlayer(true);

            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false);
            UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_2_5");
            UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("try_again");
            UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
                {
                    UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false);
                    SimpleSingleton<TutorialEvents>.Instance.EndTutorial("loss");
                    SimpleSingleton<TutorialsController>.Instance.ForceSetNextTutorial(SimpleSingleton<TutorialScenarios>.Instance.ScenarioForKey(Tutorial2Scenario.TUTORIAL_2));
                });
        }

        static bool MousePressedCondition()
        {
            // True on the frame any of the left, right or middle mouse buttons (indices 0, 1, 2)
            // goes down.
            return Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2);
        }

        static void FinishGame()
        {
            // Only a Res of exactly "winner" leads to the win popup; any other value, null
            // included, leads to the loss popup.
            Result requestResult = (Result)SimpleSingleton<GlobalManager>.Instance.Requests["result"];
            if (requestResult.Res == "winner")
            {
                ShowWinStep();
            }
            else
            {
                ShowLoseStep();
            }
        }

        static void RemoveTutorial()
        {
            UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false);
        }

        static bool NoPopupsCondition()
        {
            // Counts popups known to PopupController; zero means no other popup would sit over the
            // tutorial one.
            return SimpleSingleton<PopupController>.Instance.Count == 0;
        }

        public static TutorialScenario GetScenario()
        {
            TutorialScenario.TutorialScenarioBuilder builder = new TutorialScenario.TutorialScenarioBuilder(Tutorial2Scenario.TUTORIAL_2);
            // The first five steps run with AlwaysTrue conditions and set up the restrictions that
            // Finalizator later undoes.
            return builder.AddStep(() =>
                                    {
                                        SimpleSingleton<GameConfig>.Instance.EndTurn = true;
                                    }, AlwaysTrue)
                          .AddStep(() =>
                                    {
                                        SimpleSingleton<GameConfig>.Instance.BlockEndSearch = true;
                                    }, AlwaysTrue)
                          .AddStep(() =>
                                    {
                                        SimpleSingleton<GameConfig>.Instance.BlockObjects = true;
                                    }, AlwaysTrue)
                          .AddStep(() =>
                                    {
                                        SimpleSingleton<GameConfig>.Instance.BlockDeckBuilderButton = true;
                                    }, AlwaysTrue)
                          .AddStep(() =>
                                    {
                                        // While this override is registered, the mode-selection
                                        // command starts the tutorial match instead of opening the
                                        // selection screen.
                                        GlobalRoot.Instance.ButtonCommandsStorage.AddActionOverride(ButtonCommandTypes.OpenModeSelectionScreen,
                                                                                                    new ButtonCommand(
                                                                                                            (co) =>
                                                                                                            {
                                                                                                                LoadGameScene();
                                                                                                            }));
                                    }, AlwaysTrue)
                          .AddStep(InitialStep, InitialCondition)
                          .AddStep(AfterRewards, () =>
                                {
                                    // The invitation waits until the home screen is loaded, no
                                    // tutorial popup is open and PopupController holds no popups.
                                    return IsHomeScreen() && NoTutorialsConditions() && NoPopupsCondition();
                                })
                          .AddStep(() =>
                                    {
                                        // Do Nothing
                                    }, () => !IsHomeScreen())
                          .AddStep(() =>
                                    {
                                        // The empty step before this one waits for the player to
                                        // leave the home screen. BreakType is then set to "result"
                                        // and cleared again in the step after FinishGame and in
                                        // Finalizator.
                                        SimpleSingleton<GameConfig>.Instance.BreakType = "result";
                                    }, AlwaysTrue)
                          .AddStep(ShowGameTutorial1,
                                    () =>
                                    {
                                        // The first hint needs a running match, at least 1 mana
                                        // and no open tutorial popup.
                                        return NoSingleton<GameManager>.HasInstance() && HaveMana1() && NoTutorialsConditions();
                                    })
                          .AddStep(() =>
                                    {
                                        // EndTurn is cleared only after the first hint is closed,
                                        // because NoTutorialsConditions gates this step.
                                        SimpleSingleton<GameConfig>.Instance.EndTurn = false;
                                    }, NoTutorialsConditions)
                          .AddStep(ShowGameTutorial2,
                                        () =>
                                        {
                                            // The second hint waits for at least 2 mana and a
                                            // closed popup.
                                            return NoSingleton<GameManager>.HasInstance() && HaveMana2() && NoTutorialsConditions();
                                        })
                          .AddStep(ShowGameTutorial3,
                                        () =>
                                        {
                                            // This condition and the identical one on
                                            // RemoveTutorial use OR: either a closed popup or
                                            // reaching 3 mana lets them proceed. FinishGame then
                                            // waits for HasGameResult and picks the win or loss
                                            // popup.
                                            return NoSingleton<GameManager>.HasInstance() && (NoTutorialsConditions() || HaveMana3());
                                        })
                          .AddStep(RemoveTutorial, () => { return NoSingleton<GameManager>.HasInstance() && (NoTutorialsConditions() || HaveMana3()); })
                          .AddStep(FinishGame, HasGameResult)
                          .AddStep(() =>
                                    {
                                        // Runs once the result popup is closed, clearing
                                        // BreakType.
                                        SimpleSingleton<GameConfig>.Instance.BreakType = string.Empty;
                                    }, NoTutorialsConditions)
                          .AddStep(() =>
                                    {
                                        // Lifts BlockEndSearch. The last, empty step waits for the
                                        // home screen before the finalizator runs.
                                        SimpleSingleton<GameConfig>.Instance.BlockEndSearch = false;
                                    }, AlwaysTrue)
                          .AddStep(() =>
                                    {
                                        // Do nothing
                                    }, IsHomeScreen).SetFinalizator(Finalizator)
                          .ToScenario();
        }
    }
}
