/*
 * A response whose Perfom does nothing. It overrides only the factory method and keeps
 * BaseResponse's Init.
 */
namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.Game.Interfaces;

    public class RaidKeysResponse : BaseResponse
    {
        public override IResponse CreateInstance()
        {
            return new RaidKeysResponse();
        }

        public override void Perfom() { }
    }
}
