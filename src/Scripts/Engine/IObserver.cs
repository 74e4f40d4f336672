/*
 * Receives an observable's notification; Notify carries no data.
 */
namespace Assets.Scripts.Engine
{
    public interface IObserver
    {
        void Notify();
    }
}
