using System.Reflection;
using Assets.Scripts.Raid;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using Assets.Scripts.UI.SceneContollers.Raid;
using Assets.Scripts.UI.SceneContollers.Tutorial;
using UnityEngine;
using UnityEngine.UI;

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

            // Raid
            EngineLoop.RegisterContent(typeof(RaidSceneUi), c => RaidScene((RaidSceneUi)c));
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
                typeof(FactionFilterButton).GetField("_factionFilterValue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(button, factions[i]);
            }
        }
    }
}
