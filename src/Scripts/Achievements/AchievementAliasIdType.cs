namespace Assets.Scripts.Achievements
{
    /// <summary>
    /// Which store's id an achievement is reported under.
    /// </summary>
    public enum AchievementAliasIdType
    {
        Steam,
        Google,
        Apple,
        Editor
    }
}
