namespace Assets.Scripts.Platforms.Inapps.Android
{
    /// <summary>
    /// Result codes of store purchases as the game's responses carry them; 0 is success.
    /// </summary>
    public static class ResultCodes
    {
        public const int Ok = 0;

        /// <summary>
        /// The store failed without saying why.
        /// </summary>
        public const int UnknownFailReason = 6;
    }
}
