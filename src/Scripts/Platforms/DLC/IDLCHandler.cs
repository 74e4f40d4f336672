namespace Assets.Scripts.Platforms.DLC
{
    using Assets.Scripts.Game.Data;

    /// <summary>
    /// Buys a starter pack (DLC) through the platform's store; the content is granted only when the
    /// store reports the purchase.
    /// </summary>
    public interface IDLCHandler
    {
        void Init();

        void Buy(StartPackProduct product);
    }
}
