namespace Assets.Scripts.Game.Data.DailyQuests
{
    /// <summary>
    /// A source of the player's missions; the daily and the one-off mission popups each read their
    /// own kind through the interfaces derived from it.
    /// </summary>
    public interface IQuestsProvider
    {
    }
}
