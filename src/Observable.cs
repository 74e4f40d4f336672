/*
 * Keeps observers through weak references, so being registered does not keep one alive, and calls
 * Notify on each live observer. Registering first removes the observer's old entry, because
 * separate WeakReference wrappers never compare equal in the set.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using UniLinq;

public class Observable : IObservable
{
	private HashSet<WeakReference> _observers = new HashSet<WeakReference>();

	public void RegisterObserver(IObserver observer)
	{
		RemoveObserver(observer);
		_observers.Add(new WeakReference(observer));
	}

	public void RemoveObserver(IObserver observer)
	{
		_observers.RemoveWhere(delegate(WeakReference wr)
		{
			return wr.Target == observer;
		});
	}

	public void NotifyObservers()
	{
		_observers.RemoveWhere(delegate(WeakReference wr)
		{
			return wr.IsAlive == false;
		});
		// Dead entries were pruned just above. A copy is iterated so Notify handlers can register
		// or remove observers.
		foreach (WeakReference current in new List<WeakReference>(_observers))
		{
			IObserver observer = current.Target as IObserver;
			if (observer != null)
			{
				observer.Notify();
			}
		}
	}
}
