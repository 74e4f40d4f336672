/*
 * Mouse buttons the input handlers tell apart: left and right.
 */
namespace Assets.Scripts.Engine.InputHandlers
{
    public enum MouseButtonTypes
    {
        Left,
        Right
    }
}
