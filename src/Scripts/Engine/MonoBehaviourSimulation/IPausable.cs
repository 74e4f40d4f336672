namespace Assets.Scripts.Engine.MonoBehaviourSimulation
{
    /// <summary>
    /// A plain object told by MonoBehaviourMessagesManager when the application is paused or resumed.
    /// </summary>
    public interface IPausable
    {
        void OnApplicationPause(bool pause);
    }
}
