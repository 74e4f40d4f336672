using Assets.A_A_Test_place.Script;
using Assets.Scripts.Engine;

namespace Assets.Scripts
{
	/// <summary>
	/// Full-screen hyperspace jump shown while a match is being entered. Popups, chat and music
	/// wait while it plays.
	/// </summary>
	public class GlobalHyperspaceEffect : UnitySingleton<GlobalHyperspaceEffect>
	{
		public EffectSkeleton Effect;

		public bool IsPlaying()
		{
			return Effect != null && Effect.IsEnabled;
		}

		public void ForceDisableEffect()
		{
			if (Effect != null)
			{
				Effect.ForceDisableEffect();
			}
		}
	}
}
