namespace Assets.Scripts.Serialization
{
    /// <summary>
    /// State of the local player's game as the Steam stats and achievements tracker sees it.
    /// </summary>
    public enum EClientGameState
    {
        k_EClientGameActive,
        k_EClientGameWinner,
        k_EClientGameLoser
    }
}
