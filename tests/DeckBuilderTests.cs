/*
 * Drives the deck builder as a player would and checks the client against the server. Each test
 * signs in a guest, opens the deck builder from home, and then clicks, types or steps the engine
 * loop. Client state comes from DeckManager and from GlobalManager's cache of server replies,
 * which is keyed by message name. Server state comes from the single account the server holds.
 * OpenDeckBuilder has to run first, because Account, the grid helpers and DeckManager.Instance all
 * read objects it creates. The private helpers at the end simulate pointer input, read the
 * collection grid and run coroutines without the engine loop.
 */
using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.DeckBuilder;
using Assets.Scripts.Game.PopupControllers;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using GameServer;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The deck builder: reached from the home screen's decks button.</summary>
    public class DeckBuilderTests : ClientTest
    {
        /// <summary>
        /// Single() throws unless the server holds exactly one account, and each test here signs in
        /// just one guest.
        /// </summary>
        private Account Account
        {
            get { return Server.State.Accounts.Single(); }
        }

        /// <summary>
        /// Reads the client's cached reply stored under that message name; the explicit cast throws
        /// if a different type is stored there.
        /// </summary>
        private static AvailableDecks Decks
        {
            get { return (AvailableDecks)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecollections"]; }
        }

        private static UserState State
        {
            get { return (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"]; }
        }

        /// <summary>
        /// The wait covers both the scene name and the DeckManager instance, so the tests never
        /// read DeckManager.Instance before it exists.
        /// </summary>
        private void OpenDeckBuilder()
        {
            SignInAsGuest();
            Player.Player.Click("_decksButton");
            Assert.True(RunUntil(() => ActiveScene == "DeckBuilderScene" && DeckManager.HasInstance()), "deck builder");
        }

        private static List<CompressedCard> Collection()
        {
            return ((AvailableCards)SimpleSingleton<GlobalManager>.Instance.Requests["out.availablecards"]).CardsList;
        }

        [Fact]
        public void DeckBuilderShowsTheDecksAndTheCollectionFromHome()
        {
            OpenDeckBuilder();

            Assert.Equal(DeckManager.DeckScreenStates.SelectDeck, DeckManager.Instance.CurrentState);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<SelectDeckButton>(), b => b.Deck != null && b.Deck.Name == Account.Decks[0].Name);
            // Account.Cards holds one entry per distinct card id, so this compares distinct owned
            // cards rather than copies.
            Assert.Equal(Account.Cards.Count, Collection().Count(c => c.CountInUserCollection > 0));
            Assert.NotEmpty(GridCards());
            // A page text ending in "/0" would mean the pager counted no pages.
            Assert.DoesNotContain("/0", Find("_pageText").GetComponent<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void SearchTextFiltersTheCollection()
        {
            OpenDeckBuilder();
            // The name of the first visible card becomes the search text, so the filter is sure to
            // match at least one card.
            string name = GridCards().First().Card.Card.CompressedCard.Name;

            Player.Player.Execute("type SearchStringFilterButton " + name);
            EngineLoop.Step();

            // Contains is a substring test, so other cards whose names include this one also pass.
            Assert.All(GridCards(), c => Assert.Contains(name, c.Card.Card.CompressedCard.Name));

            // Typing with no text clears the filter. At least one non-matching card then has to
            // return, which shows the filter was lifted.
            Player.Player.Execute("type SearchStringFilterButton");

            Assert.Contains(GridCards(), c => !c.Card.Card.CompressedCard.Name.Contains(name));
        }

        [Fact]
        public void NewDeckGetsTheChosenCommanderAndItsBasicModule()
        {
            OpenDeckBuilder();
            StartNewDeck();

            Assert.Equal(DeckManager.DeckScreenStates.ManageDeck, DeckManager.Instance.CurrentState);
            Deck deck = DeckManager.Instance.CurrentDeck;
            Assert.NotNull(deck.Hero);
            Assert.Equal(deck.Hero.Name, Find("_commanderName").GetComponent<UnityEngine.UI.Text>().text);
            // The new deck already holds exactly one module before any card is added.
            Assert.Single(deck.ModulesList);
        }

        [Fact]
        public void DeckWithTooFewCardsIsRefusedAndAFullOneIsSaved()
        {
            OpenDeckBuilder();
            StartNewDeck();
            // One click on a grid card adds one copy, as the count check below confirms.
            ClickObject(GridCards().First().Card.gameObject);
            Assert.Equal(1, DeckManager.Instance.CurrentDeck.Count());

            // With fewer cards than MinCardsInDeckCount, Back opens the finish popup, and nothing
            // may reach the server as "in.newcollection".
            Player.Player.Click("BackButton");
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<EditDeckFinishPopupController>() != null), "refusal");
            Assert.Empty(Sent("in.newcollection"));
            Player.Player.Click("CancelButton");
            // Cancel returns to editing; the deck is then filled to the minimum so that the second
            // Back saves it.
            AddCardsUntil(Assets.Scripts.Game.Data.Config.Instance.MinCardsInDeckCount);
            string name = DeckManager.Instance.CurrentDeck.Name;
            Player.Player.Click("BackButton");

            Assert.True(RunUntil(() => Account.Decks.Any(d => d.Name == name)), "saved on the server");
            DeckState saved = Account.Decks.Single(d => d.Name == name);
            // DeckState.Cards holds one entry per copy, so its Count is compared directly with the
            // minimum deck size.
            Assert.True(saved.Cards.Count >= Assets.Scripts.Game.Data.Config.Instance.MinCardsInDeckCount);
            Assert.True(RunUntil(() => Decks.AllDecks.Any(d => d.Name == name)), "in the client's deck list");
        }

        [Fact]
        public void EditedDeckIsSavedUnderItsNewName()
        {
            OpenDeckBuilder();
            DeckState deck = Account.Decks[0];
            int cards = deck.Cards.Count;
            Player.Player.Click("_editDeckButton");
            Assert.Equal(DeckManager.DeckScreenStates.ManageDeck, DeckManager.Instance.CurrentState);
            Player.Player.Execute("type _inputDeckName Renamed deck");
            // Picks the first grid card whose owned count exceeds the copies already in the deck
            // (the sum of Count over matching entries), so the click can add one. Owned 3 with 2
            // in the deck is picked; owned 2 with 2 in the deck is skipped.
            ClickObject(GridCards().First(c => c.Card.Card.CompressedCard.CountInUserCollection > DeckManager.Instance.CurrentDeck.CardsList.Where(x => x.StringId == c.Card.Card.CompressedCard.StringId).Sum(x => x.Count)).Card.gameObject);
            Player.Player.Click("BackButton");

            Assert.True(RunUntil(() => deck.Name == "Renamed deck"), "renamed on the server");
            // Single() also requires exactly one rename message to have been sent.
            Assert.Equal(deck.Uid, Sent("in.renamecollection").Single().Json!["uid"]!.ToString());
            Assert.True(RunUntil(() => deck.Cards.Count == cards + 1), "the added card saved");
        }

        [Fact]
        public void CopyDeckSavesACopyUnderANewName()
        {
            OpenDeckBuilder();
            DeckState original = Account.Decks[0];

            // The copy command is run straight from the command storage instead of being clicked.
            // CustomObject.Empty serves as its argument.
            GlobalRoot.Instance.ButtonCommandsStorage.Execute(ButtonCommandTypes.CopyDeck, Assets.Scripts.Events.CustomObject.Empty);

            Assert.True(RunUntil(() => Account.Decks.Count == 2), "copy saved");
            // The copy is taken to be appended after the original in the account's deck list.
            DeckState copy = Account.Decks[1];
            Assert.NotEqual(original.Uid, copy.Uid);
            Assert.NotEqual(original.Name, copy.Name);
            // Both card lists are sorted first, so the copy may store its cards in another order.
            Assert.Equal(original.Cards.OrderBy(c => c), copy.Cards.OrderBy(c => c));
            Assert.True(RunUntil(() => Decks.Count() == 2), "in the client's deck list");
        }

        [Fact]
        public void DeleteDeckRemovesTheSelectedDeckOnBothSides()
        {
            OpenDeckBuilder();
            GlobalRoot.Instance.ButtonCommandsStorage.Execute(ButtonCommandTypes.CopyDeck, Assets.Scripts.Events.CustomObject.Empty);
            // The delete button has to be interactable before the selected deck is read and
            // deleted; waiting only for two decks could click a disabled button.
            Assert.True(RunUntil(() => Decks.Count() == 2 && Find("_deleteDeckButton").GetComponent<UnityEngine.UI.Button>().interactable), "two decks");
            string selected = UnitySingleton<MainMenuManager>.Instance.SelectedDeck.Deck.Id;

            Player.Player.Click("_deleteDeckButton");
            Player.Player.Click("ConfirmButton");

            Assert.True(RunUntil(() => Account.Decks.Count == 1), "deleted on the server");
            Assert.DoesNotContain(Account.Decks, d => d.Uid == selected);
            Assert.Equal(1, Decks.Count());
        }

        [Fact]
        public void CommanderInfoShowsTheCommanderOnTheHeroScreen()
        {
            OpenDeckBuilder();
            // Passing false leaves the screen on commander selection, where the info button lives.
            StartNewDeck(false);

            Player.Player.Click("_fullInfoButton");

            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<HeroInfoPopupController>() != null), "hero info popup");
        }

        [Fact]
        public void CraftingAndDisenchantingChangeScrapAndCollectionOnBothSides()
        {
            OpenDeckBuilder();
            Player.Player.Click("FusionButtonToggle");
            Assert.Equal(DeckManager.DeckScreenStates.Dispersion, DeckManager.Instance.CurrentState);
            CompressedCard card = Collection().First(c => c.CountInUserCollection > 0);
            int owned = card.CountInUserCollection;
            int scrap = Account.Money["scrap"];
            // DispersionUtils is built directly on the client's events manager, and its coroutines
            // are pumped by RunCoroutine rather than by the UI buttons.
            var utils = new DispersionUtils(GlobalRoot.Instance.EventsManager);

            // The callback hands back the empty Nothing enumerator, so nothing extra runs after
            // the craft.
            RunCoroutine(utils.CreateCoroutine(card, c => Nothing()));
            Assert.True(RunUntil(() => Account.Cards[card.StringId] == owned + 1), "crafted on the server");
            // Scrap falls by CreateCost. With 100 scrap and a cost of 40, the server holds 60.
            Assert.Equal(scrap - card.CreateCost, Account.Money["scrap"]);
            // The same CompressedCard object read before crafting now shows the new count.
            Assert.Equal(owned + 1, card.CountInUserCollection);
            Assert.Equal(scrap - card.CreateCost, State.GetMoneyBudget("scrap"));

            RunCoroutine(utils.DisperseCoroutine(card, c => Nothing()));
            Assert.True(RunUntil(() => Account.Cards[card.StringId] == owned), "disenchanted on the server");
            // Disenchanting adds DisenchantCost back. Continuing the example with a value of 10,
            // the server goes from 60 to 70.
            Assert.Equal(scrap - card.CreateCost + card.DisenchantCost, Account.Money["scrap"]);
            Assert.True(RunUntil(() => card.CountInUserCollection == owned, 10f), "disenchanted in the collection");
        }

        [Fact]
        public void FusionModeTurnedOffAndTheWayBackHomeLogNoException()
        {
            OpenDeckBuilder();
            // Recording starts only after the deck builder has opened, so only the toggle and the
            // way home are checked.
            List<string> exceptions = RecordExceptions();

            Player.Player.Click("FusionButtonToggle");
            Player.Player.Click("FusionButtonToggle");
            Assert.Equal(DeckManager.DeckScreenStates.SelectDeck, DeckManager.Instance.CurrentState);
            // The condition is never true, so this just runs the loop for a full second; the false
            // result is ignored.
            RunUntil(() => false, 1f);
            Player.Player.Click("BackButton");

            Assert.True(RunUntil(() => ActiveScene == "HomeScene"), "home screen");
            Assert.Empty(exceptions);
        }

        [Fact]
        public void CardsCraftedAndDisenchantedWithTheButtonsShowTheServersCountsAfterTheirEffect()
        {
            OpenDeckBuilder();
            Player.Player.Click("FusionButtonToggle");
            // Disperse runs before create. Each pass starts in fusion mode with a card picked by
            // the rule in the comment below.
            foreach (string button in new[] { "DisperseButton", "CreateButton" })
            {
                // A surplus copy is dispersed without asking; a card under its limit can be crafted.
                GameCompositeCard shown = GridCards().First(c => button == "DisperseButton" ? c.Card.Card.CompressedCard.CountInUserCollection > c.Card.Card.CompressedCard.MaxCount
                    : c.Card.Card.CompressedCard.CountInUserCollection > 0 && c.Card.Card.CompressedCard.CountInUserCollection < c.Card.Card.CompressedCard.MaxCount);
                string id = shown.Card.Card.CompressedCard.StringId;
                // The server's count before the click; the wait below ends once it has changed
                // either way.
                int owned = Account.Cards[id];
                ClickObject(shown.Card.gameObject);
                Player.Player.Click(button);

                Assert.True(RunUntil(() => Account.Cards[id] != owned), "changed on the server");
                // Runs three more seconds so the client finishes the card's effect before its
                // counts are compared.
                RunUntil(() => false, 3f);
                Assert.Equal(Account.Cards[id], Collection().First(c => c.StringId == id).CountInUserCollection);
                Assert.Equal(Account.Money["scrap"], State.GetMoneyBudget("scrap"));
            }
        }

        [Fact]
        public void DisperseAllTurnsTheSurplusCopiesIntoScrapOnBothSides()
        {
            OpenDeckBuilder();
            Player.Player.Click("FusionButtonToggle");
            CompressedCard card = Collection().First(c => c.CountInUserCollection > 0);
            var utils = new DispersionUtils(GlobalRoot.Instance.EventsManager);
            // Crafts until the card holds more than MaxCount, so there is a surplus to disperse.
            // With MaxCount 3 and 1 owned, it crafts three times and ends at 4.
            while (card.CountInUserCollection <= card.MaxCount)
            {
                RunCoroutine(utils.CreateCoroutine(card, c => Nothing()));
                // Each craft's server count is awaited before the next, so the server and client
                // never run more than one craft apart.
                int crafted = card.CountInUserCollection;
                Assert.True(RunUntil(() => Account.Cards[card.StringId] == crafted), "crafted on the server");
            }
            int scrap = Account.Money["scrap"];
            // Every card's copies over its limit are dispersed (the starter's spare copies too).
            int surplus = Collection().Sum(c => Math.Max(0, c.CountInUserCollection - c.MaxCount) * c.DisenchantCost);

            Player.Player.Click("DisperseAllButton");

            // The crafted card falls back to exactly its limit on the server.
            Assert.True(RunUntil(() => Account.Cards[card.StringId] == card.MaxCount), "surplus disenchanted on the server");
            Assert.Equal(scrap + surplus, Account.Money["scrap"]);
            Assert.True(RunUntil(() => Collection().First(c => c.StringId == card.StringId).CountInUserCollection == card.MaxCount), "the client holds the limit");
            Assert.True(RunUntil(() => State.GetMoneyBudget("scrap") == Account.Money["scrap"]), "the client shows the server's scrap");
        }

        [Fact]
        public void RightClickOnACollectionCardShowsItsPreview()
        {
            OpenDeckBuilder();
            GameCompositeCard card = GridCards().First();

            Input.PointAt(card.Card.gameObject);
            // The right mouse button is pressed over the card for a single step, then the pointer
            // is cleared.
            Input.Press(KeyCode.Mouse1, true);
            EngineLoop.Step();
            Input.PointAt(null);

            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<DeckCardPreviewPopupController>() != null), "card preview popup");
            DeckCardPreviewPopupController popup = UnityEngine.Object.FindObjectOfType<DeckCardPreviewPopupController>();
            // Only the preview that is a direct child of the popup is taken, and Single() requires
            // exactly one.
            GameCardPreview preview = popup.GetComponentsInChildren<GameCardPreview>().Single(p => p.transform.parent == popup.transform);
            Assert.Same(card.Card.Card, preview.Card);

            // The assertion below follows the Escape key with no extra step.
            Player.Player.Execute("key Escape");

            Assert.Null(UnityEngine.Object.FindObjectOfType<DeckCardPreviewPopupController>());
        }

        [Fact]
        public void HoldOnACollectionCardShowsItsPreviewAndAClickElsewhereClosesIt()
        {
            OpenDeckBuilder();

            Player.Player.Execute("hold CardPrefab(Clone)/CardPanel/Card 1");
            DeckCardPreviewPopupController popup = UnityEngine.Object.FindObjectOfType<DeckCardPreviewPopupController>();
            Assert.NotNull(popup);
            Player.Player.Click("BG(Clone)");

            // Unity's overloaded == treats a destroyed object as null, which Assert.Null's
            // reference check would miss.
            Assert.True(popup == null, "the preview closed");
        }

        [Fact]
        public void RightClickOnADeckRowShowsItsCardOnItsPageOfTheCollection()
        {
            OpenDeckBuilder();
            // A one-second wait comes before the edit button is clicked.
            Player.Player.Execute("wait 1");
            Player.Player.Click("_editDeckButton");
            // The first card of the neutral faction's second page goes into the deck.
            Player.Player.Click("neutralFactionToggle");
            Player.Player.Click("_nextButton");
            string id = GridCards().First().Card.Card.CompressedCard.StringId;
            ClickObject(GridCards().First().Card.gameObject);
            // Switching to the terran faction takes the chosen card off the visible grid, so the
            // right click has to bring its page back.
            Player.Player.Click("terranFactionToggle");
            // The deck list's visible rows are collected in the order FindObjectsOfType returns
            // them.
            List<CreateCardButton> rows = UnityEngine.Object.FindObjectsOfType<CreateCardButton>().Where(b => b.gameObject.activeInHierarchy).ToList();

            // The command's index counts from 1, so FindIndex's 0-based result gets 1 added. A
            // missing card would give -1 and so [0].
            Player.Player.Execute("rclick CardButtonPrefab(Clone)[" + (rows.FindIndex(b => b.CurrentCard.StringId == id) + 1) + "]");

            // The chosen card sat on the neutral faction's second page, and the right click
            // returns to that page.
            Assert.Equal("Page 2/2", Find("_pageText").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Contains(GridCards(), c => c.Card.Card.CompressedCard.StringId == id);
        }

        [Fact]
        public void NewDeckFromABaseDeckLosesACardAndIsDeleted()
        {
            OpenDeckBuilder();
            Player.Player.Click("CreateDeckButton");
            // The base deck comes filled with cards, so a row exists to click right after the
            // commander is chosen.
            Player.Player.Click("BaseButton");
            Player.Player.Click("_selectHeroButton");
            int cards = DeckManager.Instance.CurrentDeck.Count();

            // Clicking a deck list row takes one card out; the check below requires exactly one
            // fewer.
            Player.Player.Click("CardButtonPrefab(Clone)");
            Assert.Equal(cards - 1, DeckManager.Instance.CurrentDeck.Count());
            Player.Player.Click("BackButton");
            // The edited base deck is saved as a second deck next to the account's starter deck.
            Assert.True(RunUntil(() => Account.Decks.Count == 2 && Decks.Count() == 2), "saved");
            Player.Player.Click("_deleteDeckButton");
            Player.Player.Click("ConfirmButton");

            Assert.True(RunUntil(() => Account.Decks.Count == 1), "deleted on the server");
        }

        [Fact]
        public void BackAndEscapeLeaveFusionMode()
        {
            OpenDeckBuilder();
            // Each pass leaves fusion mode in a different way and ends in SelectDeck, so the next
            // pass can toggle it on again.
            foreach (string leave in new[] { "click BackButton", "key Escape" })
            {
                Player.Player.Click("FusionButtonToggle");
                Assert.Equal(DeckManager.DeckScreenStates.Dispersion, DeckManager.Instance.CurrentState);

                Player.Player.Execute(leave);

                Assert.Equal(DeckManager.DeckScreenStates.SelectDeck, DeckManager.Instance.CurrentState);
                // Leaving has to untoggle the button too, or the next click would switch fusion
                // mode off instead of on.
                Assert.False(Find("FusionButtonToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
            }
        }

        [Fact]
        public void DeckListRowAndModuleSlotTakeTheirCardAndModuleOutOfAnEditedDeck()
        {
            OpenDeckBuilder();
            DeckState deck = Account.Decks[0];
            int cards = deck.Cards.Count;
            int queued = Infinario.Infinario.GetInstance().QueuedEvents.Count;
            // A one-second wait comes before the edit button is clicked.
            Player.Player.Execute("wait 1");
            Player.Player.Click("_editDeckButton");

            Player.Player.Click("CardButtonPrefab(Clone)");
            // Clicking the module slot takes out the deck's one module, leaving the list empty.
            Player.Player.Click("Module1");
            Assert.Empty(DeckManager.Instance.CurrentDeck.ModulesList);
            Player.Player.Click("BackButton");
            // The deck is confirmed from the popup that Back opens before it is saved.
            Player.Player.Click("YesButton");

            Assert.True(RunUntil(() => deck.Cards.Count == cards - 1), "the card's removal saved");
            Assert.Contains(Infinario.Infinario.GetInstance().QueuedEvents.Skip(queued), e => e.Type == "deck_saved_client");
        }

        [Fact]
        public void CostToggleShowsOnlyTheCardsOfThatCost()
        {
            // The exception recorder is attached only while the deck builder opens and builds its
            // cards, then removed.
            var exceptions = new List<string>();
            Action<LogType, string> record = (type, text) => { if (type == LogType.Exception) exceptions.Add(text); };
            Debug.LogWritten += record;
            OpenDeckBuilder();
            Debug.LogWritten -= record;
            // A card of another cost has to be shown first, or the filter check below would prove
            // nothing.
            Assert.Contains(GridCards(), c => c.Card.Card.CompressedCard.Cost != 2);

            Player.Player.Click("Mana2Toggle");

            Assert.NotEmpty(GridCards());
            Assert.All(GridCards(), c => Assert.Equal(2, c.Card.Card.CompressedCard.Cost));
            // The scene's cards are built without an exception and leave nothing at the scene's root.
            Assert.Empty(exceptions);
            // GameObject.Find returns null when no active object has that name, so a leftover
            // "Minion Parent" at the root fails the test.
            Assert.Null(GameObject.Find("Minion Parent"));
        }

        /// <summary>
        /// The empty deck option is chosen. Passing false stays on commander selection without
        /// picking one.
        /// </summary>
        private static void StartNewDeck(bool chooseCommander = true)
        {
            Player.Player.Click("CreateDeckButton");
            Player.Player.Click("EmptyButton");
            Assert.Equal(DeckManager.DeckScreenStates.SelectHero, DeckManager.Instance.CurrentState);
            if (chooseCommander)
            {
                Player.Player.Click("_selectHeroButton");
            }
        }

        /// <summary>The cards the collection grid shows.</summary>
        private static List<GameCompositeCard> GridCards()
        {
            // Keeps only active cards that are direct children of CardsField. Find("CardsField")
            // runs again for every card and throws if that object is missing.
            return UnityEngine.Object.FindObjectsOfType<GameCompositeCard>()
                .Where(c => c.gameObject.activeInHierarchy && c.transform.parent == Find("CardsField").transform).ToList();
        }

        /// <summary>Adds the grid's cards to the deck, page by page, until it holds that many.</summary>
        private static void AddCardsUntil(int count)
        {
            // The commander's faction comes first, lowercased to build its toggle name such as
            // "terranFactionToggle", then neutral cards.
            foreach (string faction in new[] { DeckManager.Instance.CurrentDeck.Hero.Faction.ToLower(), "neutral" })
            {
                Player.Player.Click(faction + "FactionToggle");
                AddGridCardsUntil(count);
            }
            // Fails when the owned cards of both factions cannot reach the count.
            Assert.True(DeckManager.Instance.CurrentDeck.Count() >= count, "enough cards owned");
        }

        private static void AddGridCardsUntil(int count)
        {
            // At most five pages per faction and three clicks per card. The next button is clicked
            // after each page even once the count is reached.
            for (int page = 0; page < 5 && DeckManager.Instance.CurrentDeck.Count() < count; page++)
            {
                foreach (GameCompositeCard card in GridCards())
                {
                    // Three clicks give up to three copies of a card, and the loop stops as soon
                    // as the deck holds count cards.
                    for (int i = 0; i < 3 && DeckManager.Instance.CurrentDeck.Count() < count; i++)
                    {
                        ClickObject(card.Card.gameObject);
                    }
                }
                Player.Player.Click("_nextButton");
            }
        }

        /// <summary>A click on an object of the scene with no UI control, as the player's click does.</summary>
        private static void ClickObject(GameObject target)
        {
            // Two steps follow the press so the click is handled before the pointer is cleared;
            // the same pattern is used for every grid card click.
            Input.PointAt(target);
            Input.Press(KeyCode.Mouse0, true);
            EngineLoop.Step();
            EngineLoop.Step();
            Input.PointAt(null);
        }

        /// <summary>
        /// An iterator that yields nothing, used as the coroutines' callback result.
        /// </summary>
        private static System.Collections.IEnumerator Nothing()
        {
            yield break;
        }

        /// <summary>
        /// Runs a coroutine to its end synchronously. When it yields an IEnumerator, that one is
        /// run fully, but only one level deep. Any other yielded value, such as null or a wait
        /// instruction, is skipped without waiting.
        /// </summary>
        private static void RunCoroutine(System.Collections.IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                System.Collections.IEnumerator inner = routine.Current as System.Collections.IEnumerator;
                while (inner != null && inner.MoveNext())
                {
                }
            }
        }
    }
}
