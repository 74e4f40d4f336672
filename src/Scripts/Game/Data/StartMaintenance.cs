/*
 * Response with no data of its own; performing it tells the shared MaintenanceController to enter
 * maintenance mode.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

// ReSharper disable once CheckNamespace
// ReSharper restore CheckNamespace

namespace Assets.Scripts.Game.Data
{
	public class StartMaintenance : BaseResponse
	{
		public override IResponse CreateInstance()
		{
			return new StartMaintenance();
		}

		public override void Perfom()
		{
			SimpleSingleton<MaintenanceController>.Instance.StartMaintenance();
		}
	}
}
