/*
 * Shows one booster product in a shop tile. UpdateBoosterInfo fills the texts from a
 * ShopTabProduct and shows either the real-money or the credits price object; given null, it
 * blanks every text and hides both price objects. Every frame, Update makes the buy button
 * interactable only when StoreHelper.UserCanBuyItem agrees and the config does not block store
 * buying. Switching the tile's toggle on passes Product to the open StorePopup. Buy only plays the
 * open animation and a sound. BuyDirectly marks an active transaction and then starts an in-app
 * purchase.
 */
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.Platforms.Inapps;
using Assets.Scripts.Popups;
using Assets.Scripts.Steam;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

public class BoosterInfo : MonoBehaviour
{
	public Text Description;
	public Text FullDescription;
	public Text Price;
	public Text CreditsPrice;
	public Button BuyButton;

	public GameObject RealMoneyObject;
	public GameObject CreditsObject;

	public Toggle BoosterState;

	private Animator _animator;
	private bool _trigger = true;

	/// <summary>
	/// Only UpdateBoosterInfo sets this, and it may be null. Update, OnChangeBoosterState and
	/// BuyDirectly all read it.
	/// </summary>
	public ShopTabProduct Product { get; private set; }

	public void Awake()
	{
		_animator = GetComponent<Animator>();
	}

	public void UpdateBoosterInfo(ShopTabProduct product)
	{
		Product = product;
		if (Product != null)
		{
			if (Description != null)
			{
				Description.text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<Strings>.Instance.GetString("pack_of"),
				                                                 CaseTranslator.Case.MakeFirstLetterUpper) + " " + Product.Quantity;
			}
			if (FullDescription != null)
			{
				FullDescription.text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<Strings>.Instance.GetString("classic_boosters"),
				                                                 CaseTranslator.Case.MakeFirstLetterUpper) + "\n" + SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<Strings>.Instance.GetString("pack_of"),
				                                                 CaseTranslator.Case.MakeFirstLetterUpper) + " " + Product.Quantity + "\n(" + 6 * Product.Quantity + " " + SimpleSingleton<Strings>.Instance.GetString("n_cards") + ")\n";
			}
			if (Price != null)
			{
				Price.text = Product.PriceString;
			}
			if (CreditsPrice != null)
			{
				// Concatenating with string.Empty turns the numeric price into its text, so 250
				// shows as "250".
				CreditsPrice.text = Product.Price + string.Empty;
			}
			if (RealMoneyObject != null)
			{
				// This line and the one for CreditsObject test the same ChargeType, so exactly one
				// of the two price objects is visible.
				RealMoneyObject.gameObject.SetActive(Product.ChargeType != "credits");
			}
			if (CreditsObject != null)
			{
				CreditsObject.gameObject.SetActive(Product.ChargeType == "credits");
			}
		}
		else
		{
			if (Description != null)
			{
				Description.text = string.Empty;
			}
			if (FullDescription != null)
			{
				FullDescription.text = string.Empty;
			}
			if (Price != null)
			{
				Price.text = string.Empty;
			}
			if (CreditsPrice != null)
			{
				CreditsPrice.text = string.Empty;
			}
			if (RealMoneyObject != null)
			{
				RealMoneyObject.gameObject.SetActive(false);
			}
			if (CreditsObject != null)
			{
				CreditsObject.gameObject.SetActive(false);
			}
		}
	}

	public void OnChangeBoosterState(bool b)
	{
		// The toggle callback fires when the toggle turns off as well. Only turning it on changes
		// the store's current item.
		if (!BoosterState.isOn)
		{
			return;
		}
		if (BaseStorePopup.HasInstance())
		{
			BaseStorePopup pop = BaseStorePopup.Instance;
			// The change is forwarded only when the open store popup is a StorePopup; other store
			// popups ignore the selection.
			if (pop is StorePopup)
				(pop as StorePopup).ChangeCurrentItem(Product);
		}
	}

	public void Update()
	{
		// When a transaction is active, UserCanBuyItem may open the purchase-in-progress popup. It
		// checks for an existing one first, so calling it every frame does not stack popups.
		bool userCanBuy = StoreHelper.UserCanBuyItem(Product) && !SimpleSingleton<GameConfig>.Instance.BlockStoreBuyButton;
		if (BuyButton != null)
		{
			BuyButton.interactable = userCanBuy;
		}
	}

	public void Buy()
	{
		// запуск анимации
		if (_animator != null)
		{
			// A transition time of 0 jumps straight to the "OpenBooster" state. The sound plays
			// only when an Animator exists.
			_animator.CrossFade("OpenBooster", 0);
			UnitySingleton<AudioStorage>.Instance.PlayCustomSound("ui_sfx_booster_drop", true);
		}
	}

	public void BuyDirectly()
	{
		if (StoreHelper.UserCanBuyItem(Product))
		{
			// While ActiveTransaction is set, UserCanBuyItem returns false for every product, so
			// every tile's buy button turns non-interactable.
			SimpleSingleton<ActiveTransactions>.Instance.ActiveTransaction = new Transaction();
			SimpleSingleton<PopupController>.Instance.ShowPurchaseInProgress();
			InappsController.Buy(Product.Name, Product.Currency, 1);
		}
	}
}
