/*
 * Tutorial message with no payload and no effect: Init reads nothing, not even the type, and
 * Perfom is empty.
 */
using Assets.Scripts.Game.Interfaces;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Game.Data.Tutorials
{
	public class EnergyGain : BaseResponse
	{
		public EnergyGain() {}

		public override Game.Interfaces.IResponse Init(JSONObject json)
		{
			return this;
		}

		public override Game.Interfaces.IResponse CreateInstance()
		{
			return new EnergyGain();
		}

		public override void Perfom()
		{
		}
	}
}
