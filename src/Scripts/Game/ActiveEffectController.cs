using System.Collections.Generic;
using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Glows of one card: the faction glow, the card frame glow and the minion glow. The current
	/// material marks the card or its minion as active in one colour; extra colours (combo, target
	/// mode) can be laid over each glow, and the most important colour shown wins.
	/// </summary>
	public class ActiveEffectController : MonoBehaviour
	{
		public GameObject FactionGlow;
		public GameObject CardGlow;
		public GameObject MinionGlow;

		private readonly List<HighlightElement.Colors> _cardColors = new List<HighlightElement.Colors>();
		private readonly List<HighlightElement.Colors> _minionColors = new List<HighlightElement.Colors>();

		private string _faction;
		private bool _isActive;
		private bool _activeOnMinion;
		private HighlightElement.Colors _activeColor = HighlightElement.Colors.Green;

		public bool IsActive
		{
			get { return _isActive; }
		}

		/// <summary>
		/// While set, the faction glow stays off whatever faction is given.
		/// </summary>
		public bool BlockFactionGlow { get; set; }

		public void ActivateFactionGlow(string faction)
		{
			_faction = faction;
			Refresh();
		}

		/// <summary>
		/// Sets the faction and whether the card (or, with isMinion, its minion) is active, shown
		/// in the given colour; with only a faction the card is plain.
		/// </summary>
		public void SetCurrentMaterial(string faction, bool isActive = false, bool isMinion = false, HighlightElement.Colors color = HighlightElement.Colors.Green)
		{
			_faction = faction;
			_isActive = isActive;
			_activeOnMinion = isMinion;
			_activeColor = color;
			Refresh();
		}

		public void AddCardGLowColor(HighlightElement.Colors color)
		{
			if (!_cardColors.Contains(color))
			{
				_cardColors.Add(color);
				Refresh();
			}
		}

		public void RemoveCardGLowColor(HighlightElement.Colors color)
		{
			if (_cardColors.Remove(color))
			{
				Refresh();
			}
		}

		public void AddMinionGlowColor(HighlightElement.Colors color)
		{
			if (!_minionColors.Contains(color))
			{
				_minionColors.Add(color);
				Refresh();
			}
		}

		public void RemoveMinionGLowColor(HighlightElement.Colors color)
		{
			if (_minionColors.Remove(color))
			{
				Refresh();
			}
		}

		/// <summary>
		/// Turns every glow off, e.g. for a dying unit.
		/// </summary>
		public void HideHighlight()
		{
			_isActive = false;
			_faction = null;
			_cardColors.Clear();
			_minionColors.Clear();
			Refresh();
		}

		private void Refresh()
		{
			var showFaction = !BlockFactionGlow && !string.IsNullOrEmpty(_faction);
			SetGlow(FactionGlow, showFaction, showFaction ? (Color)SimpleSingleton<FactionColors>.Instance.GetFactionColor(_faction) : Color.white);

			ShowColors(CardGlow, _cardColors, _isActive && !_activeOnMinion);
			ShowColors(MinionGlow, _minionColors, _isActive && _activeOnMinion);
		}

		private void ShowColors(GameObject glow, List<HighlightElement.Colors> colors, bool active)
		{
			var shown = active || colors.Count > 0;
			var top = _activeColor;
			var first = !active;
			foreach (var color in colors)
			{
				if (first || color > top)
				{
					top = color;
					first = false;
				}
			}
			SetGlow(glow, shown, HighlightElement.ToColor(top));
		}

		private static void SetGlow(GameObject glow, bool shown, Color color)
		{
			if (glow == null)
			{
				return;
			}
			glow.SetActive(shown);
			var sprite = glow.GetComponent<SpriteRenderer>();
			if (sprite != null)
			{
				sprite.color = color;
			}
		}
	}
}
