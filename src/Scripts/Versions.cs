namespace Assets.Scripts
{
    /// <summary>
    /// Build flavour: the desktop player is the large-screen version.
    /// </summary>
    public static class Versions
    {
        public static bool IsSmallScreen
        {
            get { return false; }
        }
    }
}
