using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Glow around a board element. Several colour states can be on at once; the glow shows the
	/// most important one (yellow target over green active over white hover) and hides when none
	/// is on.
	/// </summary>
	public class HighlightElement : MonoBehaviour
	{
		public enum Colors
		{
			White,
			Green,
			Yellow
		}

		public Graphic Glow;

		private readonly List<Colors> _states = new List<Colors>();
		private readonly List<Colors> _blinkingStates = new List<Colors>();

		public bool HasAnyState
		{
			get { return _states.Count > 0; }
		}

		/// <summary>
		/// A blinking state makes the glow pulse while it is the one shown.
		/// </summary>
		public void AddColorState(Colors color, bool blink = true)
		{
			if (!_states.Contains(color))
			{
				_states.Add(color);
			}
			_blinkingStates.Remove(color);
			if (blink)
			{
				_blinkingStates.Add(color);
			}
			Refresh();
		}

		public void RemoveColorState(Colors color)
		{
			_blinkingStates.Remove(color);
			if (_states.Remove(color))
			{
				Refresh();
			}
		}

		public static Color ToColor(Colors color)
		{
			switch (color)
			{
				case Colors.Green:
					return new Color(0f, 1f, 0f, 1f);
				case Colors.Yellow:
					return new Color(1f, 0.85f, 0f, 1f);
				default:
					return Color.white;
			}
		}

		private void Update()
		{
			if (_blinkingStates.Count > 0)
			{
				Refresh();
			}
		}

		private void Refresh()
		{
			var glow = Glow != null ? Glow : GetComponent<Graphic>();
			if (glow == null)
			{
				return;
			}

			if (_states.Count == 0)
			{
				glow.enabled = false;
				return;
			}

			var top = _states[0];
			foreach (var state in _states)
			{
				if (state > top)
				{
					top = state;
				}
			}
			var color = ToColor(top);
			if (_blinkingStates.Contains(top))
			{
				color.a = 0.5f + 0.5f * Mathf.PingPong(Time.time, 1f);
			}
			glow.enabled = true;
			glow.color = color;
		}
	}
}
