using System.Collections.Generic;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.MenuControllers.PlayMenu
{
    /// <summary>
    /// Icons of the commanders' special abilities, loaded once per faction from
    /// Resources/AbilityIcons by lower-cased faction name.
    /// </summary>
    public class AbilityIconsProvider : SimpleSingleton<AbilityIconsProvider>
    {
        private const string ICONS_FOLDER = "AbilityIcons/";

        private readonly Dictionary<string, Sprite> _offIcons = new Dictionary<string, Sprite>();

        /// <summary>
        /// The icon in its idle (not activated) look; null for an empty faction.
        /// </summary>
        public Sprite GetOffAbilityIcon(string faction)
        {
            if (string.IsNullOrEmpty(faction))
            {
                return null;
            }
            string key = faction.ToLower();
            Sprite icon;
            if (!_offIcons.TryGetValue(key, out icon))
            {
                icon = Resources.Load<Sprite>(ICONS_FOLDER + key + "_off");
                _offIcons[key] = icon;
            }
            return icon;
        }
    }
}
