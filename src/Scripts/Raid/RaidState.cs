namespace Assets.Scripts.Raid
{
    /// <summary>
    /// Where the player's raid stands. Unknown until the server has answered a raid choice request.
    /// </summary>
    public enum RaidState
    {
        Unknown,
        NotStarted,
        SelectingDeck,
        Playing,
        Finished
    }
}
