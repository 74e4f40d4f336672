using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.MenuControllers.PlayMenu
{
    /// <summary>
    /// Text block about the chosen commander: name, faction, key ability, game focus, level and the
    /// special ability with its icon.
    /// </summary>
    public class HeroInfo : MonoBehaviour
    {
        public Text Name;
        public Text Faction;
        public Text KeyAbility;
        public Text GameFocus;
        public Text Level;
        public Text SpecialAbility;
        public Image AbilityIcon;

        public void UpdateHero(Hero hero)
        {
            Name.text = hero.Name;
            Faction.text = hero.FactionName;
            KeyAbility.text = hero.KeyAbility;
            GameFocus.text = hero.GameFocus;
            Level.text = string.Empty + hero.Level;
            SpecialAbility.text = hero.Skill != null ? hero.Skill.Description : string.Empty;
            if (AbilityIcon != null)
            {
                AbilityIcon.sprite = SimpleSingleton<AbilityIconsProvider>.Instance.GetOffAbilityIcon(hero.Faction);
            }
        }
    }
}
