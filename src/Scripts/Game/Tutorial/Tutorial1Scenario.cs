/*
 * Drives the first tutorial by building a TutorialScenario whose steps each pair an action with a
 * Func<bool> predicate, and holds the popup actions and predicates such steps can use. The popup
 * actions share the TutorialPopup singleton. Most of them reset it with SetDefaults, choose anchor
 * and visibility, add arrows or frames over board objects found through GameManager, and set a
 * localisation key as text. They then install a right-button callback that hides the popup and
 * often lifts a blocking flag. Flags on GameConfig.Instance and GameManager's temporary blocks are
 * set in one method and released in another. Finalizator resets the GameConfig flags and button
 * overrides that GetScenario's steps turn on.
 */
using System;
using System.Collections.Generic;
using Assets.A_A_Test_place.Script;
using Assets.Dependencies;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Core;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Visualizers;
using Assets.Scripts.Log;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.Core.ButtonCommands;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = System.Object;

namespace Assets.Scripts.Game.Tutorial
{
  /// <summary>
  /// Static container with no instance state; all shared state lives in the singletons reached
  /// through UnitySingleton, NoSingleton and SimpleSingleton.
  /// </summary>
  public class Tutorial1Scenario
  {
  	/// <summary>
  	/// Scenario id passed both to the builder in GetScenario and to SearchTutorial in
  	/// LoadGameScene, so both refer to the same tutorial.
  	/// </summary>
  	public const string TUTORIAL_1 = "tutorial_1";
  	
    /// <summary>
    /// Shows the welcome popup with all three visibility flags on and sets EndTurn; here visibility
    /// is set before SetDefaults, unlike the other popup methods.
    /// </summary>
    private static void WelcomePopupStep()
    {
      UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, true, true);
      UnitySingleton<TutorialPopup>.Instance.SetDefaults();
      UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_1");
      UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
      // EndTurn is set true here; ShowGameTutorial5 and Finalizator set it back to false.
      GameConfig.Instance.EndTurn = true;
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
      {
        UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
        // Removing this override lets LoadGameSceneCondition become true, since that predicate
        // requires both a closed popup and no override on OpenModeSelectionScreen.
        GlobalRoot.Instance.ButtonCommandsStorage.RemoveActionOverride(ButtonCommandTypes.OpenModeSelectionScreen);
      });
    }

    /// <summary>
    /// Marks each start-hand card whose mana cost is above 6 with an arrow and a frame; for example
    /// a cost-7 card is marked and a cost-6 card is not.
    /// </summary>
    private static void ShowStartHandTutorial2()
    {
      UnitySingleton<TutorialPopup>.Instance.SetDefaults();
      UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
      UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_3");
      UnitySingleton<TutorialPopup>.Instance.SetCommissarPopupText("tutorial_1_3");
      // Walks the StartHand children directly; children without a GameCompositeCard fail the null
      // check and are skipped.
      for (var i = 0; i < NoSingleton<GameManager>.Instance.BoardGameObject.StartHand.transform.childCount; i++)
      {
        GameCompositeCard card =
          NoSingleton<GameManager>.Instance.BoardGameObject.StartHand.transform.GetChild(i).
            GetComponent<GameCompositeCard>();
        if (card != null && card.Card.Card.ManaCost > 6)
        {
          EffectSkeleton effect =
            UnitySingleton<TutorialPopup>.Instance.AddArrow(card.transform.position + new Vector3(0, 180, 0));
          // Because card is declared inside the loop body, each lambda captures its own card, so
          // GetPosition keeps returning that card's current position with the same 180-unit lift
          // used for the initial arrow.
          effect.GetComponent<TutorialArrowController>().GetPosition = () => card.transform.position + new Vector3(0, 180, 0);
        
        // The frame uses the card's localPosition rather than its world position, with a fixed 450
        // by 600 size.
        UnitySingleton<TutorialPopup>.Instance.AddFrame(card.transform.localPosition,
            new Vector3(450f, 600f, 1f));
        }
      }

      UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
      {
        UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, true);

        // On OK this unblocks the confirm button that GetScenario's third step blocks.
        GameConfig.Instance.BlockConfirmButton = false;
      });
    }

    /// <summary>
    /// Closing mulligan popup: on OK it hides the popup, deactivates the StartHand object and
    /// reports the "mulligan" step to TutorialEvents.
    /// </summary>
    private static void ShowStartHandTutorial3()
    {
      UnitySingleton<TutorialPopup>.Instance.SetDefaults();
      UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
      UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_4");
      UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
      {
        UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
        NoSingleton<GameManager>.Instance.BoardGameObject.StartHand.SetActive(false);
        SimpleSingleton<TutorialEvents>.Instance.EndTutorialStep("mulligan");
      });
    }

    /// <summary>
    /// Points at the mana panel and temporarily blocks card activity; OK does not lift that block,
    /// and ShowGameTutorial3 later passes false.
    /// </summary>
    private static void ShowGameTutorial1()
    {
      UnitySingleton<TutorialPopup>.Instance.SetDefaults();
      UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, false);
      UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
      var mana = NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.ManaInfo.transform.gameObject;
      if (mana != null)
            {
                UnitySingleton<TutorialPopup>.Instance.AddArrow(mana.transform.position + new Vector3(0, 30, 0));
            }
            NoSingleton<GameManager>.Instance.TemporaryBlockCardsActivity(true);
      UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_5");
      UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
      {
        UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
      });
    }

    /// <summary>
    /// Makes the hand card with StringId neut_u_CombatFighter the GameConfig.PreviewCard and points
    /// at the mana node of the card preview.
    /// </summary>
    static void ShowGameTutorial2()
    {
      UnitySingleton<TutorialPopup>.Instance.SetDefaults();
      UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, false);
      UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
      // If several hand cards match, the loop keeps overwriting PreviewCard, so the last matching
      // child wins; with no match PreviewCard keeps its previous value.
      for (int i = 0; i < NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.Hand.transform.childCount; i++)
      {
        GameCompositeCard card = NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.Hand.transform.GetChild(i).GetComponent<GameCompositeCard>();
        if (card != null && card.Card.Card.StringId == "neut_u_CombatFighter")
        {
          GameConfig.Instance.PreviewCard = card;
        }
      }
      
      // Relies on GamePreviewManager already holding a GameCardPreview that carries a
      // GameCompositeCard.
      var effectSkeleton =
        UnitySingleton<TutorialPopup>.Instance.AddArrow(
          NoSingleton<GameManager>.Instance.GamePreviewManager.GameCardPreview.GetComponent<GameCompositeCard>().Card.Mana.transform.position +
          new Vector3(0, 30, 0));
      // GetPosition reads the preview object again each time it is called, so the arrow follows
      // the preview's mana node rather than staying at the position computed above.
      effectSkeleton.GetComponent<TutorialArrowController>().GetPosition = () => NoSingleton<GameManager>.Instance.GamePreviewManager.GameCardPreview.GetComponent<GameCompositeCard>().Card.Mana.transform.position + new Vector3(0, 30, 0);
            
      UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_6");
      UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
      {
        UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
        // Clearing PreviewCard on OK undoes the selection made in the loop above.
        GameConfig.Instance.PreviewCard = null;
      });
    }

    /// <summary>
    /// Uses the same text key as ShowGameTutorial2 but adds no arrows and sets no preview card; OK
    /// only hides the popup.
    /// </summary>
    static void ShowGameTutorialFinal()
    {
      UnitySingleton<TutorialPopup>.Instance.SetDefaults();
      UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
      UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_6");
      UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
      {
          UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
      });
    }

    /// <summary>
    /// Unblocks card activity, blocks the hero ability and arrows every neut_u_CombatFighter in
    /// hand, then keeps those arrows in step with the cards' model objects through OverrideUpdate.
    /// </summary>
    static void ShowGameTutorial3()
    {
      UnitySingleton<TutorialPopup>.Instance.SetDefaults();
      UnitySingleton<TutorialPopup>.Instance.SetAnchor(false, false);
      UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			NoSingleton<GameManager>.Instance.TemporaryBlockCardsActivity(false);
			GameConfig.Instance.BlockHeroAbility = true;
			GameCompositeCard card = null;
      // Maps each marked card's CardModelCurrent game object to its arrow; Dictionary.Add throws
      // if the same model object is added twice.
      Dictionary<GameObject, EffectSkeleton> cards = new Dictionary<GameObject, EffectSkeleton>();
			for (int i = 0; i < NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.Hand.transform.childCount; i++)
			{
				card = NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.Hand.transform.GetChild(i).GetComponent<GameCompositeCard>();
				if (card != null && card.Card.Card.StringId == "neut_u_CombatFighter")
				{
          EffectSkeleton effectSkeleton = UnitySingleton<TutorialPopup>.Instance.AddArrow(card.transform.position + new Vector3(0, 150, 0));
          cards.Add(card.Card.CardModelCurrent.gameObject, effectSkeleton);
				}
			}
			
			// This callback stays installed until another OverrideUpdate call replaces it;
			// ShowGameTutorial4 clears it by passing null.
			UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(() =>
      {
        foreach (var pair in cards)
        {
          // Unity's overloaded == treats a destroyed GameObject as null, so arrows for destroyed
          // or inactive models are disabled. Once a model is active again, its arrow is moved 150
          // units above it and re-enabled.
          if (pair.Key == null || !pair.Key.activeSelf)
          {
            pair.Value.ForceDisableEffect();
          }
          else
          {
            pair.Value.transform.position = pair.Key.transform.position + new Vector3(0, 150, 0);
            pair.Value.IsEnabled = true;
          }
        }
      });


			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_6_1");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() => { 
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, true);
			});
    }

    /// <summary>
    /// Fully blocks card activity, removes ShowGameTutorial3's update callback, and points at the
    /// attack and health nodes of the first active unit on the player's field.
    /// </summary>
    static void ShowGameTutorial4()
    {
			NoSingleton<GameManager>.Instance.BlockCardsActivity(true);
			
      UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(null);
      UnitySingleton<TutorialPopup>.Instance.SetDefaults();
      UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
      UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			NoSingleton<GameManager>.Instance.TemporaryBlockCardsActivity(true);

      // Requires an active child on the player's field: otherwise FirstActiveChild returns null
      // and the chained GetComponent throws.
      GameCompositeCard card =
        FirstActiveChild(NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.Field.transform).
          GetComponent<GameCompositeCard>();
      UnitySingleton<TutorialPopup>.Instance.AddArrow(card.Unit.AttackPowerNode.transform.position + new Vector3(0, 30, 0));
      UnitySingleton<TutorialPopup>.Instance.AddArrow(card.Unit.HealthNode.transform.position + new Vector3(0, 30, 0));
			NoSingleton<GameManager>.Instance.TemporaryBlockCardsActivity(true);
			
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_6_2");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
				// OK lifts only the temporary block; the BlockCardsActivity(true) at the top of
				// this method stays until ShowGameTutorial5 passes false.
				NoSingleton<GameManager>.Instance.TemporaryBlockCardsActivity(false);
				});
    }

    /// <summary>
    /// Lifts the full card block from ShowGameTutorial4, clears EndTurn and points an arrow at the
    /// end-turn button.
    /// </summary>
    static void ShowGameTutorial5()
    {
			NoSingleton<GameManager>.Instance.BlockCardsActivity(false);
      UnitySingleton<TutorialPopup>.Instance.SetDefaults();
      UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
      UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
      Button button = NoSingleton<GameManager>.Instance.EndTurnButton;
			GameConfig.Instance.EndTurn = false;
			UnitySingleton<TutorialPopup>.Instance.AddArrow(button.transform.position + new Vector3(0, 30, 0));

      UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_7");
      UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
      UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
      {
        UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, true);
      });
    }

		/// <summary>
		/// Sets EndTurn back to true, temporarily blocks unit activity and sets BreakType to
		/// "steptime". It then marks the attack and health of the first active enemy unit;
		/// ShowGameTutorial11's OK lifts the unit block.
		/// </summary>
		static void ShowGameTutorial6()
		{
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			GameConfig.Instance.EndTurn = true;
			NoSingleton<GameManager>.Instance.TemporaryBlockUnitsActivity(true);
			GameConfig.Instance.BreakType = "steptime";
			// Same precondition as ShowGameTutorial4, but on the enemy field: it must have an
			// active child.
			GameCompositeCard card =
				FirstActiveChild(NoSingleton<GameManager>.Instance.BoardGameObject.EnemyHeroPanel.Field.transform).
					GetComponent<GameCompositeCard>();
			UnitySingleton<TutorialPopup>.Instance.AddArrow(card.Unit.AttackPowerNode.transform.position + new Vector3(0, 30, 0));
			UnitySingleton<TutorialPopup>.Instance.AddArrow(card.Unit.HealthNode.transform.position + new Vector3(0, 30, 0));

			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_8"); 
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
			});


		}

		/// <summary>
		/// Points at the last card in hand and at the mana panel, and blocks card activity both
		/// temporarily and fully; OK lifts neither block.
		/// </summary>
		static void ShowGameTutorial7()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, false);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			GameObject hand = NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.Hand;
			// Takes the last hand child, so the hand must not be empty: with childCount 0 the
			// index is -1 and GetChild throws.
			GameCompositeCard card = hand.transform.GetChild(hand.transform.childCount - 1).GetComponent<GameCompositeCard>();
			EffectSkeleton unitArrow = UnitySingleton<TutorialPopup>.Instance.AddArrow(card.transform.position + new Vector3(0, 30, 0));
			GameObject manaObj = NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.ManaInfo.transform.gameObject;
			if (manaObj != null)
			{
				UnitySingleton<TutorialPopup>.Instance.AddArrow(manaObj.transform.position + new Vector3(0, 30, 0));
			}
			NoSingleton<GameManager>.Instance.TemporaryBlockCardsActivity(true);

			// Reads the last hand child again on each callback, so if a card is appended the arrow
			// moves to it, keeping the 30-unit lift.
			UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(() =>
			{
				GameCompositeCard c = hand.transform.GetChild(hand.transform.childCount - 1).GetComponent<GameCompositeCard>();
				unitArrow.transform.position = c.transform.position + new Vector3(0, 30, 0);
			});

			NoSingleton<GameManager>.Instance.BlockCardsActivity(true);

			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_9");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
			});
		}

    static void ShowGameTutorial8()
    {
			// Replacing the callback with an empty one stops ShowGameTutorial7's arrow tracking
			// while still leaving a non-null callback installed.
			UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(() =>
	      		{
	      		});
      UnitySingleton<TutorialPopup>.Instance.SetDefaults();
      UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
      UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.AddArrow(NoSingleton<GameManager>.Instance.BoardGameObject.EnemyHeroPanel.Hero.HealthText.transform.position + new Vector3(0, 30, 0));

			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_10");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
			});
		}

		/// <summary>
		/// Uses GetChild(0) rather than FirstActiveChild, so it marks the first enemy-field child
		/// even if it is inactive; ShowGameTutorial10's OK clears the PreviewUnit it sets.
		/// </summary>
		static void ShowGameTutorial9()
		{
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			GameCompositeCard card = NoSingleton<GameManager>.Instance.BoardGameObject.EnemyHeroPanel.Field.transform.GetChild(0).
          GetComponent<GameCompositeCard>();
			GameConfig.Instance.PreviewUnit = card;
			// The arrow sits exactly on the Effects node, with a zero offset instead of the
			// 30-unit lift used elsewhere.
			UnitySingleton<TutorialPopup>.Instance.AddArrow(card.Unit.Effects.transform.position + new Vector3(0, 0, 0));

			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_11");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
			});
		}

		/// <summary>
		/// Points at the glossary of the card preview and uses the mobile text key; OK clears the
		/// PreviewUnit set by ShowGameTutorial9.
		/// </summary>
		static void ShowGameTutorial10()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.AddArrow(NoSingleton<GameManager>.Instance.GamePreviewManager.GameCardPreview.GlossaryManager.transform.position + new Vector3(0, 30, 0));
			
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_12_mobile");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
				GameConfig.Instance.PreviewUnit = null;
			});
		}

        /// <summary>
        /// Arrows the first enemy-field child and the first active player unit; OK lifts both the
        /// temporary card block and the temporary unit block.
        /// </summary>
        static void ShowGameTutorial11()
        {
            UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			GameCompositeCard card = NoSingleton<GameManager>.Instance.BoardGameObject.EnemyHeroPanel.Field.transform.GetChild(0).
					GetComponent<GameCompositeCard>();
			UnitySingleton<TutorialPopup>.Instance.AddArrow(card.transform.position + new Vector3(0, 30, 0));
			card = FirstActiveChild(NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.Field.transform).
				GetComponent<GameCompositeCard>();
			UnitySingleton<TutorialPopup>.Instance.AddArrow(card.transform.position + new Vector3(0, 30, 0));

			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_13");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
				NoSingleton<GameManager>.Instance.TemporaryBlockCardsActivity(false);
				NoSingleton<GameManager>.Instance.TemporaryBlockUnitsActivity(false);
			});
		}

		/// <summary>
		/// Blocks units only while this popup is open: the block is set after the arrow goes on the
		/// enemy unit's health node and is released on OK.
		/// </summary>
		static void ShowGameTutorial12()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			GameCompositeCard card = NoSingleton<GameManager>.Instance.BoardGameObject.EnemyHeroPanel.Field.transform.GetChild(0).
					GetComponent<GameCompositeCard>();
			UnitySingleton<TutorialPopup>.Instance.AddArrow(card.Unit.HealthNode.transform.position + new Vector3(0, 30, 0));

			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_14");
			NoSingleton<GameManager>.Instance.TemporaryBlockUnitsActivity(true);
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
				NoSingleton<GameManager>.Instance.TemporaryBlockUnitsActivity(false);
			});
		}
		
		/// <summary>
		/// Last in-game popup. It sets no right-button text, so whatever SetDefaults leaves is
		/// shown. On OK it hides the popup and reports the "unit_info" step, logging around each
		/// call to both ScLogger and the Unity console.
		/// </summary>
		static void ShowGameTutorial13()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetAnchor(true, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_15_mobile");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
			{
				ScLogger.I("Tutorial1Scenario: try to do: TutorialPopup.Instance.SetPopupVisibily(false, false, false);",
					ScLogger.ModuleType.Unknown);
				Debug.Log("Tutorial1Scenario: try to TutorialPopup.Instance.SetPopupVisibily(false, false, false);");
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
				
				ScLogger.I("Tutorial1Scenario: try to do: TutorialEvents.Instance.EndTutorialStep(\"unit_info\");",
					ScLogger.ModuleType.Unknown);
				Debug.Log("Tutorial1Scenario: try to TutorialPopup.Instance.SetPopupVisibily(false, false, false);");;
				SimpleSingleton<TutorialEvents>.Instance.EndTutorialStep("unit_info");
				
				ScLogger.I("Tutorial1Scenario: end RightButtonAction",
					ScLogger.ModuleType.Unknown);
				Debug.Log("Tutorial1Scenario: end RightButtonAction");
			});
		}
		
		/// <summary>
		/// Returns the first child whose own activeSelf flag is set, without checking parents as
		/// activeInHierarchy would; returns null when t has no children or none is active.
		/// </summary>
		private static GameObject FirstActiveChild(Transform t)
        {
			for (int i = 0; i < t.childCount; i++)
			{
				var ch = t.GetChild(i);
				var chan = ch.gameObject;
				if (chan.activeSelf)
				{
					return chan;
				}
			}
			return null;
		}

		/// <summary>
		/// True when the first active player-field child is a unit lying within one unit of z = 0
		/// in local space; for example z = 0.4 passes and z = -1.2 fails.
		/// </summary>
		private static bool UnitPlacedOnField()
		{
			var unitOnPlayerField =
				FirstActiveChild(NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.Field.transform);
			if (unitOnPlayerField != null
				&& Mathf.Abs(unitOnPlayerField.transform.localPosition.z) < 1f
				&& unitOnPlayerField.GetComponent<GameCompositeCard>().IsUnitInternal)
				return true;
			return false;
		}

		/// <summary>
		/// Same test on the enemy field, but the whole local position must equal Vector3.zero,
		/// which Unity's == operator checks approximately rather than exactly.
		/// </summary>
		private static bool EnemyUnitPlacedOnField()
		{
			var unitOnEnemyField =
				FirstActiveChild(NoSingleton<GameManager>.Instance.BoardGameObject.EnemyHeroPanel.Field.transform);
			return unitOnEnemyField != null &&
				   unitOnEnemyField.transform.localPosition == Vector3.zero &&
				   unitOnEnemyField.GetComponent<GameCompositeCard>().IsUnitInternal;
		}

		/// <summary>
		/// Guards only on the GameManager instance; the enemy field must then have a child, because
		/// GetChild(0) throws on an empty field. A unit at 3 of 5 health counts as wounded, one at
		/// 5 of 5 does not.
		/// </summary>
		private static bool EnemyUnitWounded()
		{
			
			if(!NoSingleton<GameManager>.HasInstance())
				return false;
			GameCompositeCard card = NoSingleton<GameManager>.Instance.BoardGameObject.EnemyHeroPanel.Field.transform.GetChild(0).
									GetComponent<GameCompositeCard>();
			return card.Unit.Unit.Health < card.Unit.Unit.HealthMax;
		}

		/// <summary>
		/// True while no tutorial popup is active; GetScenario uses it to gate the reward step and
		/// the last step.
		/// </summary>
		private static bool NoTutorialsConditions()
		{
			return !UnitySingleton<TutorialPopup>.Instance.IsActive();
		}
		
		private static void ShowStartHandTutorial()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, false, true);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_2");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("ok");
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
			});
		}

		/// <summary>
		/// Compares this client's player index with the index of the player whose turn it is.
		/// </summary>
		private static bool PlayerTurn()
		{
			return NoSingleton<GameManager>.Instance.PlayerIndex == NoSingleton<GameManager>.Instance.CurrentPlayerIndex;
		}

		/// <summary>
		/// Reads CurrentTurn negated, so it is not derived from PlayerTurn's index comparison.
		/// </summary>
		private static bool EnemyTurn()
		{
			return !NoSingleton<GameManager>.Instance.CurrentTurn;
		}
		
		/// <summary>
		/// False only when CurrentMana is exactly 0.
		/// </summary>
		private static bool HaveMana()
		{
			return !(NoSingleton<GameManager>.Instance.BoardGameObject.PlayerHeroPanel.ManaInfo.GetComponent<ManaVisualizer>().CurrentMana == 0);
		}
		
		#region Tutorial 1

		/// <summary>
		/// The starthand request is read and cast before any guard runs, so it must be present and
		/// be a StartHand whenever this is evaluated. True at board stage 3 while the hand can
		/// still be changed and no popup is showing.
		/// </summary>
		private static bool StartHandCondition()
		{
		  StartHand startHand = (StartHand) SimpleSingleton<GlobalManager>.Instance.Requests["starthand"];
		  return NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance.BoardState != null &&
			  NoSingleton<GameManager>.Instance.BoardState.Stage == 3 && startHand.IsChangeable &&
			  !UnitySingleton<TutorialPopup>.Instance.IsActive();
		}

		/// <summary>
		/// Counterpart of StartHandCondition: same stage and popup checks, but the hand must no
		/// longer be changeable.
		/// </summary>
		private static bool StartHandCondition2()
		{
		  StartHand startHand = (StartHand) SimpleSingleton<GlobalManager>.Instance.Requests["starthand"];
		  return NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance.BoardState != null &&
			  NoSingleton<GameManager>.Instance.BoardState.Stage == 3 && !startHand.IsChangeable &&
			  !UnitySingleton<TutorialPopup>.Instance.IsActive();
		}

		/// <summary>
		/// Asks the main menu's connection handler to search for a game using this tutorial's id,
		/// passing null as the second argument.
		/// </summary>
		private static void LoadGameScene()
		{
		  UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchTutorial(Tutorial1Scenario.TUTORIAL_1, null);
		}

		private static bool LoadGameSceneCondition()
		{
		  return !UnitySingleton<TutorialPopup>.Instance.IsActive() &&
				 !GlobalRoot.Instance.ButtonCommandsStorage.HasActionOverride(ButtonCommandTypes.OpenModeSelectionScreen);
		}

		/// <summary>
		/// HasInstance is checked first, so &amp;&amp; short-circuits before Instance is read; also
		/// requires no open PopupController popups and the home scene to be loaded.
		/// </summary>
		private static bool WelcomePopupCondition()
		{
		  return UnitySingleton<TutorialPopup>.HasInstance() && !UnitySingleton<TutorialPopup>.Instance.IsActive() &&
				 SimpleSingleton<PopupController>.Instance.Count == 0 &&
				 SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "HomeScene";
		}

		/// <summary>
		/// Predicate for the five flag-setting steps at the start of GetScenario.
		/// </summary>
		private static bool AlwaysTrue()
		{
		  return true;
		}
		
		/// <summary>
		/// True outside the splash scene while no tutorial popup is showing.
		/// </summary>
		private static bool InitialCondition()
		{
          return "SplashScene" != SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() && !UnitySingleton<TutorialPopup>.Instance.IsActive();
        }
		
		private static bool HasPopups()
		{
			return SimpleSingleton<PopupController>.Instance.Count > 0;
		}
		
		/// <summary>
		/// Loads HomeScene unless it is already loaded, which is what the following reward step's
		/// IsHomeScreen predicate checks for.
		/// </summary>
		private static void InitialStep()
		{
			if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() != "HomeScene")
			{
				UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
			}
		}

		/// <summary>
		/// Undoes every flag set by the scenario's first five steps, plus EndTurn, BlockHeroAbility
		/// and both button overrides. It also installs an empty update callback before hiding the
		/// popup.
		/// </summary>
		private static void Finalizator()
		{
		  UnitySingleton<TutorialPopup>.Instance.OverrideUpdate(() =>
		  {
		  });
		  GameConfig.Instance.BlockChangeCards = false;
		  GameConfig.Instance.BlockEndSearch = false;
		  GameConfig.Instance.BlockObjects = false;
		  GameConfig.Instance.BlockConfirmButton = false;
		  GameConfig.Instance.BlockDeckBuilderButton = false;

		  // Removes the same override WelcomePopupStep removes, so it is cleared even when the
		  // welcome popup was never dismissed.
		  GlobalRoot.Instance.ButtonCommandsStorage.RemoveActionOverride(ButtonCommandTypes.OpenModeSelectionScreen);
		  GlobalRoot.Instance.ButtonCommandsStorage.RemoveActionOverride(ButtonCommandTypes.OpenShopPopup);

		  GameConfig.Instance.EndTurn = false;
		  GameConfig.Instance.BlockHeroAbility = false;
		  UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
		}

		/// <summary>
		/// Logs the active scene name through ScLogger and Debug.Log, then loads HomeScene whatever
		/// the current scene is.
		/// </summary>
		private static void BackToMenu()
		{
			ScLogger.I("Tutorial1Scenario: scene name: " + SceneManager.GetActiveScene().name, ScLogger.ModuleType.Unknown);
			Debug.Log("Tutorial1Scenario: scene name: " + SceneManager.GetActiveScene().name);
			UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
		}

		/// <summary>
		/// Input.GetMouseButtonDown is true only on the frame a button goes down, so this checks
		/// the left, right and middle buttons for a new press in the current frame.
		/// </summary>
		private static bool MousePressedCondition()
		{
			return Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2);
		}

		private static bool IsHomeScreen()
		{
			return SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "HomeScene";
		}

		/// <summary>
		/// Reward popup whose right button reads "claim"; its visibility flags differ from the
		/// in-game popups, with the second true and the third false.
		/// </summary>
		private static void ClaimRewards()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, true, false);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_16");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonText("claim");
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
			});
		}

		/// <summary>
		/// Offers a "later" left button alongside the right button; both only hide the popup.
		/// </summary>
		private static void AfterRewards()
		{
			UnitySingleton<TutorialPopup>.Instance.SetDefaults();
			UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(true, true, false);
			UnitySingleton<TutorialPopup>.Instance.SetPopupText("tutorial_1_17");
			UnitySingleton<TutorialPopup>.Instance.DeactivateLeftButton();
			UnitySingleton<TutorialPopup>.Instance.SetLeftButtonText("later");
			UnitySingleton<TutorialPopup>.Instance.SetLeftButtonAction(() =>
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
			});
			UnitySingleton<TutorialPopup>.Instance.SetRightButtonAction(() =>
			{
				UnitySingleton<TutorialPopup>.Instance.SetPopupVisibily(false, false, false);
			});
		}


		#endregion

    #region Scenario
    /// <summary>
    /// Builds the tutorial_1 scenario. Five AlwaysTrue steps set blocking flags, and InitialStep is
    /// paired with InitialCondition. ClaimRewards is paired with the home-screen and no-popup
    /// predicate, and a final empty action is gated on NoTutorialsConditions. Finalizator clears
    /// the flags.
    /// </summary>
    public static TutorialScenario GetScenario()
    {
      TutorialScenario.TutorialScenarioBuilder builder = new TutorialScenario.TutorialScenarioBuilder(TUTORIAL_1);
      return builder
          .AddStep(() => GameConfig.Instance.BlockChangeCards = true, AlwaysTrue)
          .AddStep(() => GameConfig.Instance.BlockEndSearch = true, AlwaysTrue)
          .AddStep(() => GameConfig.Instance.BlockConfirmButton = true, AlwaysTrue)
          .AddStep(() => GameConfig.Instance.BlockObjects = true, AlwaysTrue)
          .AddStep(() => GameConfig.Instance.BlockDeckBuilderButton = true, AlwaysTrue)
          .AddStep(InitialStep, InitialCondition)
		  .AddStep(ClaimRewards, () => IsHomeScreen() && NoTutorialsConditions())
		  .AddStep(() => {}, NoTutorialsConditions)
          .SetFinalizator(Finalizator)
          .ToScenario();
    }

    #endregion

  }
}
