/*
 * Store popup for small screens. UpdateVisualInfo lays out one BoosterInfo tile per booster
 * product in a grid and one StarterPackVisualizer per "additional_content" product in a column,
 * both sorted by RealMoneyPrice. It reuses items created on earlier calls and hides any extra
 * ones. InvalidateItems redraws with the current data and then asks for store prices, whose
 * arrival redraws again. Each frame, Update moves the shared InfoAboutPack panel next to the
 * booster whose toggle is on, or hides it when none is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Helpers;
using Assets.Scripts.Platforms.Inapps;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Enums;
using Assets.Scripts.Popups.Store;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
	public class SmallScreenStorePopup : BaseStorePopup, IClosablePopup
	{
		public Store.InfoAboutPack InfoAboutPack;
		public ToggleGroup ToggleGroup;

		[Header("Boosters")]
		public RectTransform StoreButtonsParent;

		[SerializeField]
		private float _boosterYSize = 200f;
		[SerializeField]
		private float _boosterXSize = 400f;

		[Header("Start Packs")]
		[SerializeField]
		private Toggle _startPackToggle;
		[SerializeField]
		private RectTransform _startPacksParent;
		[SerializeField]
		private float _startPackSizeY = 1035f;

		/// <summary>
		/// UpdateVisualInfo turns on the cheapest booster's toggle only while this is true.
		/// InvalidateItems clears it after its redraw.
		/// </summary>
		private bool _isFirstUpdate;
		[Header("Utils")]
		[SerializeField]
		private StorePopupUtils _utils;

		/// <summary>
		/// The value is computed on first read and cached, so the column count stays fixed for the
		/// popup's lifetime.
		/// </summary>
		private int? _countInRow;

		private List<BoosterInfo> _boostersInfo = new List<BoosterInfo>();
		private List<StarterPackVisualizer> _startPacksInfo = new List<StarterPackVisualizer>();

		private int CountInRow
		{
			get
			{
				if (!_countInRow.HasValue)
				{
					// A 1920x1080 screen (1.78) gives 3 columns; a 1024x768 screen (1.33) gives 2.
					_countInRow = Screen.width * 1f / Screen.height > 1.7f ? 3 : 2;
				}
				return _countInRow.Value;
			}
		}

		protected override void LateAwake()
		{
			_startPackToggle.interactable = true;
		}

		public override void UpdateVisualInfo()
		{
			var store = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];

			if (_boostersInfo != null)
			{
				BoosterInfo boosterToOn = null;
				int i = 0;
				// Tile i keeps its grid slot across calls but can show a different product after
				// the prices change the order.
				foreach (var booster in store.GetProductsWithType("boosters").OrderBy(product => product.RealMoneyPrice))
				{
					if (i >= _boostersInfo.Count)
					{
						GameObject BoosterObject = (GameObject)Instantiate(SimpleSingleton<ResourceManager>.Instance.Load<GameObject>("Misc", "BoostPrefabShop"));

						BoosterObject.transform.SetParent(StoreButtonsParent.transform, false);

						RectTransform boosterRect = BoosterObject.GetComponent<RectTransform>();

						// With 3 columns, i = 4 gives row 1, column 1.
						int y = i/CountInRow; 
						int x = i%CountInRow;
						
						// This centres each row on the parent. With 3 columns of 400, x = 0, 1 and
						// 2 give -400, 0 and 400.
						boosterRect.anchoredPosition = new Vector2((-CountInRow*0.5f + x + 0.5f)*_boosterXSize, 0);
						// The tile's centre is placed _boosterYSize/2 + row*_boosterYSize below
						// the top. Row 1 with a size of 200 puts it 300 down.
						boosterRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, _boosterYSize/2 + _boosterYSize*y - boosterRect.sizeDelta.y/2, boosterRect.sizeDelta.y);

						_boostersInfo.Add(BoosterObject.GetComponent<BoosterInfo>());
						// Sharing the ToggleGroup makes the tiles' toggles exclusive, which Update
						// relies on through ActiveToggles().First().
						_boostersInfo[i].GetComponentInChildren<Toggle>().group = ToggleGroup;
					}
					if (boosterToOn == null)
					{
						boosterToOn = _boostersInfo[i];
					}
					_boostersInfo[i].UpdateBoosterInfo(booster);
					_boostersInfo[i].gameObject.SetActive(true);
					++i;
				}
				// Extra tiles from a larger earlier list are hidden, not destroyed. They still
				// count in the IndexOf column test in Update.
				for (int j = i; j < _boostersInfo.Count; j++)
				{
					_boostersInfo[j].gameObject.SetActive(false);
				}
				if (boosterToOn != null && _isFirstUpdate)
				{
					boosterToOn.GetComponent<Toggle>().isOn = true;
				}

				// Five boosters in 3 columns give 4/3 + 1 = 2 rows. With no boosters, there is
				// still 1 row.
				int rowsCount = Mathf.Max(0, i - 1)/CountInRow + 1;

				StoreButtonsParent.sizeDelta = new Vector2(_boosterXSize * (CountInRow + 0.1f), _boosterYSize * rowsCount);
			}

			if (_startPacksInfo != null)
			{
				int i = 0;
				var startPacks = store.GetProductsWithType("additional_content").OrderBy(product => product.RealMoneyPrice).ToArray();
				foreach (var startPack in startPacks)
				{
					if (i >= _startPacksInfo.Count)
					{
						var pack = (GameObject)Instantiate(SimpleSingleton<ResourceManager>.Instance.Load<GameObject>("Misc", "PackPrefabShop"));

						pack.transform.SetParent(_startPacksParent.transform, false);
						RectTransform rt = pack.GetComponent<RectTransform>();
						// Packs are centred around the parent. With 3 packs of 1035, i = 0, 1 and
						// 2 sit at 1035, 0 and -1035.
						rt.localPosition = new Vector3(0, ((startPacks.Length - 1)/(2f) - i) * _startPackSizeY);
						_startPacksInfo.Add(pack.GetComponent<StarterPackVisualizer>());
					}
					_startPacksInfo[i].UpdateVisualInfo(startPack as StartPackProduct, _utils);
					_startPacksInfo[i].gameObject.SetActive(true);
					++i;
				}
				for (int j = i; j < _startPacksInfo.Count; j++)
				{
					_startPacksInfo[j].gameObject.SetActive(false);
				}

				_startPacksParent.sizeDelta = new Vector2(_startPacksParent.sizeDelta.x, i * _startPackSizeY);
			}
		}

		public override void InvalidateItems()
		{
			UpdateVisualInfo();
			_isFirstUpdate = false;
			GetRealPrices();
		}

		protected override void SetAllButtonsInteractable(bool b)
		{
			// GetRealPrices and RealPricesGot call this, so the booster grid is hidden while
			// prices load.
			StoreButtonsParent.gameObject.SetActive(b);
		}

		public override void Update()
		{
			base.Update();

			if (ToggleGroup.AnyTogglesOn())
			{
				InfoAboutPack.gameObject.SetActive(true);

				BoosterInfo activeBooster = null;
				foreach (var b in _boostersInfo)
				{
					// Only one toggle in the group can be on, so the tile whose child toggle
					// matches the first active toggle is the selected one.
					if (b.GetComponentInChildren<Toggle>() == ToggleGroup.ActiveToggles().First())
					{
						activeBooster = b;
					}
				}
				if (activeBooster != null)
				{
					InfoAboutPack.UpdateInfo(activeBooster.Product);

					var newParent = activeBooster.GetComponent<RectTransform>();

					// The panel is first parented to the tile with worldPositionStays false, so
					// the anchors below are relative to the tile. It is then moved back to the
					// grid while keeping its position on screen.
					InfoAboutPack.RectTransform.SetParent(newParent, false);

					// With 3 columns, column 0 gives 3 - 0 = 3 > 2, so the panel sits to the
					// tile's right at an offset of its own width. Columns 1 and 2 anchor it to the
					// tile's left edge. With 2 columns, it always takes the left branch.
					if ((CountInRow - _boostersInfo.IndexOf(activeBooster)%CountInRow) > 2)
					{
						InfoAboutPack.RectTransform.anchorMin = new Vector2(1, 0.5f);
						InfoAboutPack.RectTransform.anchorMax = new Vector2(1, 0.5f);
						InfoAboutPack.RectTransform.anchoredPosition = new Vector2(InfoAboutPack.RectTransform.sizeDelta.x, 0);
					}
					else
					{
						InfoAboutPack.RectTransform.anchorMin = new Vector2(0, 0.5f);
						InfoAboutPack.RectTransform.anchorMax = new Vector2(0, 0.5f);
						InfoAboutPack.RectTransform.anchoredPosition = new Vector2(0, 0);
					}

					InfoAboutPack.RectTransform.SetParent(newParent.parent, true);
				}
				else
				{
					InfoAboutPack.gameObject.SetActive(false);
				}
			}
			else
			{
				InfoAboutPack.gameObject.SetActive(false);
			}
		}

		public void CloseRequest()
		{
			// The IClosablePopup entry point. It goes through Close, so the close-blocking flag
			// still applies.
			Close();
		}
	}
}
