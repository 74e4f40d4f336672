/*
 * A message type that reads nothing of its own and does nothing when performed.
 */
using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class FutureMaintenance : BaseResponse
	{
		public FutureMaintenance()
		{
		}
		

		public override IResponse CreateInstance()
		{
			return new FutureMaintenance();
		}

		
		
		public override void Perfom()
		{
		}
	}
}
