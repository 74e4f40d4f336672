/*
 * Keeps one planet model under this object, instantiated from the "availableplanets" bundle.
 * Prefab keys are split into menu planets (prefix "menu") and the rest, and _fromMenu decides
 * which list the requested id is looked up in. Update runs each frame: if the slot for the current
 * dynamic or static mode is empty it instantiates a planet, then destroys the other mode's planet
 * and shows the planet only in the listed scenes. SetNextPlanetId goes through SwitchPlanet, which
 * destroys both planets so the next Update builds the requested one at once.
 */
using Assets.Plugins;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.UI.SceneContollers.DeckBuilder;
using UnityEngine;
using System.Collections.Generic;
using UniLinq;

namespace Assets.Scripts
{
    public class PlanetObject : UnitySingleton<PlanetObject>
    {
        const string PLANETS_BUNDLE = "availableplanets";

        /// <summary>
        /// Slot for the planet used when PrefsManager.DynamicPlanet is on. CurrentStaticPlanet
        /// holds the one used when it is off.
        /// </summary>
        public GameObject CurrentPlanet;
        public GameObject CurrentStaticPlanet;
        private string _previousLevelName;
        private string _currentPlanetId;
        private List<string> PlanetsList = new List<string>();
        private List<string> MenuPlanetsList = new List<string>();
        private bool _fromMenu = true;

        protected override void LateAwake()
        {
            base.LateAwake();
            UpdatePlanetsList();
        }

        private void UpdatePlanetsList()
        {
            MenuPlanetsList.Clear();
            PlanetsList.Clear();
            foreach (var id in SimpleSingleton<ResourceManager>.Instance.GetCollectionKeys(PLANETS_BUNDLE, ResourceType.PREFAB))
            {
                if (id.Length <= 0) continue;
                if (id.StartsWith("menu"))
                    MenuPlanetsList.Add(id);
                else
                    PlanetsList.Add(id);
            }
        }

        public void SetNextPlanetId(string planetId, bool fromMenu)
        {
            _currentPlanetId = planetId;
            _fromMenu = fromMenu;
            SwitchPlanet();
        }

        public void Update()
        {
            if (!UnitySingleton<PrefsManager>.HasInstance())
                return;
            var planets = _fromMenu ? MenuPlanetsList : PlanetsList;
            var currPlanet = PrefsManager.Instance.DynamicPlanet ? CurrentPlanet : CurrentStaticPlanet;
            var currStaticPlanet = PrefsManager.Instance.DynamicPlanet ? CurrentStaticPlanet : CurrentPlanet;
            // Example: with DynamicPlanet off, currPlanet is CurrentStaticPlanet. After a switch
            // from dynamic, that slot is empty, so a new planet is built here and the old dynamic
            // one is destroyed below.
            if (currPlanet == null)
            {
                int planetIndex = 0;
                // If the chosen list is empty, fall back to the other lists. PlanetsList wins when
                // both have entries.
                if (planets.Count == 0)
                {
                    if (MenuPlanetsList.Count > 0)
                        planets = MenuPlanetsList;
                    if (PlanetsList.Count > 0)
                        planets = PlanetsList;
                }
                // The id is matched without regard to case. With no match, index 0 (the first
                // planet of the list) is used.
                for (int i = 0; i < planets.Count; i++)
                {
                    if (planets[i].Equals(_currentPlanetId, System.StringComparison.OrdinalIgnoreCase))
                    {
                        planetIndex = i;
                        break;
                    }
                }
                // Dynamic planets are instantiated with the game-state tag mask; static ones get
                // no tags.
                int resourceTags = PrefsManager.Instance.DynamicPlanet ? SimpleSingleton<ResourceManager>.Instance.TagManager.GameStateTagsMask : 0;
                currPlanet = SimpleSingleton<ResourceManager>.Instance.Instantiate(resourceTags, PLANETS_BUNDLE, planets[planetIndex]);
                // If instantiation fails the slot stays empty, so the next frame tries again.
                if (currPlanet == null)
                    return;
                currPlanet.transform.parent = transform;
                currPlanet.transform.localPosition = Vector3.zero;
            }

            if (currStaticPlanet != null)
                Object.DestroyImmediate(currStaticPlanet);

            var isSuitableScene = this.IsSuitableScene;
            if (currPlanet.activeSelf != isSuitableScene)
                currPlanet.SetActive(isSuitableScene);

            // Writes the pair back with the same mode mapping as above, so the live planet ends up
            // in CurrentPlanet when dynamic and in CurrentStaticPlanet when static.
            if (PrefsManager.Instance.DynamicPlanet)
            {
                CurrentPlanet = currPlanet;
                CurrentStaticPlanet = currStaticPlanet;
            }
            else
            {
                CurrentPlanet = currStaticPlanet;
                CurrentStaticPlanet = currPlanet;
            }
        }

        public void SwitchPlanet()
        {
            Object.DestroyImmediate(CurrentPlanet);
            Object.DestroyImmediate(CurrentStaticPlanet);
            Update();
        }

        private bool IsSuitableScene
        {
            get
            {
                // && binds tighter than ||, so DeckBuilderScene counts only in the SelectHero
                // state, and BoosterOpenerScene only on screens that are not small.
                return SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "ModeSelectionScene"
                       || SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "GameScene"
                       || SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "DeckBuilderScene" && DeckManager.Instance.CurrentState == DeckManager.DeckScreenStates.SelectHero
                       || SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "RaidScene"
                       || SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "SplashScene"
                       || SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "HomeScene"
                       || SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "BoosterOpenerScene" && !Versions.IsSmallScreen
                       || SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "GameSceneTest";
            }
        }
    }
}
