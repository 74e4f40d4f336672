using Assets.Scripts.Events;
using Assets.Scripts.Game.Data.Shop;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.Stacking;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Home
{
    /// <summary>
    /// The weekly cards entry of the home screen: a button that opens the special offers popup,
    /// shown only while there are offers, with a mark for offers the player has not seen. The mark
    /// is refreshed when the offers change and when the home screen gets the input back.
    /// </summary>
    public class WeeklyCardsUI : MonoBehaviour
    {
        [SerializeField]
        private Button _openButton;

        [SerializeField]
        private GameObject _newOffersMark;

        private IEventsManager _eventsManager;
        private IStackableUiElement _relatedUiElement;

        public void Init(IUserActionsBinder userActionsBinder, IEventsManager eventsManager, IStackableUiElement relatedUiElement)
        {
            _eventsManager = eventsManager;
            _relatedUiElement = relatedUiElement;

            userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_openButton), ButtonCommandTypes.OpenSpecialOffersPopup);

            _eventsManager.Subscribe(EventTypes.OffersUpdated, OffersUpdated);
            _relatedUiElement.IsOnTopStateChanged += OnTopStateChanged;

            UpdateState();
        }

        private void OffersUpdated(CustomObject offers)
        {
            UpdateState();
        }

        private void OnTopStateChanged(bool isOnTop)
        {
            if (isOnTop)
            {
                UpdateState();
            }
        }

        private void UpdateState()
        {
            var container = CardOffersContainer.Instance;
            if (_openButton != null)
            {
                _openButton.gameObject.SetActive(container.Offers.Count > 0);
            }
            if (_newOffersMark != null)
            {
                _newOffersMark.SetActive(container.AnyNonWatchedOffers());
            }
        }

        private void OnDestroy()
        {
            if (_eventsManager != null)
            {
                _eventsManager.Unsubscribe(EventTypes.OffersUpdated, OffersUpdated);
            }
            if (_relatedUiElement != null)
            {
                _relatedUiElement.IsOnTopStateChanged -= OnTopStateChanged;
            }
        }
    }
}
