using System.Reflection;
using Assets.Scripts.Game;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// What the scenes and prefabs hold for their components beyond the wired objects (list entries, sizes,
    /// values set in the editor): the part of the scene and prefab files that the code needs.
    /// </summary>
    public static class Content
    {
        private static bool _registered;

        public static void Register()
        {
            if (_registered)
            {
                return;
            }
            _registered = true;

            // Deck builder (issue 6)
            EngineLoop.RegisterContent(typeof(DeckEditor), c =>
            {
                // The deck editor's module slots: one per module a deck can hold (Config's MaxModulesInDeckCount, 3).
                var slots = new GameAbility[3];
                for (int i = 0; i < slots.Length; i++)
                {
                    var slot = new GameObject("Module" + (i + 1));
                    slot.transform.SetParent(c.transform, false);
                    slots[i] = slot.AddComponent<GameAbility>();
                }
                SetField(c, "_deckModules", slots);
            });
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
            });
            // Tooling (issue 13): the report-bug popup's submit button, shown with the form.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Popups.ReportBugPopup), c =>
            {
                var popup = (Assets.Scripts.Popups.ReportBugPopup)c;
                var submit = new GameObject("SubmitButton");
                submit.transform.SetParent(popup.transform, false);
                submit.AddComponent<UnityEngine.UI.Button>();
                popup.MainBlock = new[] { submit };
            });

            // Shop (issue 7): the shop's booster tiles in its scroll, one per booster item of the store (three): each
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
            EngineLoop.RegisterContent(typeof(Assets.Scripts.UI.SceneContollers.BoosterOpener.PackSceneController), c =>
            {
                var table = (Assets.Scripts.UI.SceneContollers.BoosterOpener.PackSceneController)c;
                if (table.Pack != null && table.Pack.PackSceneController != null)
                {
                    UnityEngine.Object.DestroyImmediate(table.Pack.PackSceneController.transform.parent.gameObject);
                    table.Pack.PackSceneController = table;
                }
            });

        }

        private static object GetField(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
