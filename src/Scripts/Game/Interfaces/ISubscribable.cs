namespace Assets.Scripts.Game.Interfaces
{
    /// <summary>
    /// An object that listens to a connector's messages while subscribed.
    /// </summary>
    public interface ISubscribable
    {
        void Subscribe();

        void Unsubscribe();
    }
}
