/*
 * Base behaviour for store popups. On Start it asks the connection handler to load the shop and
 * special offers when the "out.getstore" request is not ready, then calls the virtual
 * InvalidateItems. GetRealPrices hides the buttons, shows a loading indicator and requests store
 * prices for real-money boosters and all "additional_content" products. RealPricesGot writes those
 * prices into the matching catalog items and then calls UpdateVisualInfo. Closing destroys the
 * popup, and when AnyPurchases is set outside a tutorial it also loads the booster opener scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Helpers;
using Assets.Scripts.Platforms.Inapps;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
	public class BaseStorePopup : NoSingleton<BaseStorePopup>
	{
		[Space(10)]
		public Button CloseButton;
		[SerializeField]
		protected GameObject _loadingInProgressGO;
		public Button OpenPackButton;

		/// <summary>
		/// DestroyPopup reads this to decide whether closing moves on to the booster opener scene.
		/// </summary>
		public bool AnyPurchases { get; set; }

		private void Start()
		{
			var request = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
			if (!request.Ready)
			{
				UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.LoadShop();
				UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.LoadSpecialOffers();
			}
			InvalidateItems();
		}

		private void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				// Losing focus to the background cancels all in-app transactions. Returning
				// refreshes the items through InvalidateItems.
				InappsController.CancelAllTransactions();
			}
			else
				InvalidateItems();
		}

		public virtual void InvalidateItems()
		{
			
		}

		public virtual void UpdateVisualInfo()
		{
		}

		public virtual void PurchaseComplete()
		{
		}

		protected void StartLoading()
		{
			_loadingInProgressGO.SetActive(true);
		}

		protected void StopLoading()
		{
			_loadingInProgressGO.SetActive(false);
		}

		public void Close()
		{
			// When the config blocks closing, Close does nothing. UpdateCloseButtonState greys out
			// CloseButton each frame under the same flag, so both paths agree.
			if (SimpleSingleton<GameConfig>.Instance.BlockCloseOnPackOpener)
			{
				return;
			}

			DestroyPopup();
		}

		private void DestroyPopup()
		{
			if (AnyPurchases && !SimpleSingleton<TutorialsController>.Instance.IsTutorialActive())
			{
				// The scene change is requested before the popup is destroyed. The coroutine it
				// may start runs on HelperCoroutine, so it outlives this object.
				OpenPacksScene();
			}

			DestroyImmediate(gameObject);
			SimpleSingleton<PopupController>.Instance.UpdateT(0);
		}

		private void OpenPacksScene()
		{
			// показываем попап после того как сцена загрузилась
			if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "HomeScene")
			{
				// Only from HomeScene does it set MainMenuManager.AutoShowShop, one frame later.
				UnitySingleton<HelperCoroutine>.Instance.StartCoroutine(AutoShowThisPopupAtTheEndOfFrame());
			}

			UnitySingleton<SceneLoader>.Instance.GoToNextScene("BoosterOpenerScene");
		}

		private IEnumerator AutoShowThisPopupAtTheEndOfFrame()
		{
			yield return new WaitForEndOfFrame();
			UnitySingleton<MainMenuManager>.Instance.AutoShowShop = true;
		}

		public void OpenBoosters()
		{
			// Unlike Close, this ignores AnyPurchases, the tutorial state and the close-blocking
			// flag.
			DestroyImmediate(gameObject);
			OpenPacksScene();
		}

		private void UpdateCloseButtonState()
		{
			CloseButton.interactable = !SimpleSingleton<GameConfig>.Instance.BlockCloseOnPackOpener;
		}

		public virtual void Update()
		{
			UpdateCloseButtonState();
			// A press outside the popup goes through Close, so the close-blocking rule applies
			// there too.
			PopupUpdater.CheckPressOutOfBounds(Close, null);
		}

		protected virtual void SetAllButtonsInteractable(bool b)
		{
		}

		public void GetRealPrices()
		{
			SetAllButtonsInteractable(false);
			StartLoading();
			var request = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
			var boosters = request.GetProductsWithType("boosters");
			var productNameList = new List<string>();
			foreach (var booster in boosters)
			{
				// Boosters charged in credits are left out of the price request. Every
				// "additional_content" product is included whatever its charge type.
				if (booster.ChargeType == "credits")
					continue;
				productNameList.Add(booster.Name);
			}

			var startPacks = request.GetProductsWithType("additional_content");
			foreach (var startPack in startPacks)
			{
				productNameList.Add(startPack.Name);
			}
			InappsController.GetRealPrices(productNameList.ToArray(),
				(List<InappShortInfo> products) =>
				{
					// The answer may arrive after the popup has been closed. The HasInstance check
					// stops the update of a destroyed popup.
					if (HasInstance())
						RealPricesGot(products);
				});
		}

		protected virtual void RealPricesGot(List<InappShortInfo> products)
		{
			StopLoading();
			SetAllButtonsInteractable(true);

			var guide = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
			foreach (var product in products)
			{
				// Ids that match no catalog item are skipped.
				var shopTabProduct = guide.GetItem(product.Id);
				if (shopTabProduct != null)
				{
					if (string.IsNullOrEmpty(product.CurrencyCode))
					{
						// Without a currency code, the store's price string is kept as-is and
						// Price and Currency are left untouched.
						shopTabProduct.PriceWithCurrency = product.Price;
					}
					else
					{
						// Keeps digits and dots after commas become dots, e.g. "1,99 €" gives
						// "1.99", then stored in hundredths: 199. The pattern accepts whole
						// numbers such as "5" as well as decimals.
						var sb = new StringBuilder();
						var preprocessed = product.Price.Replace(',', '.');
						foreach (var c in preprocessed)
						{
							if (",0123456789.".Contains(string.Empty + c))
								sb.Append(c);
						}
						var filtered = InappsController.AdditionalFormattingForPrices(sb.ToString());
						// The cast to int truncates, so a filtered "1.999" becomes 199.9 and then
						// 199.
						shopTabProduct.Price = (int)(decimal.Parse(Regex.Match(filtered, @"[\+\-]?\d+(\.\d+)?").Value, CultureInfo.InvariantCulture) * 100m);
						shopTabProduct.Currency = product.CurrencyCode;
						shopTabProduct.PriceWithCurrency = string.Empty;
					}
				}
			}

			UpdateVisualInfo();
		}
	}
}
