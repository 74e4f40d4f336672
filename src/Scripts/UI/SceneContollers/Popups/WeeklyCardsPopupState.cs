namespace Assets.Scripts.UI.SceneContollers.Popups
{
    /// <summary>
    /// What the weekly cards popup shows. The values index the popup's state objects, and None,
    /// the value before the first state is set, has no object.
    /// </summary>
    public enum WeeklyCardsPopupState
    {
        None = 0,
        Tooltip = 1,
        Cards = 2,
        Preview = 3
    }
}
