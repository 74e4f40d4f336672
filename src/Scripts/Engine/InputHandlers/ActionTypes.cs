namespace Assets.Scripts.Engine.InputHandlers
{
    /// <summary>
    /// Phases of a key or mouse button action. InputActions raises Down, Hold and Up for keys and
    /// buttons, and Over for the pointer every frame.
    /// </summary>
    public enum ActionTypes
    {
        Down,
        Hold,
        Up,
        Over,
        Press
    }
}
