/*
 * A server reply that, when performed, resets all of the user's Steam stats, and with the true
 * argument its achievements too.
 */
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Steam
{
	public class ResetAchievements : BaseResponse
	{

		public override IResponse CreateInstance()
		{
			return new ResetAchievements();
		}

		public override void Perfom()
		{
			Steamworks.SteamUserStats.ResetAllStats(true);
		}
	}
}
