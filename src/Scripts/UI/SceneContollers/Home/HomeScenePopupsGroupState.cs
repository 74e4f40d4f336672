namespace Assets.Scripts.UI.SceneContollers.Home
{
    /// <summary>
    /// Which panel of the small-screen home popups group is open.
    /// </summary>
    public enum HomeScenePopupsGroupState
    {
        Disabled,
        MissionsEnabled,
        ModesEnabled
    }
}
