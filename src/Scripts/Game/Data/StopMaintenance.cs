/*
 * Counterpart of the start-maintenance response; performing it tells the shared
 * MaintenanceController to leave maintenance mode, with no payload read.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

// ReSharper disable once CheckNamespace
// ReSharper restore CheckNamespace

namespace Assets.Scripts.Game.Data
{
	public class StopMaintenance : BaseResponse
	{
		public override IResponse CreateInstance()
		{
			return new StopMaintenance();
		}

		public override void Perfom()
		{
			SimpleSingleton<MaintenanceController>.Instance.StopMaintenance();
		}
	}
}
