namespace Assets.Scripts.Analytics
{
    /// <summary>
    /// The category of an analytics event; each analytics system takes the categories it fits.
    /// </summary>
    public enum AnalyticsType
    {
        General,
        Marketing
    }
}
