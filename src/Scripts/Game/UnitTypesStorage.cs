using System.Collections.Generic;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Icons of the unit types (card groups), loaded from Resources/UnitTypes by group id.
	/// </summary>
	public class UnitTypesStorage : UnitySingleton<UnitTypesStorage>
	{
		public const string UNIT_TYPES_PATH = "UnitTypes/";

		private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

		/// <summary>
		/// Null for a card without a group, so callers hide the type badge.
		/// </summary>
		public Sprite GetSprite(string groupId)
		{
			if (string.IsNullOrEmpty(groupId))
			{
				return null;
			}
			Sprite sprite;
			if (!_sprites.TryGetValue(groupId, out sprite))
			{
				sprite = Resources.Load<Sprite>(UNIT_TYPES_PATH + groupId);
				_sprites[groupId] = sprite;
			}
			return sprite;
		}
	}
}
