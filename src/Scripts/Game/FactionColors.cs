/*
 * Singleton mapping faction names to fixed colors. Lookups are case-insensitive because the query
 * is lowercased and all keys are stored lowercase.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class FactionColors : SimpleSingleton<FactionColors>
	{
		private Dictionary<string, Color32> _colors = new Dictionary<string, Color32>();

		public FactionColors()
		{
			_colors.Add("terran", new Color32(51, 151, 216, 255));
			_colors.Add("consortium", new Color32(255, 180, 28, 255));
			_colors.Add("hajirgog", new Color32(206, 42, 18, 255));
			_colors.Add("annunaki", new Color32(198, 103, 198, 255));
			_colors.Add("hierarchy", new Color32(0, 61, 200, 255));
			_colors.Add("shanti", new Color32(37, 206, 95, 255));
		}
		
		public Color32 GetFactionColor(string faction)
		{
			Color32 defaultColor = new Color32(145, 179, 238, 255);
			// A null or unknown faction returns the default color instead of throwing. For
			// example, "Terran" lowers to "terran" and matches.
			if(faction == null || !_colors.ContainsKey(faction.ToLower()))
			{
				return defaultColor;
			}
			
			return _colors[faction.ToLower()];
		}
	}
}
