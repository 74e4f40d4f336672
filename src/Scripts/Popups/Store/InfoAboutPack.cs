/*
 * A detail panel for the selected booster. UpdateInfo fills a localized description and a pack
 * line with its card count. SmallScreenStorePopup moves and anchors the panel through
 * RectTransform, which Awake caches.
 */
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups.Store
{
	public class InfoAboutPack : MonoBehaviour
	{
		private RectTransform _rectTransform;
		/// <summary>
		/// Null until Awake has run.
		/// </summary>
		public RectTransform RectTransform
		{
			get
			{
				return _rectTransform;
			}
		}
		public Text Description;
		public Text Quantity;

		public void Awake()
		{
			_rectTransform = GetComponent<RectTransform>();
		}

		public void UpdateInfo(ShopTabProduct product)
		{
			Description.text = LocalizationHelper.GetString("each_pack_comes", CaseTranslator.Case.AsIs);
			// Same format as the BoosterInfo pack line, without the trailing newline. A quantity
			// of 5 reads "(30 ...)".
			Quantity.text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(SimpleSingleton<Strings>.Instance.GetString("pack_of"),
				CaseTranslator.Case.MakeFirstLetterUpper) + " " + product.Quantity + "\n(" + 6 * product.Quantity + " " + SimpleSingleton<Strings>.Instance.GetString("n_cards") + ")";
		}
	}
}
