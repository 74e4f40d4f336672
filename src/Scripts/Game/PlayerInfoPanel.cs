/*
 * Holds the UI and game-object references for one player's side of the board, and answers whether
 * the hero has an ability that can be used right now.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class PlayerInfoPanel : MonoBehaviour
    {
        #region public fields

        public GameObject ManaInfo;

        public GameObject ManaPanel;

        public RankInfoPanel RankInfo;

        public Text RaidName;

        public Image RaidRankImage;

        public CanvasGroup RaidGroup;

        public CanvasGroup NonRaidGroup;

        #endregion

        #region field sets

        public GameHeroUnit Hero;
        public GameAbility[] Ability;
        public GameWeapon Weapon;

        public GameObject Field;

        public GameObject Hand;

        public VisualDeck Deck;
        public Text CardsCounter;
        #endregion
        #region public functions

        /// <summary>
        /// Подверждает, что у героя есть хотя бы 1 активированный навык.
        /// </summary>
        /// <returns>Возвращает true, если есть активированные навыки.</returns>
        public bool HasActiveModules()
        {
            foreach (GameAbility ability in Ability)
            {
                // Empty slots and abilities with no skill are skipped; an empty array gives false.
                if (ability != null && ability.Skill != null)
                {
                    // A skill counts only if it is active, not a trigger, and has its resource
                    // available; the first such ability ends the search.
                    if (ability.Skill.Active && !ability.Skill.IsTrigger() && ability.IsResourceAvailable())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
