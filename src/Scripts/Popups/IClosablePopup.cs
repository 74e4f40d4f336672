namespace Assets.Scripts.Popups
{
    /// <summary>
    /// A popup that can be asked to close itself, e.g. by Escape or a press outside it.
    /// </summary>
    public interface IClosablePopup
    {
        void CloseRequest();
    }
}
