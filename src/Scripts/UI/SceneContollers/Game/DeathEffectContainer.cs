using Assets.Scripts.Engine;
using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.Game
{
	/// <summary>
	/// Names of the unit death effects; a destroyed unit without its own effect gets one at random.
	/// </summary>
	public class DeathEffectContainer : UnitySingleton<DeathEffectContainer>
	{
		public string[] EffectNames = { "UNIT_DEATH_2", "UNIT_DEATH_3" };

		public string RandomEffectName
		{
			get
			{
				if (EffectNames == null || EffectNames.Length == 0)
				{
					return null;
				}
				return EffectNames[Random.Range(0, EffectNames.Length)];
			}
		}
	}
}
