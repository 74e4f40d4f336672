namespace Assets.Scripts.Engine.MonoBehaviourSimulation
{
    /// <summary>
    /// A plain object updated once a frame by MonoBehaviourMessagesManager.
    /// </summary>
    public interface IUpdatable
    {
        void UpdateT(float deltaTime);
    }
}
