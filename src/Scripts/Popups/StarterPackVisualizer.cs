/*
 * Shows one starter-pack product in the store and skips whichever optional UI references are left
 * unassigned. UpdateVisualInfo records the product, then fills the shirt image, label, bonus
 * marker, description and price. When the pack's toggle turns on, it makes this product the
 * current item of the active StorePopup. Buy plays the opening animation and sound after a
 * purchase. BuyDirectly passes the product to the DLC controller when the store helper allows
 * buying it.
 */
namespace Assets.Scripts.Popups
{
    using Engine;
    using Platforms.DLC;
    using Scripts.Game.Data;
    using UnityEngine;
    using UnityEngine.UI;

    public class StarterPackVisualizer : MonoBehaviour
    {
        [SerializeField]
        private Toggle _toggle;
        [SerializeField]
        private GameObject _alreadyBought;
        [SerializeField]
        private Image _shirt;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        [Header("Non-Steam fields")]
        private GameObject _bonusGO;
        [SerializeField]
        private Text _descriptionText;
        [SerializeField]
        private Text _priceText;
        private Animator _animator;

        public StartPackProduct ProductInfo { get; private set; }

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void OnChangeBoosterState(bool b)
        {
            // Only the switch-on edge acts, so a toggle turning off never changes the store's
            // current item.
            if (!_toggle.isOn)
            {
                return;
            }
            if (NoSingleton<BaseStorePopup>.HasInstance())
            {
                var popup = NoSingleton<BaseStorePopup>.Instance;
                // Only a StorePopup reacts; any other BaseStorePopup instance leaves the selection
                // unchanged.
                if (popup is StorePopup)
                {
                    (popup as StorePopup).ChangeCurrentItem(this.ProductInfo);
                }
            }
        }

        public void UpdateVisualInfo(StartPackProduct product, StorePopupUtils utils)
        {
            // ProductInfo is set before anything else because StorePopup reads it right after this
            // call to build its info text.
            ProductInfo = product;
            if (_alreadyBought != null)
            {
                _alreadyBought.SetActive(false);
            }
            _shirt.sprite = utils.GetBigSpriteByPackName(product.DLCName);
            if (_nameText != null)
            {
                _nameText.text = StorePopupUtils.GetLabelByPackName(product.DLCName);
                _nameText.gameObject.SetActive(true);
            }
            if (_bonusGO != null)
            {
                // The bonus marker is shown only while the product is not yet owned.
                _bonusGO.SetActive(!product.Owned);
            }
            if (_descriptionText != null)
            {
                _descriptionText.text = product.GetDescriptionText();
            }
            if (_priceText != null)
            {
                _priceText.text = product.PriceString;
            }
        }

        public void Buy()
        {

            // With no Animator the sound is skipped too, since both calls sit inside the same
            // check.
            if (_animator != null)
            {
                _animator.CrossFade("OpenBooster", 0);
                UnitySingleton<AudioStorage>.Instance.PlayCustomSound("ui_sfx_booster_drop");
            }
        }

        public void BuyDirectly()
        {
            if (StoreHelper.UserCanBuyItem(ProductInfo))
            {
                UnitySingleton<DLCController>.Instance.Buy(ProductInfo);
            }
        }

    }
}
