/*
 * Fills a hero detail popup from a Hero. Init maps the lowercased faction name to an index from 0
 * to 5, and that index selects the label colour, hero image, faction icon, ability icon and
 * optional glow sprite. The colour list, the dictionary and every sprite array are therefore
 * parallel and must follow the same faction order, each with at least six entries. The biography
 * text is fetched as a localized string keyed on the faction. Update closes the popup on a press
 * outside it.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.PopupControllers
{
    public class HeroInfoPopupController : MonoBehaviour, IClosablePopup
    {
        public Image HeroImage;
        public Image FactionIconImage;
        public Image AbilityIconImage;
        public Image GlowImage;
        public TextMeshProUGUI Name;
        public TextMeshProUGUI Faction;
        public TextMeshProUGUI SpecialAbility;
        public TextMeshProUGUI KeyAbility;
        public TextMeshProUGUI GameFocus;
        public TextMeshProUGUI Bio;
        public TextMeshProUGUI[] ColoredLabels;
        public Sprite[] IconList;
        public Sprite[] IconAbilityList;
        public Sprite[] HeroesImagesList;
        public Sprite[] GlowImagesList;

        [SerializeField]
        private Text _caption;

        private Hero _hero;
        private List<Color32> _colorsList = new List<Color32>();
        private Dictionary<string, int> _factionsDictionary = new Dictionary<string, int>();
        /// <summary>
        /// Must run once per instance: Dictionary.Add throws on the duplicate keys that a second
        /// call would add. A faction not in the dictionary throws KeyNotFoundException at the
        /// lookup below.
        /// </summary>
        public void Init(Hero hero)
        {
            // The colours are listed in the same order as the faction indices below. For example,
            // "terran" maps to index 1 and takes (0, 192, 255).
            _colorsList.Add(new Color32(52, 185, 159, 0xFF));
            _colorsList.Add(new Color32(00, 192, 255, 0xFF));
            _colorsList.Add(new Color32(208, 116, 255, 0xFF));
            _colorsList.Add(new Color32(0, 162, 255, 0xFF));
            _colorsList.Add(new Color32(255, 210, 0, 0xFF));
            _colorsList.Add(new Color32(224, 56, 56, 0xFF));

            _factionsDictionary.Add("shanti", 0);
            _factionsDictionary.Add("terran", 1);
            _factionsDictionary.Add("annunaki", 2);
            _factionsDictionary.Add("hierarchy", 3);
            _factionsDictionary.Add("consortium", 4);
            _factionsDictionary.Add("hajirgog", 5);

            _hero = hero;
            if (_caption != null)
            {
                _caption.text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(_hero.FactionName, CaseTranslator.OriginalCaptionsCase);
            }

            Name.text = _hero.Name;
            KeyAbility.text = _hero.KeyAbility;
            GameFocus.text = _hero.GameFocus;
            Faction.text = _hero.FactionName;
            SpecialAbility.text = string.Empty + _hero.Skill.Description;

            // The faction is lowercased only for this lookup. The biography key below uses it as
            // stored, for example "personal_info_Terran".
            int index = _factionsDictionary[hero.Faction.ToLower()];
            foreach (TextMeshProUGUI label in ColoredLabels)
            {
                label.color = _colorsList[index];
            }
            HeroImage.sprite = HeroesImagesList[index];
            FactionIconImage.sprite = IconList[index];
            AbilityIconImage.sprite = IconAbilityList[index];
            // The glow image is optional, while the other images are assigned without a null
            // check.
            if (GlowImage != null)
            {
                GlowImage.sprite = GlowImagesList[index];
            }

            Bio.text = SimpleSingleton<Strings>.Instance.GetString("personal_info_" + _hero.Faction);
        }

        private void Update()
        {
            PopupUpdater.CheckPressOutOfBounds(ClosePopup);
        }

        public void ClosePopup()
        {
            DestroyImmediate(gameObject);
        }

        public void CloseRequest()
        {
            DestroyImmediate(gameObject);
        }
    }
}
