namespace Assets.Scripts.Platforms.Inapps
{
    /// <summary>
    /// What a store item is paid with: real money through the platform store (USD, Rub) or the
    /// game's credits through the game server.
    /// </summary>
    public enum PurchaseItemCurrency
    {
        Unknown,
        USD,
        Rub,
        Credits
    }
}
