/*
 * Response type with no payload: CreateInstance returns a new empty instance and Perfom does
 * nothing.
 */
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game
{
    public class EmptyResponse : BaseResponse
    {

		public EmptyResponse() : base()
		{

		}
		
		public override IResponse CreateInstance()
		{
			return new EmptyResponse();
		}

		public override void Perfom()
		{
			
		}
    }
}
