using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using UnityEngine;

namespace Assets.Scripts.Prefabs
{
	/// <summary>
	/// Loading and building of the card and module prefabs shared by the game, the deck builder
	/// and the popups.
	/// </summary>
	public static class PrefabUtils
	{
		public const string CARD_PREFAB_PATH = "CardsAndUnits/CardPrefab";
		public const string CANVAS_CARD_PREFAB_PATH = "CardsAndUnits/CardCanvasPrefab";
		public const string MODULE_PREFAB_PATH = "ModulesPrefab";

		public static GameObject LoadCardPrefab()
		{
			return Resources.Load<GameObject>(CARD_PREFAB_PATH);
		}

		public static GameObject LoadModulePrefab()
		{
			return Resources.Load<GameObject>(MODULE_PREFAB_PATH);
		}

		/// <summary>
		/// A new UI card for a card or a module, filled with its data; null for anything else.
		/// </summary>
		public static GameObject CreateCanvasCard(ICard card)
		{
			if (card is HeroSkill)
			{
				var module = Object.Instantiate(LoadModulePrefab());
				module.GetComponent<ModuleInfo>().UpdateModuleInfo(card as HeroSkill);
				return module;
			}
			if (card is CompressedCard)
			{
				var canvasCard = Object.Instantiate(Resources.Load<GameObject>(CANVAS_CARD_PREFAB_PATH));
				canvasCard.GetComponent<GameCardCanvas>().UpdateGameCard(card as CompressedCard);
				return canvasCard;
			}
			return null;
		}

		/// <summary>
		/// Puts the object and everything under it on one layer, e.g. the preview camera's.
		/// </summary>
		public static void SetLayerRecursively(this GameObject gameObject, int layer)
		{
			if (gameObject == null)
			{
				return;
			}
			gameObject.layer = layer;
			foreach (Transform child in gameObject.transform)
			{
				SetLayerRecursively(child.gameObject, layer);
			}
		}
	}
}
