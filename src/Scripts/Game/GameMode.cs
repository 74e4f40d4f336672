namespace Assets.Scripts.Game
{
    /// <summary>
    /// The kind of match the player chose on the home screen; None until one is chosen.
    /// </summary>
    public enum GameMode
    {
        None,
        Casual,
        Practice,
        Ranked
    }
}
