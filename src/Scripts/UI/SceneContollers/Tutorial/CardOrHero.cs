/*
 * Init loads the card prefab from Resources, places it under _cardAnchor, binds the choose button
 * and shows the current response, which is none at first, so all views hide. UpdateResponse stores
 * the offer and redraws. Choose reads the stored offer, takes its id and sends it to
 * RaidManager.RaidMakeChoice. The card view exists only after Init, so ShowResponse skips it until
 * then, while the module and hero views are always updated.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Tutorial
{
    /// <summary>
    /// One offered choice of the raid draft: a card, a module or a hero, whichever the server offered
    /// in this slot. Only the matching view is shown; the choose button picks it.
    /// </summary>
    public class CardOrHero : MonoBehaviour
    {
        private const string CARD_PREFAB_PATH = "CardsAndUnits/CardPrefab";

        [SerializeField]
        private Button _chooseButton;

        [SerializeField]
        private Transform _cardAnchor;

        public ModuleInfo ModuleView;
        public HeroVisualizer HeroView;

        private GameCardPreview _cardView;
        private IResponse _response;

        public IResponse Response
        {
            get { return _response; }
        }

        public void Init(IUserActionsBinder userActionsBinder)
        {
            var card = Instantiate(Resources.Load(CARD_PREFAB_PATH)) as GameObject;
            // Passing false keeps the prefab's local values. The next two lines then reset scale
            // and position so the card sits centred on the anchor at its own size.
            card.transform.SetParent(_cardAnchor, false);
            card.transform.localScale = Vector3.one;
            card.transform.localPosition = Vector3.zero;
            _cardView = card.GetComponent<GameCardPreview>();

            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_chooseButton), Choose);

            ShowResponse();
        }

        /// <summary>
        /// Shows the offered object; anything that is not a card, module or hero hides all views.
        /// </summary>
        public void UpdateResponse(IResponse response)
        {
            _response = response;
            ShowResponse();
        }

        private void ShowResponse()
        {
            // Each as-cast yields null when the response is not of that type, so a null response
            // hides all three views.
            CompressedCard card = _response as CompressedCard;
            HeroSkill module = _response as HeroSkill;
            Hero hero = _response as Hero;

            if (_cardView != null)
            {
                _cardView.gameObject.SetActive(card != null);
                if (card != null)
                {
                    _cardView.InitCard(Card.FromCompressedCard(card));
                }
            }

            ModuleView.gameObject.SetActive(module != null);
            if (module != null)
            {
                ModuleView.UpdateModuleInfo(module);
            }

            HeroView.gameObject.SetActive(hero != null);
            // Assigned even when null, because the setter then clears the hero texts.
            HeroView.Hero = hero;
        }

        private void Choose()
        {
            // Cards and modules are identified by StringId and heroes by UniqueId. The checks run
            // in card, module, hero order.
            string uid = null;
            if (_response is CompressedCard)
            {
                uid = ((CompressedCard)_response).StringId;
            }
            else if (_response is HeroSkill)
            {
                uid = ((HeroSkill)_response).StringId;
            }
            else if (_response is Hero)
            {
                uid = ((Hero)_response).UniqueId;
            }

            // Nothing is sent when no offer of a known type is stored, for example before the
            // first UpdateResponse.
            if (uid != null)
            {
                SimpleSingleton<RaidManager>.Instance.RaidMakeChoice(uid);
            }
        }
    }
}
