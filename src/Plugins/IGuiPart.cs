namespace Assets.Plugins
{
    /// <summary>
    /// A piece of immediate-mode GUI drawn from an OnGUI call.
    /// </summary>
    public interface IGuiPart
    {
        void OnGUI();
    }
}
