namespace Assets.Scripts.Engine.InputHandlers
{
    /// <summary>
    /// Phases of a key or mouse button action. InputActions raises Down, Hold and Up for keys and
    /// buttons, and Over for the pointer every frame. Press is the Down phase under the name that
    /// the popups' listeners read.
    /// </summary>
    public enum ActionTypes
    {
        Down,
        Hold,
        Up,
        Over,
        Press = Down
    }
}
