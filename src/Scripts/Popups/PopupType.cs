namespace Assets.Scripts.Popups
{
    /// <summary>
    /// Kinds of popups, as keys of the PopupsConsts name table.
    /// </summary>
    public enum PopupType
    {
    }
}
