/*
 * Lets the player pay for a raid key with in-game credits or with real money, then starts the raid
 * and loads the raid scene. Awake takes one credits product and one other product of type
 * raid_keys from the cached store response, then asks the in-app layer for localized prices. All
 * buttons stay disabled until that callback arrives. RealPricesGot rewrites the matching store
 * item's price fields and picks it as the real-money product, while UpdatePrice redraws both
 * prices and the button states every frame. Opening the popup also marks the raid explanation as
 * seen and not to be shown again.
 */
namespace Assets.Scripts.Popups
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;
    using Game;
    using Game.Data;
    using Game.Friends;
    using Log;
    using Engine;
    using Engine.Scenes;
    using UnityEngine;
    using UnityEngine.UI;
    using Raid;
    using Platforms.Inapps;

    public class RaidEnterPopup : MonoBehaviour, IClosablePopup
    {
        [SerializeField]
        private Selectable[] _allButtons;

        public Text[] RaidPriceText;
        public Button BuyRaidTicketButton;

        public Text[] RealMoneyRaidPriceText;
        public Button RealMoneyBuyRaidTicketButton;

        public Image ButtonBorder;
        public Image Credits;
        public Text Text;

        /// <summary>
        /// Both products come from the raid_keys items of the out.getstore response. Either one
        /// stays null when no such item exists, which disables its buy button.
        /// </summary>
        private ShopTabProduct _realMoneyProduct;
        private ShopTabProduct _ingameMoneyProduct;
        
        private void Awake()
        {
            var content = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
            // Only the first product of each charge kind is kept, and anything not charged in
            // credits counts as real money.
            foreach(var prod in content.GetProductsWithType("raid_keys"))
            {
                if (prod.ChargeType == "credits")
                {
                    if (_ingameMoneyProduct == null)
                        _ingameMoneyProduct = prod;
                }
                else if (_realMoneyProduct == null)
                    _realMoneyProduct = prod;
            }

            GetRealPrices();
            UpdatePrice();

            // Setting DontShowAgain also writes the flag to CustomPlayerPrefs, so the explanation
            // popup stays suppressed in later sessions too.
            RaidExplanationPopup.ShownThisSession = true;
            RaidExplanationPopup.DontShowAgain = true;
        }

        /// <summary>
        /// Disables every button and requests store prices by name for all non-credit raid_keys
        /// products. RealPricesGot re-enables the buttons when the answer comes.
        /// </summary>
        private void GetRealPrices()
        {
            foreach(var button in _allButtons)
                button.interactable = false;

            var prices = new List<string>();
            var content = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
            foreach (var prod in content.GetProductsWithType("raid_keys"))
            {
                if (prod.ChargeType == "credits")
                    continue;

                prices.Add(prod.Name);
            }
            InappsController.GetRealPrices(prices.ToArray(), RealPricesGot);
        }

        private void RealPricesGot(List<InappShortInfo> products)
        {
            var str = "Prices got: \n";
            if (products != null)
            {
                foreach (var prod in products)
                    str += prod.Id + ": " + prod.Price + " " + prod.CurrencyCode + ";\n";
            }
            ScLogger.I(str);

            // The real-money product is chosen again from the answer. If no returned id matches a
            // raid_keys item, it stays null and UpdatePrice disables the real-money button.
            _realMoneyProduct = null;
            var content = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
            if (products != null)
            {
                foreach (var prod in products)
                {
                    var product = content.GetItem(prod.Id);
                    if (product!=null && product.ItemsType == "raid_keys")
                    {
                        // Without a currency code, the platform price string is shown as it is and
                        // the numeric Price keeps its earlier value.
                        if (string.IsNullOrEmpty(prod.CurrencyCode))
                            product.PriceWithCurrency = prod.Price;
                        else
                        {
                            var pricesSb = new StringBuilder();
                            // Commas become dots and every other character except digits and dots
                            // is dropped, so "€ 4,49" turns into "4.49" before the extra
                            // formatting.
                            var ipr = prod.Price.Replace(',', '.');

                            foreach(var symb in ipr)
                            {
                                if (",0123456789.".Contains(string.Empty + symb))
                                    pricesSb.Append(symb);
                            }

                            var price = InappsController.AdditionalFormattingForPrices(pricesSb.ToString());
                            // The price is stored in hundredths: 1.99 becomes 199. The pattern
                            // accepts whole numbers such as "5" as well as decimals.
                            product.Price = (int)(decimal.Parse(Regex.Match(price, @"[\+\-]?\d+(\.\d+)?").Value, CultureInfo.InvariantCulture) * 100);
                            product.Currency = prod.CurrencyCode;
                            // Emptying PriceWithCurrency makes UpdatePrice show Currency followed
                            // by RealMoneyPriceString instead.
                            product.PriceWithCurrency = string.Empty;
                        }

                        _realMoneyProduct = product;
                        // Only the first returned product that matches a raid_keys item is used.
                        break;
                    }

                }
            }

            foreach(var button in _allButtons)
                button.interactable = true;
        }

        /// <summary>
        /// On resume (pause is false), prices are requested again, which disables the buttons until
        /// the new answer arrives.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (!pause)
                GetRealPrices();
        }

        private void Update()
        {
            UpdatePrice();
            UpdateInput();
        }

        /// <summary>
        /// Runs every frame. The credits button is enabled only while the credits budget in the
        /// userstate response is at least the product price; for example, a budget of 40 against a
        /// price of 50 disables it.
        /// </summary>
        private void UpdatePrice()
        {
            if (_ingameMoneyProduct != null)
            {
                var ingameMoneyPrice = _ingameMoneyProduct.Price;
                var transaction = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
                foreach (var text in RaidPriceText)
                {
                    if (text != null)
                        text.text = ingameMoneyPrice + string.Empty;
                }
                BuyRaidTicketButton.interactable = transaction.GetMoneyBudget("credits") >= ingameMoneyPrice;
            }
            else
            {
                foreach (var text in RaidPriceText)
                {
                    if (text != null)
                        text.text = 0 + string.Empty;
                }
                BuyRaidTicketButton.interactable = false;
            }

            if (_realMoneyProduct != null)
            {
                foreach (var text in RealMoneyRaidPriceText)
                {
                    if (text != null)
                    {
                        if(string.IsNullOrEmpty(_realMoneyProduct.PriceWithCurrency))
                            text.text = _realMoneyProduct.Currency + " " + _realMoneyProduct.RealMoneyPriceString;
                        else
                            text.text = _realMoneyProduct.PriceWithCurrency;
                    }
                }
                RealMoneyBuyRaidTicketButton.interactable = true;
            }
            else
            {
                foreach (var text in RealMoneyRaidPriceText)
                {
                    if (text != null)
                        text.text = "$ 0";
                }
                RealMoneyBuyRaidTicketButton.interactable = false;
            }
        }

        public void CloseClick()
        {
            Close();
        }

        private void Close()
        {
            DestroyImmediate(gameObject);
        }

        /// <summary>
        /// The credits product name is passed as both StartRaid arguments, whereas the real-money
        /// path passes null as the second.
        /// </summary>
        public void BuyTicketClick()
        {
            if(_ingameMoneyProduct == null)
                return;

            SimpleSingleton<RaidManager>.Instance.StartRaid(_ingameMoneyProduct.Name, _ingameMoneyProduct.Name);

            Close();
            // The popup is destroyed before the scene change is requested.
            UnitySingleton<SceneLoader>.Instance.GoToNextScene("RaidScene");
        }

        public void BuyTicketForRealMoneyClick()
        {
            if (_realMoneyProduct == null)
                return;

            SimpleSingleton<RaidManager>.Instance.StartRaid(_realMoneyProduct.Name, null);

            Close();
            UnitySingleton<SceneLoader>.Instance.GoToNextScene("RaidScene");
        }

        /// <summary>
        /// Hands Close to PopupUpdater.CheckPressOutOfBounds each frame, which decides whether to
        /// call it.
        /// </summary>
        public void UpdateInput()
        {
            PopupUpdater.CheckPressOutOfBounds(Close);
        }

        public void CloseRequest()
        {
            Close();
        }
    }
}
