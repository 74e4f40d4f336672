using System;
using System.Reflection;
using Assets.Scripts.Game;
using Assets.Scripts.Missions.NewMissions;
using Assets.Scripts.Popups;
using Assets.Scripts.Raid;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using Assets.Scripts.UI.SceneContollers.Raid;
using Assets.Scripts.UI.SceneContollers.Tutorial;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What the scenes and prefabs hold for their components beyond the wired objects (list entries, sizes,
    /// values set in the editor): the part of the scene and prefab files that the code needs.
    /// </summary>
    public static class Content
    {
        /// <summary>Battle: the player option --simulator runs battles in the offline simulator.</summary>
        public static bool Simulator;

        private static bool _registered;

        public static void Register()
        {
            if (_registered)
            {
                return;
            }
            _registered = true;

            // Deck builder
            EngineLoop.RegisterContent(typeof(DeckEditor), c =>
            {
                // The deck editor's module slots: one per module a deck can hold (Config's MaxModulesInDeckCount, 3).
                var slots = new GameAbility[3];
                for (int i = 0; i < slots.Length; i++)
                {
                    var slot = new GameObject("Module" + (i + 1));
                    slot.transform.SetParent(c.transform, false);
                    slots[i] = slot.AddComponent<GameAbility>();
                    // A click on a slot takes its module out of the deck.
                    slot.AddComponent<Button>().onClick.AddPersistentListener<GameObject>(((DeckEditor)c).RemoveModule, slot);
                }
                SetField(c, "_deckModules", slots);
            });
            // A row of the deck's card list: a click takes its card out of the deck.
            EngineLoop.RegisterContent(typeof(CreateCardButton), c => Bind(c.GetComponent<Button>().onClick, new UnityAction(((CreateCardButton)c).OnClick)));
            EngineLoop.RegisterContent(typeof(DeckBuilderCardField), c =>
            {
                // The collection grid measures its canvas, which fills the screen.
                var canvas = (GameObject)GetField(c, "_deckBuilderUiGameObjectCanvas");
                canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            });
            EngineLoop.RegisterContent(typeof(DeckBuilderUi), c =>
            {
                // The row of faction toggles over the collection grid, one per faction.
                var ui = (DeckBuilderUi)c;
                string[] factions = { "shanti", "terran", "annunaki", "hierarchy", "consortium", "hajirgog", "neutral" };
                ui.FactionToggles = new FactionFilterButton[factions.Length];
                for (int i = 0; i < factions.Length; i++)
                {
                    var toggle = new GameObject(factions[i] + "FactionToggle");
                    toggle.transform.SetParent(c.transform, false);
                    toggle.AddComponent<UnityEngine.UI.Toggle>();
                    ui.FactionToggles[i] = toggle.AddComponent<FactionFilterButton>();
                    SetField(ui.FactionToggles[i], "_factionFilterValue", factions[i]);
                }
                // The row of cost toggles: every cost, then 0 to 7 (7 takes the costs above it too).
                ui.SupplyToggles = new ManaFilterButton[9];
                for (int i = 0; i < ui.SupplyToggles.Length; i++)
                {
                    Toggle toggle = AddChild<Toggle>(c, i == 0 ? "AllManaToggle" : "Mana" + (i - 1) + "Toggle");
                    ui.SupplyToggles[i] = toggle.gameObject.AddComponent<ManaFilterButton>();
                    ui.SupplyToggles[i].ManaFilterValue = i - 1;
                }
            });
            EngineLoop.RegisterContent(typeof(FilterPanel), c =>
            {
                // The sliding filter panel is part of the phone layout only (its root sets it up); the desktop
                // layout's stays inactive.
                if (!Assets.Scripts.Versions.IsSmallScreen)
                {
                    c.gameObject.SetActive(false);
                }
            });
            // The deck builder's own faction carousels (FactionCarousel, ChooseHeroFactionCarousel) are part of the phone
            // layout only too; the desktop layout's stay inactive (the commander screen's carousel is set up with it).
            EngineLoop.RegisterContent(typeof(FactionsCarousel), c =>
            {
                if (!Assets.Scripts.Versions.IsSmallScreen && c.transform.parent.parent.GetComponents<DeckBuilderUi>().Length > 0)
                {
                    c.gameObject.SetActive(false);
                }
            });
            EngineLoop.RegisterContent(typeof(GameCompositeCard), c =>
            {
                // The card prefab's face holds its GameCard and the collider that a click or touch picks, nothing more
                // (the deck editor and the fusion panel probe the picked object for a module first).
                var composite = (GameCompositeCard)c;
                if (composite.Card == null)
                {
                    return;
                }
                GameObject wired = composite.Card.gameObject;
                var face = new GameObject("Card");
                face.transform.SetParent(wired.transform.parent, false);
                face.AddComponent<BoxCollider>();
                composite.Card = face.AddComponent<GameCard>();
                UnityEngine.Object.DestroyImmediate(wired);
                // Its Unit is one of its two unit variants (UpdateGameUnit picks which), not a third unit with no data
                // that a drag on the board could pick.
                if (composite.FriendlyUnit != null && composite.Unit != null && composite.Unit != composite.FriendlyUnit)
                {
                    UnityEngine.Object.DestroyImmediate(composite.Unit.gameObject);
                    composite.Unit = composite.FriendlyUnit;
                }
            });
            // The card preview's parent card is the card it is bound to at run time (InitParentCard), none in the prefab.
            EngineLoop.RegisterContent(typeof(GameCardPreview), c =>
            {
                UnityEngine.Object.DestroyImmediate(((GameCardPreview)c).ParentCard.transform.parent.gameObject);
                ((GameCardPreview)c).ParentCard = null;
            });
            // A unit's effect nodes are made from the effect container when shown: it holds none (the board's hero panels'
            // units lie below the wiring's depth).
            EngineLoop.RegisterContent(typeof(GameUnitEffects), c => ((GameUnitEffects)c).EffectsParent = new GameObject[0]);
            // Profile: the commanders' tab holds one faction toggle per faction with a commander, shown
            // through the faction carousel, whose carousel is the tab's own.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Popups.PlayerProfile.Progress.ProfileInfoMenuComponent), c =>
            {
                var carousel = (FactionsCarousel)GetField(c, "_factionsCarousel");
                SetField(c, "_carouselControl", GetField(carousel, "_carouselControl"));
                var toggles = (System.Collections.Generic.List<FactionFilterButton>)GetField(c, "_factionTogglesList");
                foreach (string faction in new[] { "terran", "annunaki", "consortium" })
                {
                    var toggle = new GameObject(faction + "FactionToggle", typeof(RectTransform));
                    toggle.transform.SetParent(c.transform, false);
                    toggle.AddComponent<UnityEngine.UI.Toggle>();
                    FactionFilterButton button = toggle.AddComponent<FactionFilterButton>();
                    SetField(button, "_factionFilterValue", faction);
                    toggles.Add(button);
                }
            });
            // Tooling: the report-bug popup's submit button, shown with the form; the thank-you view that
            // Submit shows instead.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Popups.ReportBugPopup), c =>
            {
                var popup = (Assets.Scripts.Popups.ReportBugPopup)c;
                var submit = new GameObject("SubmitButton");
                submit.transform.SetParent(popup.transform, false);
                Bind(submit.AddComponent<UnityEngine.UI.Button>().onClick, new UnityAction(popup.Submit));
                popup.MainBlock = new[] { submit, popup.TextField.transform.parent.gameObject, popup.SignToggle.transform.parent.gameObject };
                popup.ThankYouBlock = new[] { ThankYouBlock(c) };
            });

            // Home screen, popups and settings: the buttons the prefabs bind in the editor to methods that
            // no field reaches, and the settings' tab buttons that CreateButtons looks up by name.
            EngineLoop.RegisterContent(typeof(NewMissionsListPopup), c =>
            {
                NewMissionsListPopup popup = (NewMissionsListPopup)c;
                Bind(AddChild<Button>(c, "CloseButton").onClick, new UnityAction(popup.Close));
            });
            EngineLoop.RegisterContent(typeof(Assets.Scripts.NewSessionPopup), c =>
            {
                Assets.Scripts.NewSessionPopup popup = (Assets.Scripts.NewSessionPopup)c;
                Bind(AddChild<Button>(c, "RestartButton").onClick, new UnityAction(popup.Restart));
                Bind(AddChild<Button>(c, "NotNowButton").onClick, new UnityAction(popup.NotNow));
            });
            // The loading popup's close button (shown on a sign-in error) logs out or runs the update.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.LoadingPopup), c =>
            {
                var popup = (Assets.Scripts.Game.LoadingPopup)c;
                Bind(popup.CloseButton.onClick, new UnityAction(popup.Logout));
            });
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.NewsWindow), c =>
            {
                ((Assets.Scripts.Game.NewsWindow)c).Content.GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 600f);
            });
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.NewsElement), c =>
            {
                Assets.Scripts.Game.NewsElement news = (Assets.Scripts.Game.NewsElement)c;
                c.GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 100f);
                Bind(c.gameObject.AddComponent<Button>().onClick, new UnityAction(news.OpenNews));
            });
            // A row of the notification center opens its notice.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.Friends.NotificationItem), c =>
                Bind(c.gameObject.AddComponent<Button>().onClick, new UnityAction(((Assets.Scripts.Game.Friends.NotificationItem)c).OnClick)));
            // The tutorial popup's window starts hidden (the banner waits while it shows).
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.Tutorial.TutorialPopup), c => Field<GameObject>(c, "_popup").SetActive(false));
            EngineLoop.RegisterContent(typeof(RateMePopup), c =>
            {
                RateMePopup popup = (RateMePopup)c;
                GameObject[] stars = new GameObject[5];
                for (int i = 0; i < stars.Length; i++)
                {
                    Button star = AddChild<Button>(c, "Star" + (i + 1));
                    star.onClick.AddPersistentListener<int>(popup.SelectStars, i + 1);
                    stars[i] = star.gameObject;
                }
                SetField(c, "_starsImages", stars);
                Button okay = Field<Button>(c, "_okayButton");
                Bind(okay.onClick, new UnityAction(popup.ApplyRequest));
                okay.gameObject.SetActive(false);
                Bind(AddChild<Button>(c, "CloseButton").onClick, new UnityAction(popup.Close));
            });
            EngineLoop.RegisterContent(typeof(SettingsPopupController), c =>
            {
                SettingsPopupController settings = (SettingsPopupController)c;
                Bind(AddChild<Button>(c, "CloseButton").onClick, new UnityAction(settings.Close));
                Bind(AddChild<Button>(c, "LeftLocaleArrow").onClick, new UnityAction(settings.PrevLocale));
                Bind(AddChild<Button>(c, "RightLocaleArrow").onClick, new UnityAction(settings.NextLocale));
                Bind(AddChild<Button>(c, "LanguageApplyButton").onClick, new UnityAction(settings.OnApplyLanguageSettings));
                Bind(AddChild<Button>(c, "QualityApplyButton").onClick, new UnityAction(settings.OnApplyQualitySettings));
                Bind(AddChild<Button>(c, "LeftShowHandArrow").onClick, new UnityAction(settings.PrevShowHandIndex));
                Bind(AddChild<Button>(c, "RightShowHandArrow").onClick, new UnityAction(settings.NextShowHandIndex));
                Bind(AddChild<Button>(Field<GameObject>(c, "_convertAccountToSecuredParent").transform, "ConvertAccountButton").onClick,
                    new UnityAction(settings.AccountConvertToSecuredButtonClicked));
                Bind(AddChild<Button>(Field<GameObject>(c, "_connectMobileAccountParent").transform, "ConnectAccountButton").onClick,
                    new UnityAction(settings.AccountConnectButtonClicked));
                string[] tabs = { "btn_account", "btn_graf", "btn_sound", "btn_graf/sounds", "btn_customisation", "btn_privacy", "btn_language", "btn_special_codes" };
                GameObject[] tabButtons = new GameObject[tabs.Length];
                for (int i = 0; i < tabs.Length; i++)
                {
                    tabButtons[i] = AddChild<Toggle>(Field<RectTransform>(c, "_allButtonsRoot"), tabs[i]).gameObject;
                }
                SetField(c, "_allButtons", tabButtons);
            });

            // Shop: the shop's booster tiles in its scroll, one per booster item of the store (three): each
            // tile's own toggle is its selection state.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Popups.StorePopup), c =>
            {
                var tiles = new BoosterInfo[3];
                for (int i = 0; i < tiles.Length; i++)
                {
                    var tile = new GameObject("BoosterTile" + (i + 1));
                    tile.transform.SetParent(((Assets.Scripts.Popups.StorePopup)c).ItemsScroll.transform, false);
                    var toggle = tile.AddComponent<UnityEngine.UI.Toggle>();
                    tiles[i] = tile.AddComponent<BoosterInfo>();
                    UnityEngine.Object.DestroyImmediate(tiles[i].BoosterState.transform.parent.gameObject);
                    tiles[i].BoosterState = toggle;
                    tile.AddComponent<BoosterTileToggle>();
                }
                SetField(c, "_boostersInfo", tiles);
            });
            // The purchase progress popup's close object is a button.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Popups.PurchaseInProgressPopup), c =>
            {
                ((Assets.Scripts.Popups.PurchaseInProgressPopup)c).CloseButton.AddComponent<UnityEngine.UI.Button>();
            });
            // The booster opener's pack: a button whose click is sent to its OnClick (set in the editor), under the
            // scene's pack table.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.UI.SceneContollers.BoosterOpener.PackShirt), c =>
            {
                c.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(((Assets.Scripts.UI.SceneContollers.BoosterOpener.PackShirt)c).OnClick);
            });
            // The settings' special-codes tab: the button beside the code field that checks the code.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Popups.SettingsPopupController), c =>
            {
                var codeInput = (UnityEngine.UI.InputField)GetField(c, "_codes_codeInput");
                var check = new GameObject("CheckCodeButton");
                check.transform.SetParent(codeInput.transform.parent, false);
                check.AddComponent<UnityEngine.UI.Button>();
                check.AddComponent<PromoCodeCheckButton>();
            });

            // Battle: the game scene held GameManager.IsSimulator false (battles against the server).
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.GameManager), c => ((Assets.Scripts.Game.GameManager)c).IsSimulator = Simulator);
            // Battle: each hero panel held its three module buttons (aimed by dragging: raycasts hit them).
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.PlayerInfoPanel), c =>
            {
                var modules = Children<Assets.Scripts.Game.GameAbility>(c, "Ability", 3);
                foreach (var module in modules)
                {
                    module.gameObject.AddComponent<BoxCollider>();
                }
                ((Assets.Scripts.Game.PlayerInfoPanel)c).Ability = modules;
            });
            // Battle: a commander's emote menu is closed until the player opens it.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Emotes.VisualEmotesController), c => ((Assets.Scripts.Emotes.VisualEmotesController)c).Choices.SetActive(false));
            // Battle: the prizes popup's visuals of a match result (shown one after another, hidden until then).
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.UserStateModification.UserStateModificationPopupController), c =>
            {
                // Every state change that the code queues for it: a match's result and rewards, the raid's
                // prizes, a promo code's and a DLC's rewards, each with the text of its value.
                RewardVisuals(c, true, "Victory", "Defeat", "Rank", "HeroExp", "Credits", "Scrap", "NewCard", "Text", "AdditionalRewards",
                    "Fleets", "Boosters", "DLCRewards", "NewShirt", "CommandersLevelUp", "RaidPass");
                // Its next button shows the next change.
                var prizes = (Assets.Scripts.Game.UserStateModification.UserStateModificationPopupController)c;
                Bind(prizes.NextButton.onClick, new UnityAction(prizes.Next));
            });
            // Raid: the planet captured popup's reward visuals (its animator shows them), each showing its item's value.
            EngineLoop.RegisterContent(typeof(SalvagePopupController), c => RewardVisuals(c, false, "Credits", "Scrap", "Fleets", "NewCard", "AdditionalRewards"));
            // Battle: the offline simulator's messages, text assets of the game scene.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.TestGameSceneInit), c =>
            {
                var init = (Assets.Scripts.Game.TestGameSceneInit)c;
                init.AllCardsTextAsset = Resources.Load<TextAsset>("Simulator/allcards");
                init.BoardstateTextAsset = Resources.Load<TextAsset>("Simulator/boardstate");
                init.CardsOnHandTextAsset = Resources.Load<TextAsset>("Simulator/cardsonhand");
                init.MessagesTextAsset = Resources.Load<TextAsset>("Simulator/messages");
                init.DeployTextAsset = Resources.Load<TextAsset>("Simulator/deploy");
                init.ActivatedTextAsset = Resources.Load<TextAsset>("Simulator/activated");
                init.PullCardTextAsset = Resources.Load<TextAsset>("Simulator/pullcard");
                init.PutCardTextAsset = Resources.Load<TextAsset>("Simulator/putcard");
                init.EffectTextAsset = Resources.Load<TextAsset>("Simulator/effect");
                init.DestroyTextAsset = Resources.Load<TextAsset>("Simulator/destroy");
            });
            // Battle: the history visualizer sat under an anchor of the game board, not under its own child.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.History.HistoryVisualizer), c => ((Assets.Scripts.Game.History.HistoryVisualizer)c).Anchor = new GameObject("HistoryAnchor").transform);

            // Matchmaking: the duel popups' buttons (the invitation received, the challenge to a friend); a
            // friend request's popup answers with the same buttons.
            Action<Component> answers = c =>
            {
                ButtonTo(c, "AcceptButton", "Accept");
                ButtonTo(c, "DeclineButton", "Decline");
                ButtonTo(c, "BlockButton", "Block");
            };
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.DuelInvitePopupController), answers);
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.FriendInvitePopupController), answers);
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.Friends.DuelInviteController), c =>
            {
                ButtonTo(c, "ConfirmButton", "ConfirmClick");
                ButtonTo(c, "CancelButton", "CancelClick");
            });
            // Matchmaking: a row of the running games list: its button watches the game.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.PopupControllers.GameContent), c =>
            {
                var game = (Assets.Scripts.Game.PopupControllers.GameContent)c;
                Bind(game.SpectateButton.onClick, new UnityAction(game.SpectateClick));
            });
            // Matchmaking: the deck screens' play button carried its play-button state.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.UI.SceneContollers.Common.CommonDeckRelatedUi), c =>
            {
                var ui = (Assets.Scripts.UI.SceneContollers.Common.CommonDeckRelatedUi)c;
                if (ui.PlayButton2 != null && ui.PlayButton2.GetComponent<Assets.Scripts.UI.SceneContollers.ModeSelection.UiPlayButton>() == null)
                {
                    ui.PlayButton2.gameObject.AddComponent<Assets.Scripts.UI.SceneContollers.ModeSelection.UiPlayButton>();
                }
            });

            // Raid
            EngineLoop.RegisterContent(typeof(RaidSceneUi), c => RaidScene((RaidSceneUi)c));
            // Raid: the raid popups' buttons that the prefabs bind in the editor to methods no field reaches.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Popups.TicketRaidPopup), c =>
            {
                var popup = (Assets.Scripts.Popups.TicketRaidPopup)c;
                Bind(AddChild<Button>(c, "OkButton").onClick, new UnityAction(popup.OnOkClicked));
                Bind(AddChild<Button>(c, "CloseButton").onClick, new UnityAction(popup.CloseRequest));
            });
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.PopupControllers.RaidDeclinePopupController), c =>
            {
                var popup = (Assets.Scripts.Game.PopupControllers.RaidDeclinePopupController)c;
                Bind(AddChild<Button>(c, "AcceptButton").onClick, new UnityAction(popup.Accept));
                Bind(AddChild<Button>(c, "DeclineButton").onClick, new UnityAction(popup.Decline));
            });
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Popups.RaidSummaryPopup), c =>
            {
                Bind(AddChild<Button>(c, "CloseButton").onClick, new UnityAction(((Assets.Scripts.Popups.RaidSummaryPopup)c).Close));
            });

            // Tutorials: the tutorial popup's buttons call its click handlers.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.Tutorial.TutorialPopup), c =>
            {
                var popup = (Assets.Scripts.Game.Tutorial.TutorialPopup)c;
                Bind(Field<Button>(c, "_buttonLeft").onClick, new UnityAction(popup.LeftClick));
                Bind(Field<Button>(c, "_buttonRight").onClick, new UnityAction(popup.RightClick));
                Bind(Field<Button>(c, "_tutorialButton").onClick, new UnityAction(popup.OptionsClick));
                Bind(Field<Button>(c, "_smallScreenOptionsButton").onClick, new UnityAction(popup.OptionsClick));
            });
            // The deck builder's commander screen: one faction toggle per faction with a commander.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.UI.SceneContollers.Common.ChooseHeroObject), c =>
            {
                string[] factions = { "terran", "annunaki", "consortium" };
                var toggles = new FactionFilterButton[factions.Length];
                for (int i = 0; i < factions.Length; i++)
                {
                    var toggle = new GameObject(factions[i] + "HeroToggle", typeof(RectTransform));
                    toggle.transform.SetParent(c.transform, false);
                    toggle.AddComponent<UnityEngine.UI.Toggle>();
                    toggles[i] = toggle.AddComponent<FactionFilterButton>();
                    SetField(toggles[i], "_factionFilterValue", factions[i]);
                }
                SetField(c, "_heroFactionToggles", toggles);
            });
            // The deck list's new-deck row: its second object is the create-deck button.
            EngineLoop.RegisterContent(typeof(DeckBuilderUi), c =>
            {
                var ui = (DeckBuilderUi)c;
                // The fusion button is the fusion-mode toggle itself (Back leaves fusion mode by switching it off).
                UnityEngine.Object.DestroyImmediate(ui.FusionButton.gameObject);
                ui.FusionButton = ui.FusionButtonToggle;
                ui.NewDeckGameObjects = new[] { AddChild<RectTransform>(c, "NewDeckPanel").gameObject, ui.CreateDeckButton.gameObject };
                // The collection's cards and modules tabs.
                Toggle cards = AddChild<Toggle>(c, "CardsTabToggle");
                Toggle modules = AddChild<Toggle>(c, "ModulesTabToggle");
                ui.CardsToggle = new[] { cards.gameObject.AddComponent<CardModuleFilterButton>(), modules.gameObject.AddComponent<CardModuleFilterButton>() };
                ui.CardsToggle[0].IsCard = true;
                // The faction toggles sit in the faction filter group.
                foreach (FactionFilterButton toggle in ui.FactionToggles)
                {
                    toggle.transform.SetParent(ui.FactionsFilterGroup.transform, false);
                }
            });
            // The new-deck popup's buttons: empty deck, the faction's base deck, cancel.
            EngineLoop.RegisterContent(typeof(CreateDeckPopupController), c =>
            {
                var popup = (CreateDeckPopupController)c;
                Bind(popup.EmptyButton.onClick, new UnityAction(popup.EmptyClick));
                Bind(popup.BaseButton.onClick, new UnityAction(popup.BaseClick));
                Bind(popup.CancelButton.onClick, new UnityAction(popup.CancelClick));
            });
            // The options popup's confirmation windows, hidden until a Show...Extended method shows one; the skip-tutorial
            // window's confirm button.
            EngineLoop.RegisterContent(typeof(OptionsPopupController), c =>
            {
                var popup = (OptionsPopupController)c;
                popup.HideExtendedWindows();
                // Each account button opens its confirmation node, whose button does the action.
                Bind(popup.LogoutButton.AddComponent<Button>().onClick, new UnityAction(popup.ShowLogoutExtended));
                Bind(popup.LoginButton.AddComponent<Button>().onClick, new UnityAction(popup.ShowLoginExtended));
                Bind(popup.ExitButton.AddComponent<Button>().onClick, new UnityAction(popup.ShowExitExtended));
                Bind(popup.LogoutExdendedNode.AddComponent<Button>().onClick, new UnityAction(popup.Logout));
                Bind(popup.LoginExdendedNode.AddComponent<Button>().onClick, new UnityAction(popup.Login));
                Bind(popup.ExitExdendedNode.AddComponent<Button>().onClick, new UnityAction(popup.ExitGame));
                Bind(popup.SurrenderExdendedNode.AddComponent<Button>().onClick, new UnityAction(popup.Surrender));
                Bind(popup.OptionsButton.onClick, new UnityAction(popup.Settings));
                Bind(Field<Button>(popup, "_reportBugButton").onClick, new UnityAction(popup.OpenReportBugPopup));
                var confirm = new GameObject("SkipTutorialConfirmButton");
                confirm.transform.SetParent(popup.SkipTutorialExdendedNode.transform, false);
                Bind(confirm.AddComponent<Button>().onClick, new UnityAction(popup.SkipTutorialClick));
            });
            // Test components (faction colours): a deck button's frame tinted in its deck's faction colour.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.SelectDeckButton), c =>
            {
                var button = (Assets.Scripts.Game.SelectDeckButton)c;
                button.FactionColors = new[] { AddChild<Image>(button, "FactionFrame") };
            });
            // Tutorial battles: the commissar popup's bubble (shown with the commissar): its text and
            // its button, which clicks the tutorial popup's right button.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.Tutorial.TutorialCommissarPopup), c =>
            {
                var bubble = AddChild<RectTransform>(Field<Assets.A_A_Test_place.Script.EffectSkeleton>(c, "_commisar"), "CommissarBubble");
                Field<System.Collections.Generic.List<Text>>(c, "_textElements").Add(AddChild<Text>(bubble, "CommissarText"));
                Button button = AddChild<Button>(bubble, "CommissarButton");
                Bind(button.onClick, new UnityAction(c.GetComponentInParent<Assets.Scripts.Game.Tutorial.TutorialPopup>().RightClick));
                SetField(c, "_comissarButtons", new[] { button.gameObject });
                SetField(c, "_activeElements", new GameObject[0]);
            });
            // The season's end: the popup's buttons, bound in the editor to its click handlers.
            EngineLoop.RegisterContent(typeof(SeasonFinishPopup), c =>
            {
                var popup = (SeasonFinishPopup)c;
                Bind(AddChild<Button>(c, "ChangeLogButton").onClick, new UnityAction(popup.ChangeLogClick));
                Bind(AddChild<Button>(c, "CloseButton").onClick, new UnityAction(popup.CloseClick));
            });
            // Referral codes: the mentorship confirmation's button, bound in the editor to its OK handler.
            EngineLoop.RegisterContent(typeof(MentorshipConfirmedPopup), c =>
            {
                Bind(AddChild<Button>(c, "OkButton").onClick, new UnityAction(((MentorshipConfirmedPopup)c).OnOkButtonClicked));
            });

            // Popups: the buttons that the popup prefabs bind in the editor to methods no field reaches.
            // Friends: the add-friend popup's search, confirm and cancel (the friend request's answers are with the duel
            // invitation's, above); the removal's confirmation; the chat's send; the friends window's last opponent row,
            // whose button asks the last opponent as a friend.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.Friends.AddFriendWindowController), c =>
            {
                ButtonTo(c, "SearchButton", "SearchClick");
                ButtonTo(c, "ConfirmButton", "ConfirmClick");
                ButtonTo(c, "CancelButton", "CancelClick");
                // Its row template is hidden; the list shows a copy per user found.
                ((Assets.Scripts.Game.Friends.AddFriendWindowController)c).FriendPrefab.gameObject.SetActive(false);
            });
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.Friends.RemoveFriendWindowController), c =>
            {
                ButtonTo(c, "AcceptButton", "AcceptClick");
                ButtonTo(c, "CancelButton", "CancelClick");
            });
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.Friends.ChatWindowController), c =>
            {
                Bind(AddChild<Button>(c, "SendButton").onClick, new UnityAction(((Assets.Scripts.Game.Friends.ChatWindowController)c).SendChatMessage));
            });
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.Friends.FriendsWindowController), c =>
            {
                var window = (Assets.Scripts.Game.Friends.FriendsWindowController)c;
                var opponent = window.LastOpponent;
                Bind(AddChild<Button>(opponent, "AddOpponentButton").onClick, new UnityAction(opponent.AddFriendClick));
                // The tabs are one group with the friends tab on, the row templates are hidden, the add and remove
                // buttons and the tabs call their handlers.
                var tabs = c.gameObject.AddComponent<ToggleGroup>();
                window.FriendsToggle.group = window.BlacklistToggle.group = window.FacebookToggle.group = window.NearToggle.group = tabs;
                window.FriendsToggle.isOn = true;
                window.FriendPrefab.gameObject.SetActive(false);
                opponent.gameObject.SetActive(false);
                Bind(window.AddFriendButton.onClick, new UnityAction(window.AddFriendClick));
                Bind(window.RemoveFriendButton.onClick, new UnityAction(window.RemoveFriendClick));
                window.FriendsToggle.gameObject.AddComponent<PrefabClick>().Method = "FriendsClick";
                window.BlacklistToggle.gameObject.AddComponent<PrefabClick>().Method = "BlacklistClick";
                window.FacebookToggle.gameObject.AddComponent<PrefabClick>().Method = "FacebookClick";
                window.NearToggle.gameObject.AddComponent<PrefabClick>().Method = "NearbyClick";
            });
            // A row of the friends lists: its toggle opens the chat, its buttons duel, spectate and unblock.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Game.Friends.FriendInfo), c =>
            {
                var row = (Assets.Scripts.Game.Friends.FriendInfo)c;
                Toggle toggle = c.GetComponent<Toggle>();
                if (toggle != null)
                {
                    Bind(toggle.onValueChanged, new UnityAction<bool>(row.OpenChatClick));
                }
                Bind(row.DuelButton.onClick, new UnityAction(row.DuelClick));
                Bind(row.SpectateButton.onClick, new UnityAction(row.SpectateClick));
                Bind(row.RemoveButton.onClick, new UnityAction(row.ShowBlackListPopup));
            });
            // Raid tickets: the raid popup's buy buttons, in credits and in real money, each showing its price, and its
            // close button.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Popups.RaidEnterPopup), c =>
            {
                var popup = (Assets.Scripts.Popups.RaidEnterPopup)c;
                Bind(popup.BuyRaidTicketButton.onClick, new UnityAction(popup.BuyTicketClick));
                Bind(popup.RealMoneyBuyRaidTicketButton.onClick, new UnityAction(popup.BuyTicketForRealMoneyClick));
                popup.RaidPriceText = new[] { AddChild<Text>(popup.BuyRaidTicketButton, "PriceText") };
                popup.RealMoneyRaidPriceText = new[] { AddChild<Text>(popup.RealMoneyBuyRaidTicketButton, "PriceText") };
                Bind(AddChild<Button>(c, "CloseButton").onClick, new UnityAction(popup.CloseClick));
            });
            // Password recovery: the send-code and set-password buttons, each with its stage's fields under the stage, and
            // the close button.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Popups.RestorePopupController), c =>
            {
                var popup = (Assets.Scripts.Popups.RestorePopupController)c;
                Bind(popup.SendEmailButton.onClick, new UnityAction(popup.Stage0Apply));
                Bind(popup.RestorePassButton.onClick, new UnityAction(popup.Stage2Apply));
                foreach (Component part in new Component[] { popup.EmailField, popup.SendEmailButton })
                {
                    part.transform.parent.SetParent(popup.Stage0.transform, false);
                }
                foreach (Component part in new Component[] { popup.CodeField, popup.Pass1Field, popup.Pass2Field, popup.RestorePassButton })
                {
                    part.transform.parent.SetParent(popup.Stage2.transform, false);
                }
                Bind(AddChild<Button>(c, "CloseButton").onClick, new UnityAction(popup.Close));
            });
            // The tip popups (the rarity tip, the lore's history, the change log): a close button.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.UI.SceneContollers.Popups.RarityPopupRoot), c =>
            {
                Bind(AddChild<Button>(c, "CloseButton").onClick, new UnityAction(((Assets.Scripts.UI.SceneContollers.Popups.RarityPopupRoot)c).Close));
            });
            // Feedback: the form (its text calls OnTextChanged, its submit button Submit) and the thank-you view that
            // Submit shows instead.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Popups.LeaveFeedbackPopup), c =>
            {
                var popup = (Assets.Scripts.Popups.LeaveFeedbackPopup)c;
                popup.TextField.gameObject.AddComponent<PrefabClick>().Method = "OnTextChanged";
                Bind(Field<Button>(c, "_submitButton").onClick, new UnityAction(popup.Submit));
                popup.MainBlock = new[] { Field<Button>(c, "_submitButton").transform.parent.gameObject, popup.TextField.transform.parent.gameObject, popup.SignToggle.transform.parent.gameObject };
                popup.ThankYouBlock = new[] { ThankYouBlock(c) };
            });
            // News: the full message popup's close button and its browser button, bound in the editor.
            EngineLoop.RegisterContent(typeof(ShowFullMessagePopup), c =>
            {
                var popup = (ShowFullMessagePopup)c;
                Bind(AddChild<Button>(c, "CloseButton").onClick, new UnityAction(popup.Close));
                Bind(Field<GameObject>(c, "_browserButton").AddComponent<Button>().onClick, new UnityAction(popup.OnBrowserButtonClicked));
            });
            // Home quests: the quest list's row template is hidden; the list shows a copy per quest.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.UI.SceneContollers.Home.MissionContainer),
                c => Field<Assets.Scripts.Missions.MissionItem>(c, "_missionItem").gameObject.SetActive(false));
        }

        /// <summary>
        /// The raid scene's screens: children of StateObjectsParent named after the scene states (the controller shows
        /// the one of the current state): the commander choice holds the hero selector (the one the controller and the
        /// scene UI share), the deck screen the three draft choices and the retreat tab, the map the map and its
        /// statistics.
        /// </summary>
        private static void RaidScene(RaidSceneUi ui)
        {
            RaidSceneController controller = ui.RaidSceneController;
            Transform states = controller.StateObjectsParent.transform;
            GameObject Screen(string name)
            {
                var screen = new GameObject(name);
                screen.transform.SetParent(states, false);
                return screen;
            }
            Screen("Empty");
            GameObject heroSelecting = Screen("HeroSelecting");
            GameObject deckSelecting = Screen("DeckSelecting");
            GameObject map = Screen("Map");

            UnityEngine.Object.DestroyImmediate(controller.HeroSelector.transform.parent.gameObject);
            controller.HeroSelector = ui.HeroSelector;
            ui.HeroSelector.transform.parent.SetParent(heroSelecting.transform, false);
            HeroToggles(ui.HeroSelector);

            controller.CardChoices = new CardOrHero[3];
            for (int i = 0; i < controller.CardChoices.Length; i++)
            {
                var choice = new GameObject("Choice" + (i + 1));
                choice.transform.SetParent(deckSelecting.transform, false);
                controller.CardChoices[i] = choice.AddComponent<CardOrHero>();
            }
            deckSelecting.AddComponent<SelectingDeckRaidTab>();

            controller.RaidMapVisualizer.transform.parent.SetParent(map.transform, false);
            ui.DisplayStatistics.transform.parent.SetParent(map.transform, false);
        }

        /// <summary>Raid: a rewards popup's children named after the state changes it shows (hidden until
        /// shown if the popup shows them one by one), each with the controller that puts the change's value in its text.</summary>
        private static void RewardVisuals(Component popup, bool hidden, params string[] visuals)
        {
            foreach (string visual in visuals)
            {
                var child = new GameObject(visual);
                child.transform.SetParent(popup.transform, false);
                child.AddComponent<Assets.Scripts.Game.UserStateModification.BaseGameObjectModificationController>();
                child.SetActive(!hidden);
            }
        }

        /// <summary>Popups: a feedback popup's thank-you view, hidden until the form is sent.</summary>
        private static GameObject ThankYouBlock(Component popup)
        {
            GameObject block = AddChild<RectTransform>(popup, "ThankYouBlock").gameObject;
            block.SetActive(false);
            return block;
        }

        /// <summary>The commander choice's faction toggles, one a faction, in one row.</summary>
        private static void HeroToggles(HeroSelector selector)
        {
            var row = new GameObject("Factions");
            row.transform.SetParent(selector.transform, false);
            string[] factions = { "terran", "annunaki", "consortium" };
            selector.HeroesToggle = new Toggle[factions.Length];
            for (int i = 0; i < factions.Length; i++)
            {
                var toggleObject = new GameObject(factions[i]);
                toggleObject.AddComponent<RectTransform>();
                toggleObject.transform.SetParent(row.transform, false);
                selector.HeroesToggle[i] = toggleObject.AddComponent<Toggle>();
                FactionFilterButton button = toggleObject.AddComponent<FactionFilterButton>();
                SetField(button, "_factionFilterValue", factions[i]);
            }
        }

        /// <summary>Matchmaking: a button that a prefab held, whose click the prefab bound to a method of the component.</summary>
        private static void ButtonTo(Component owner, string name, string method)
        {
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            child.AddComponent<UnityEngine.UI.Button>();
            child.AddComponent<PrefabClick>().Method = method;
        }

        /// <summary>
        /// Matchmaking: the call that a prefab's button held in its onClick (a toggle's or text field's in its
        /// onValueChanged), a method of the popup's root by name, kept by the prefab's copies. The root is the first
        /// object above with a script (a wired control sits in a panel of its own).
        /// </summary>
        public sealed class PrefabClick : MonoBehaviour
        {
            public string Method = "";

            private void Awake()
            {
                Toggle toggle = GetComponent<Toggle>();
                InputField field = GetComponent<InputField>();
                if (toggle != null)
                {
                    toggle.onValueChanged.AddListener(on => Send());
                }
                else if (field != null)
                {
                    field.onValueChanged.AddListener(text => Send());
                }
                else
                {
                    GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Send);
                }
            }

            private void Send()
            {
                Transform root = transform.parent;
                while (root.GetComponent<MonoBehaviour>() == null)
                {
                    root = root.parent;
                }
                root.gameObject.SendMessage(Method);
            }
        }

        /// <summary>Battle: list entries a scene or prefab held, as children of the component's object.</summary>
        private static T[] Children<T>(Component owner, string name, int count) where T : Component
        {
            var children = new T[count];
            for (int i = 0; i < count; i++)
            {
                var child = new GameObject(name + i);
                child.transform.SetParent(owner.transform, false);
                children[i] = child.AddComponent<T>();
            }
            return children;
        }

        private static object GetField(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        private static T AddChild<T>(Component parent, string name) where T : Component
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }

        /// <summary>A call the prefab binds in the editor (kept by Instantiate).</summary>
        private static void Bind(UnityEventBase e, Delegate call)
        {
            e.AddPersistentListener(call);
        }

        private static T Field<T>(Component c, string name) where T : class
        {
            return (T)FieldOf(c, name).GetValue(c);
        }

        private static FieldInfo FieldOf(Component c, string name)
        {
            return c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }
    }
}
