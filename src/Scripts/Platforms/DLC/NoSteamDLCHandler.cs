/*
 * A handler whose Init and Buy both do nothing, so a purchase request sent through it has no
 * effect.
 */
namespace Assets.Scripts.Platforms.DLC
{
    using Assets.Scripts.Game.Data;

    public class NoSteamDLCHandler : IDLCHandler
    {
        #region Interface implementation

        public void Init()
        {
        }

        public void Buy(StartPackProduct product)
        {
        }

        #endregion
    }
}
