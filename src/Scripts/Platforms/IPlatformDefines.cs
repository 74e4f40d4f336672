namespace Assets.Scripts.Platforms
{
    /// <summary>
    /// What differs between the platforms the game ships on: names, store links, reviews and
    /// whether game effects load at login.
    /// </summary>
    public interface IPlatformDefines
    {
        /// <summary>
        /// True: load all game effects after login. False: load them just before a battle.
        /// </summary>
        bool PreloadGameEffects { get; }

        string GetPlatformName();

        string GetMarketName();

        string GetStoreName();

        string GetMarketLink();

        bool ReviewAvailable();

        void OpenReview();
    }
}
