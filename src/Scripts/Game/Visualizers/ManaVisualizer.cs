using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Visualizers
{
	/// <summary>
	/// A commander's supply bar: "current/max" and one crystal per point of maximum supply,
	/// lit while available, with overloaded points marked as locked.
	/// </summary>
	public class ManaVisualizer : MonoBehaviour
	{
		public Text ManaText;
		public Image[] Crystals;
		public GameObject[] OverloadLocks;

		public Color FullColor = Color.white;
		public Color EmptyColor = new Color(1f, 1f, 1f, 0.25f);

		public int CurrentMana { get; private set; }

		/// <summary>
		/// Overload taken this turn locks the last crystals; next turn's overload is shown on the
		/// crystals that will be locked then.
		/// </summary>
		public void SetMana(int currentMana, int currentOverload, int maxMana, int nextOverload)
		{
			CurrentMana = currentMana;

			if (ManaText != null)
			{
				ManaText.text = currentMana + "/" + maxMana;
			}

			if (Crystals != null)
			{
				for (var i = 0; i < Crystals.Length; i++)
				{
					if (Crystals[i] == null)
					{
						continue;
					}
					Crystals[i].gameObject.SetActive(i < maxMana);
					Crystals[i].color = i < currentMana ? FullColor : EmptyColor;
				}
			}

			if (OverloadLocks != null)
			{
				var locked = Mathf.Max(currentOverload, nextOverload);
				for (var i = 0; i < OverloadLocks.Length; i++)
				{
					if (OverloadLocks[i] != null)
					{
						OverloadLocks[i].SetActive(i >= maxMana - locked && i < maxMana);
					}
				}
			}
		}
	}
}
