namespace Assets.Scripts.ScreenHelpers
{
    /// <summary>
    /// Display modes of the desktop player, stored as int. The settings popup uses the values
    /// 0 to 2 as indexes of its mode list, so Undefined, for nothing stored, lies outside them.
    /// </summary>
    public enum ScreenMode
    {
        Undefined = -1,
        Windowed = 0,
        FullScreen = 1,
        WindowedFullScreen = 2
    }
}
