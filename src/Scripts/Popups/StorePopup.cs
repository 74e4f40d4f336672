/*
 * Lists booster and starter-pack products from the store content, keeps one selected item and
 * shows its name, price and details in a shared info panel. UpdateVisualInfo fills the booster and
 * starter-pack slots from the cached "out.getstore" request. Selecting a slot calls
 * ChangeCurrentItem, which stores _currentItem, syncs the booster toggles and redraws the panel.
 * Update refreshes the buy button and the booster count. SendBuyRequest sends starter packs to the
 * DLC controller and everything else to the in-app controller, and PurchaseComplete plays the buy
 * animation on whichever preview is visible.
 */
namespace Assets.Scripts.Popups
{
    using Configs;
    using Engine;
    using Game;
    using Game.Data;
    using Localization;
    using Platforms.DLC;
    using Platforms.Inapps;
    using Scripts.Steam;
    using System.Collections.Generic;
    using UniLinq;
    using UnityEngine;
    using UnityEngine.UI;

    public class StorePopup : BaseStorePopup, IClosablePopup
    {
        [SerializeField]
        public Camera Camera;
        [SerializeField]
        [Header("Utils")]
        private StorePopupUtils _utils;
        [SerializeField]
        [Header("Mobile and PC")]
        private GameObject _infoButtonPC;
        [SerializeField]
        private Toggle _infoButtonMobile;
        [SerializeField]
        [Header("Common")]
        private RectTransform _infoBackground;
        [SerializeField]
        private Text _infoText;
        [SerializeField]
        private Text _buyButtonText;
        [Header("Starter Packs")]
        [SerializeField]
        private GameObject _starterPackTab;
        [SerializeField]
        private GameObject _disabledStarterPackTab;
        /// <summary>
        /// Slot i shows the i-th "additional_content" product from the store content.
        /// </summary>
        [SerializeField]
        private StarterPackVisualizer[] _starterPacks;
        [SerializeField]
        private StarterPackVisualizer _currentStarterPack;
        [SerializeField]
        private GameObject _specialOfferLabel;
        [Header("Boosters")]
        public BoosterInfo CurrentBooster;
        /// <summary>
        /// The slots are filled with booster products sorted by real-money price, and products
        /// beyond the slot count are not shown.
        /// </summary>
        [SerializeField]
        private BoosterInfo[] _boostersInfo;

        [SerializeField]
        private Selectable[] AllButtons; //Лист всех кнопок для выключения при покупке
        public Text PriceInDollars; //цена в долларах
        public Text PriceInCredits; //цена в кредитах
        public Text PriceWithCurrency; //цена в любой валюте
        public Text ProductName; //название товара
        public Text ProductInfo; //описание товара
        public Text BoosterCount; //количество купленных бустеров
        public Button OpenBuyPopupButton; //обработчик покупки
        public Text RealMoneyIcon; //любые фиатные деньги
        public GameObject CreditsIcon; //иконка кредитов
        public ScrollRect ItemsScroll; //скролл бустеров
        [SerializeField] private Animator _animator; //аниматор попапа

        /// <summary>
        /// Stays null until the first selection. ChangeCurrentItem checks for null to play its
        /// first-entry animation.
        /// </summary>
        private ShopTabProduct _currentItem; //текущий вывыбранный товар
        /// <summary>
        /// Cleared by the first InvalidateItems, so the cheapest booster is auto-selected only on
        /// the first fill.
        /// </summary>
        private bool _isFirstUpdate = true; //true при первом обновелении

        protected override void LateAwake()
        {
            base.LateAwake();
            // The PC info button is hidden and the mobile toggle shown on every platform. The
            // starter-pack tab is enabled and the disabled-tab object hidden.
            if (_infoButtonPC != null)
            {
                _infoButtonPC.SetActive(false);
            }
            if (_infoButtonMobile != null)
            {
                _infoButtonMobile.gameObject.SetActive(true);
            }
            _disabledStarterPackTab.SetActive(false);
            _starterPackTab.SetActive(true);
        }


        protected override void RealPricesGot(List<InappShortInfo> products)
        {
            base.RealPricesGot(products);       
            // Update is called directly so the button state and booster count match the newly
            // received prices right away.
            Update();
            UnitySingleton<AudioStorage>.Instance.PlayCustomSound("pack_opener_sfx_store_circle");
        }

        protected override void SetAllButtonsInteractable(bool interactable)
        {
            // Every entry of AllButtons is switched, so the array must hold no unassigned
            // elements.
            foreach (var button in AllButtons)
            {
                button.interactable = interactable;
            }
        }

        private void UpdateCurrentItemInfo()
        {
            // With nothing selected, the panel shows the classic boosters title and zero prices,
            // and the buy button is disabled.
            if (_currentItem == null) //Если _currentItem равна нулю, обнуляем все поля информации
            {
                PriceInDollars.text = "0";
                PriceInCredits.text = "0";
                PriceWithCurrency.text = string.Empty;
                ProductName.text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<Strings>.Instance.GetString("classic_boosters"), CaseTranslator.Case.MakeFirstLetterUpper); 
                ProductInfo.text = string.Empty;
                OpenBuyPopupButton.interactable = false;
                CreditsIcon.SetActive(true);
                RealMoneyIcon.gameObject.SetActive(false);
            }
            else
            {
                PriceInDollars.text = "0";
                // Price is turned into text by concatenating an empty string and is shown as a
                // credit amount unless the real-money branch below overwrites it.
                PriceInCredits.text = _currentItem.Price + string.Empty;
                PriceWithCurrency.text = string.Empty;
                ProductInfo.text = string.Empty;

                OpenBuyPopupButton.interactable = true;
                // Only the charge type "credits" shows the credits icon; any other charge type is
                // displayed as real money.
                if ("credits" == _currentItem.ChargeType) //Если текущий предмет покупается за кредиты
                {
                    CreditsIcon.SetActive(true);
                    RealMoneyIcon.gameObject.SetActive(false);
                }
                else
                {
                    
                    CreditsIcon.SetActive(false);
                    RealMoneyIcon.gameObject.SetActive(true);
                    // A preformatted price string is preferred. Otherwise the currency code is
                    // shown with Price / 100 to two decimals, so a Price of 499 becomes "4.99".
                    if (!string.IsNullOrEmpty(_currentItem.PriceWithCurrency))
                    {
                        RealMoneyIcon.text = string.Empty;
                        PriceInCredits.text = string.Empty;
                        PriceWithCurrency.text = _currentItem.PriceWithCurrency;
                    }
                    else
                    {
                        RealMoneyIcon.text = _currentItem.Currency;
                        PriceInCredits.text = ((decimal)(_currentItem.Price) / 100).ToString("0.00");
                    }
                }
                // "additional_content" items are shown in the starter-pack preview, and booster
                // items in the CurrentBooster preview.
                if (_currentItem.ItemsType == "additional_content")
                {
                    ProductName.text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<Strings>.Instance.GetString("starter_packs"), CaseTranslator.Case.MakeFirstLetterUpper);
                    CurrentBooster.gameObject.SetActive(false);
                    _currentStarterPack.gameObject.SetActive(true);
                    _currentStarterPack.UpdateVisualInfo(_currentItem as StartPackProduct, _utils);
                    // The panel is taller here (532.3 instead of 201.8) and aligned top-left to
                    // fit the pack's name and description text.
                    _infoBackground.sizeDelta = new Vector2(582, 532.3f);
                    _infoText.alignment = TextAnchor.UpperLeft;
                    // This relies on UpdateVisualInfo having just set ProductInfo on
                    // _currentStarterPack.
                    _infoText.text = _currentStarterPack.ProductInfo.GetNameText() + _currentStarterPack.ProductInfo.GetDescriptionText();
                    CreditsIcon.SetActive(false);
                    RealMoneyIcon.gameObject.SetActive(false);
                    RealMoneyIcon.text = string.Empty;
                    PriceInCredits.text = string.Empty;
                    PriceWithCurrency.text = string.Empty;

                    // After the fields are cleared, starter packs always show a real-money price
                    // by the same rule as above, whatever their ChargeType.
                    RealMoneyIcon.gameObject.SetActive(true);
                    if (!string.IsNullOrEmpty(_currentItem.PriceWithCurrency))
                    {
                        RealMoneyIcon.text = string.Empty;
                        PriceInCredits.text = string.Empty;
                        PriceWithCurrency.text = _currentItem.PriceWithCurrency;
                    }
                    else
                    {
                        RealMoneyIcon.text = _currentItem.Currency;
                        PriceInCredits.text = ((decimal)(_currentItem.Price) / 100).ToString("0.00");
                    }

                    _buyButtonText.text = SimpleSingleton<Strings>.Instance.GetString("buy").ToString();
                    _specialOfferLabel.SetActive(false);
                }
                else
                {
                    ProductName.text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<Strings>.Instance.GetString("classic_boosters"), CaseTranslator.Case.MakeFirstLetterUpper);
                    _currentStarterPack.gameObject.SetActive(false);
                    CurrentBooster.gameObject.SetActive(true);
                    CurrentBooster.UpdateBoosterInfo(_currentItem);
                    _infoBackground.sizeDelta = new Vector2(582, 201.8f);
                    _infoText.alignment = TextAnchor.UpperCenter;
                    _infoText.text = SimpleSingleton<Strings>.Instance.GetString("each_pack_comes");
                    _buyButtonText.text = SimpleSingleton<Strings>.Instance.GetString("buy").ToString();
                    _specialOfferLabel.SetActive(false);
                }
            }
            // The mobile info toggle is reset to off after every redraw of the panel.
            if (_infoButtonMobile != null)
            {
                _infoButtonMobile.isOn = false;
            }
        }

        public void UpdateBuyButtonState()
        {
            // The button is enabled only when the store helper allows the purchase and the game
            // config does not block store buying. It is written only when its state actually
            // changes.
            bool userCanBuyItem = StoreHelper.UserCanBuyItem(_currentItem) && !SimpleSingleton<GameConfig>.Instance.BlockStoreBuyButton;
            if (OpenBuyPopupButton.interactable != userCanBuyItem)
            { //Блокируем кнопку если не подходят какие либо условия
                OpenBuyPopupButton.interactable = userCanBuyItem;
            }
        }

        public void SendBuyRequest()  //Вызывается при нажатии на кнопку покупки
        {
            var product = _currentItem;
            // Starter packs are bought through the DLC controller. Other items record a new active
            // transaction and show the purchase-in-progress popup before the in-app purchase
            // starts, with a quantity of 1.
            if (_currentItem.ItemsType == "additional_content")
            {
                if (StoreHelper.UserCanBuyItem(_currentItem))
                {
                    UnitySingleton<DLCController>.Instance.Buy(product as StartPackProduct);
                }
            }
            else
            { //если не DLC
                if (StoreHelper.UserCanBuyItem(_currentItem))
                {
                    SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction = new Transaction();
                    SimpleSingleton<PopupController>.Instance.ShowPurchaseInProgress();
                    InappsController.Buy(product.Name, product.Currency, 1);
                }
            }
        }

        /// <summary>
        /// Runs the base update first, then refreshes the buy button and the booster count on every
        /// call.
        /// </summary>
        public override void Update()
        {
            base.Update();
            UpdateBuyButtonState();
            UpdateBoosterCount();
        }

        public void UpdateBoosterCount() //обновляет количество бустеров
        {
            // The booster count comes from the cached "userstate" request, and the text is written
            // only when it differs.
            var state = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            string text = string.Empty + state.BoostersCount;
            if (BoosterCount.text != text)
            {
                BoosterCount.text = text;
            }
        }

        public override void UpdateVisualInfo()
        {
            var json = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
            // All slot filling, including the starter packs, sits inside this check, so nothing is
            // filled when _boostersInfo is null.
            if (_boostersInfo != null)
            {
                BoosterInfo firstBoosterInfo = null;
                int boostersCount = 0;
                // Boosters are taken cheapest first. Example: three products and five slots fill
                // slots 0 to 2 and hide slots 3 and 4.
                foreach (var product in json.GetProductsWithType("boosters").OrderBy(item => item.RealMoneyPrice))
                { //выставляет цены на бустеры

                    if (boostersCount >= _boostersInfo.Length) //если бустеров больше чем предусмотрено UI-ем просто пропускаем
                    {
                        continue;
                    }
                    if (firstBoosterInfo == null)
                    {
                        firstBoosterInfo = _boostersInfo[boostersCount];
                    }

                    _boostersInfo[boostersCount].UpdateBoosterInfo(product);
                    _boostersInfo[boostersCount].gameObject.SetActive(true);
                    boostersCount++;
                }

                for (int i = boostersCount; i < _boostersInfo.Length; i++)
                {
                    _boostersInfo[i].gameObject.SetActive(false);
                }

                // Turning the first slot's toggle on selects the cheapest booster, but only on the
                // first fill.
                if (firstBoosterInfo != null && _isFirstUpdate)
                {
                    firstBoosterInfo.GetComponent<Toggle>().isOn = true;
                }

                var dlcsProducts = json.GetProductsWithType("additional_content");
                // The slot index equals the product's index in the list, so an entry that is not a
                // StartPackProduct leaves its slot as it was.
                for (var productIndex = 0; productIndex < dlcsProducts.Count; productIndex++)
                {
                    var product = dlcsProducts[productIndex] as StartPackProduct;
                    if (product == null)
                    {
                        continue;
                    }
                    if (productIndex >= _starterPacks.Length)
                    {
                        continue;
                    }
                    _starterPacks[productIndex].gameObject.SetActive(true);
                    _starterPacks[productIndex].UpdateVisualInfo(product, _utils);
                }

                // Hiding starts at the product count. For example, one product and three slots
                // hide slots 1 and 2.
                for (var productIndex = dlcsProducts.Count; productIndex < _starterPacks.Length; productIndex++)
                {
                    _starterPacks[productIndex].gameObject.SetActive(false);
                }
            }
        }

        public override void InvalidateItems()
        {
            // The slots are refreshed while _isFirstUpdate is still true, and the flag is cleared
            // afterwards, so the auto-selection above happens only in the first call.
            UpdateVisualInfo();
            _isFirstUpdate = false;
            GetRealPrices();
        }

        public void OpenItemInfo() //вызывается при покупке
        {
            SendBuyRequest();
        }

        public void CloseItemInfo() //вызывается при закрытии информации о предмете
        {
            _animator.CrossFade("Store_open_vin_2 0", 0);
        }

        public void ChangeCurrentItem(ShopTabProduct product)
        { //для действий при смене набора бустеров
            // The "Store_clos" state is played only on the very first selection, while
            // _currentItem is still null.
            if(_currentItem == null)
            {
                _animator.CrossFade("Store_clos", 0); //первый вход 
            }

            _currentItem = product;
            // Every other booster toggle is switched off and made clickable. The selected one is
            // locked so clicking it again cannot deselect it. When a starter pack is selected, no
            // booster matches, so all booster toggles go off.
            foreach (var booster in _boostersInfo)
            {
                if (booster.Product != product)
                {
                    booster.BoosterState.isOn = false;
                    booster.BoosterState.interactable = true;
                }
                else
                {
                    booster.BoosterState.interactable = false;
                }
            }
            // The panel is redrawn before the buy button state is computed from the new item.
            UpdateCurrentItemInfo();
            UpdateBuyButtonState();
        }

        public void CloseRequest()
        {
            this.Close();
        }

        public override void PurchaseComplete()
        {
            // Both previews are checked on their own, and UpdateCurrentItemInfo leaves only one of
            // them active.
            if (CurrentBooster.gameObject.activeSelf)
            {
                CurrentBooster.Buy();
            }

            if (_currentStarterPack.gameObject.activeSelf)
            {
                _currentStarterPack.Buy();
            }
        }

        public void OnBoostersTabClicked(bool boosters)
        {
            // The event for a tab being switched off is ignored.
            if (!boosters)
            {
                return;
            }
            if (_boostersInfo.Length > 0)
            {
                // Selects the first booster slot, which is the cheapest one after
                // UpdateVisualInfo.
                _currentItem = _boostersInfo[0].Product;
                _boostersInfo[0].GetComponent<Toggle>().isOn = true;
            }
            UpdateCurrentItemInfo();
        }
        public void OnSetsTabClicked(bool sets)
        {
            if (!sets)
            {
                return;
            }
            if (_starterPacks.Length > 0)
            {
                // Takes the first starter-pack slot's product, which stays null until
                // UpdateVisualInfo has filled that slot.
                _currentItem = _starterPacks[0].ProductInfo;
                _starterPacks[0].GetComponent<Toggle>().isOn = true;
            }
            UpdateCurrentItemInfo();
        }
    }
}
