/*
 * Handles a refused duel: Init only reads the response type, and Perfom clears both the
 * invited-for-duel and waiting-for-duel flags on MainMenuManager.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Friends
{
	public class RefuseBattle : BaseResponse
	{
		public RefuseBattle()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _type, TYPE_KEY_TYPE, delegate
			{
				_type = null;
			});
			return this;
		}

		public override IResponse CreateInstance()
		{
			return new RefuseBattle();
		}

		public override void Perfom()
		{
			UnitySingleton<MainMenuManager>.Instance.IsInvitedForDuel = false;
			UnitySingleton<MainMenuManager>.Instance.IsWaitingForDuel = false;
		}
	}
}
