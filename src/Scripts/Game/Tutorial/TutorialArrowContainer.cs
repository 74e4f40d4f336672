using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.Game.Tutorial
{
	/// <summary>
	/// The tutorial's pointer arrows, one template per animation id (the template's name).
	/// </summary>
	public class TutorialArrowContainer : UnitySingleton<TutorialArrowContainer>
	{
		public GameObject[] Arrows;

		/// <summary>
		/// The template named after the key, or the first one for an unknown key.
		/// </summary>
		public GameObject ArrowByKey(string key)
		{
			if (Arrows == null || Arrows.Length == 0)
			{
				return null;
			}
			foreach (var arrow in Arrows)
			{
				if (arrow != null && arrow.name == key)
				{
					return arrow;
				}
			}
			return Arrows[0];
		}
	}
}
