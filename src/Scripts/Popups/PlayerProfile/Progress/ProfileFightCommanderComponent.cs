/*
 * Offers a fight against a faction's commander while that faction is locked. ShowMenu stores the
 * hero and shows the prompt. The button then marks the match as started from the avatar menu with
 * that faction, and searches for a game against a bot of that faction.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups.PlayerProfile.Progress
{
    public class ProfileFightCommanderComponent : MonoBehaviour
    {
        [SerializeField]
        private Button _fightButton;

        [SerializeField]
        private Text _fightText;

        private Hero _playerHero;

        private void Start()
        {
            _fightButton.onClick.AddListener(StartBattle);
        }

        /// <summary>
        /// Uses the hero set by ShowMenu, so the button must not be pressed before ShowMenu has
        /// run.
        /// </summary>
        private void StartBattle()
        {
            UnitySingleton<MainMenuManager>.Instance.MatchFromAvatarMenu = true;
            UnitySingleton<MainMenuManager>.Instance.MatchFromAvatarMenuFaction = _playerHero.Faction;
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.SearchGameWithConcreteBot(_playerHero.Faction);
        }

        public void ShowMenu(Hero playerHero)
        {
            _playerHero = playerHero;
            gameObject.SetActive(true);
            _fightText.text = string.Format(LocalizationHelper.GetString("profile_need_to_fight_commander_to_open", CaseTranslator.Case.AsIs), playerHero.FactionName);
        }

        public void HideMenu()
        {
            gameObject.SetActive(false);
        }
    }
}
