/*
 * Unity singleton that loads every sprite under Resources/Rolldown in LateAwake. Each sprite is
 * registered under every ';'-separated part of its name, lower-cased. GetSprite lower-cases the
 * name it is given, so lookups ignore case. A null name, an unknown name, or any lookup before
 * LateAwake returns null.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class RolldownStorage : UnitySingleton<RolldownStorage>
	{
		public const string SPRITES_DIRECTORY = "Rolldown";

		Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();
		Dictionary<string, string> _names = new Dictionary<string, string>();

		protected override void LateAwake()
		{
			base.LateAwake();

			foreach (Sprite sprite in Resources.LoadAll<Sprite>(SPRITES_DIRECTORY))
			{
                // A sprite named "Armor;Shield" is stored under "armor" and "shield". Add throws
                // if two sprites share an alias.
                string[] spriteNames = sprite.name.Split(';');
                foreach (var name in spriteNames)
                {
                    _sprites.Add(name.ToLower(), sprite);
                }
			}
		}

		public Sprite GetSprite(string name)
		{
			if (name == null)
				return null;

            name = name.ToLower();

			Dictionary<string, Sprite> sprites = _sprites;

			if (sprites.ContainsKey(name))
				return sprites[name];
			else
				return null;
		}
	}
}
