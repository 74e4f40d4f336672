using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Tutorial
{
    /// <summary>
    /// Shows one hero: its name, faction and key ability. The raid scene finds it under the pointer
    /// to learn which hero was picked.
    /// </summary>
    public class HeroVisualizer : MonoBehaviour
    {
        public Text Name;
        public Text Faction;
        public Text KeyAbility;

        private Hero _hero;

        public Hero Hero
        {
            get { return _hero; }
            set
            {
                _hero = value;
                UpdateTexts();
            }
        }

        private void UpdateTexts()
        {
            Name.text = _hero != null ? _hero.Name : string.Empty;
            Faction.text = _hero != null ? _hero.FactionName : string.Empty;
            KeyAbility.text = _hero != null ? _hero.KeyAbility : string.Empty;
        }
    }
}
