/*
 * Forwards a background-notification signal to the observers registered with it, through a wrapped
 * Observable.
 */
using Assets.Scripts.Engine;

namespace Assets.Scripts
{
	public class BackgroundNotificationHelper : SimpleSingleton<BackgroundNotificationHelper>
	{
		private IObservable _observable = new Observable();

		public void OnBackgroundNotificationReceived()
		{
			_observable.NotifyObservers();
		}

		public void RegisterObserver(IObserver observer)
		{
			_observable.RegisterObserver(observer);
		}

		public void RemoveObserver(IObserver observer)
		{
			_observable.RemoveObserver(observer);
		}
	}
}
