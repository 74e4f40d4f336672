/*
 * Draws one award row in a faction's reward list and can open a preview of that award's card. Init
 * stores the preview callback. SetParams fills the row from the card found by its id and from
 * whether the award is taken. ShowAward later rebuilds a card object from the same id and hands
 * its transform to the callback, so both Init and SetParams must run before it.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.Prefabs;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups.PlayerProfile.Progress
{
    public class AwardsScrollAwardControllerComponent : MonoBehaviour
    {
        [SerializeField]
        private Image _backgroundImage;

        [SerializeField]
        private Image _disabledBackgroundImage;

        [SerializeField]
        private Image _awardImage;
        
        [SerializeField]
        private Text _levelText;

        [SerializeField]
        private Text _awardText;

        private Action<Transform> _onNeedToShowCardPreview;
        private string _uId;
        /// <summary>
        /// Grey at 70% opacity, used for the name and level text of awards that are not yet taken.
        /// </summary>
        private readonly Color _unavailableColor = new Color(0.5f, 0.5f, 0.5f, .7f);

        public void Init(Action<Transform> onNeedToShowCardPreview)
        {
            _onNeedToShowCardPreview = onNeedToShowCardPreview;
        }

        public void SetParams(string uId, int count, string kind, int level, bool isAwardTaken)
        {
            _uId = uId;
            var card = _uId.FindCardById();
            Sprite icon;
            // The sprite depends on two choices: hero skill cards get the module icon and other
            // cards get the card icon, and each has a lock variant for awards that are not yet
            // taken.
            if (isAwardTaken)
            {
                icon = SimpleSingleton<ResourceManager>.Instance.Load<Sprite>("profile", !card.IsHeroSkill ? "card-icon" : "module-icon");
            }
            else
            {
                icon = SimpleSingleton<ResourceManager>.Instance.Load<Sprite>("profile", !card.IsHeroSkill ? "card-icon-lock" : "module-icon-lock");
            }

            // A card whose id is "cypher", in any letter case, takes its name from localization
            // instead of the card's own name.
            if (card.StringId.ToLower() == "cypher")
            {
                _awardText.text = LocalizationHelper.GetString("cypher", CaseTranslator.Case.MakeFirstLetterUpper);
            }
            else
            {
                _awardText.text = card.Name;
            }
            
            _awardImage.sprite = icon;
            _levelText.text = level.ToString();

            _backgroundImage.gameObject.SetActive(isAwardTaken);
            _disabledBackgroundImage.gameObject.SetActive(!isAwardTaken);
            _awardText.color = (isAwardTaken) ? Color.white : _unavailableColor;
            _levelText.color = (isAwardTaken) ? Color.white : _unavailableColor;
        }

        public void ShowAward()
        {
            var card = _uId.FindCardById();
            var canvasCard = PrefabUtils.CreateCanvasCard(card);
            _onNeedToShowCardPreview(canvasCard.transform);
        }
    }
}
