/*
 * Subject side of observing: register and remove observers, then notify them.
 */
namespace Assets.Scripts.Engine
{
    public interface IObservable
    {
        void RegisterObserver(IObserver observer);

        void RemoveObserver(IObserver observer);

        void NotifyObservers();
    }
}
