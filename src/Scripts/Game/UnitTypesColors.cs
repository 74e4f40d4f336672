using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Colours of the unit types (card groups), read from the text asset unit_types_colors: a JSON
    /// object from the English group name to an "#RRGGBB" colour. Groups without an entry are
    /// shown plain and white.
    /// </summary>
    public class UnitTypesColors : SimpleSingleton<UnitTypesColors>
    {
        private const string ColorsResourceName = "unit_types_colors";

        private readonly Dictionary<string, string> _htmlColors = new Dictionary<string, string>();

        public UnitTypesColors()
        {
            var asset = Resources.Load<TextAsset>(ColorsResourceName);
            if (asset == null || string.IsNullOrEmpty(asset.text))
            {
                return;
            }

            var json = new JSONObject(asset.text);
            if (json.keys == null)
            {
                return;
            }

            foreach (var key in json.keys)
            {
                var color = json[key].str;
                if (IsHtmlColor(color))
                {
                    _htmlColors[key.ToLower()] = color;
                }
            }
        }

        /// <summary>
        /// The card's unit type text, wrapped in a colour tag when its group has a colour.
        /// </summary>
        public string IsColoredType(CompressedCard card)
        {
            var group = card.Group;
            string htmlColor;
            if (card.GroupId != null && _htmlColors.TryGetValue(card.GroupId.ToLower(), out htmlColor))
            {
                return "<color=" + htmlColor + ">" + group + "</color>";
            }
            return group;
        }

        public Color GetUnitTypeColor(string groupId)
        {
            string htmlColor;
            if (groupId == null || !_htmlColors.TryGetValue(groupId.ToLower(), out htmlColor))
            {
                return Color.white;
            }

            var rgb = int.Parse(htmlColor.Substring(1), NumberStyles.HexNumber);
            return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
        }

        private static bool IsHtmlColor(string color)
        {
            int unused;
            return color != null && color.Length == 7 && color[0] == '#'
                && int.TryParse(color.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out unused);
        }
    }
}
