/*
 * Holds a source sequence and a set of filters, and keeps the list of items that pass every
 * filter. The list is rebuilt when a filter raises Changed, when a filter is added or removed, or
 * when a new source is given, and each rebuild raises Changed with the result.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class Filterer<T> : IDisposable
  {
    private IEnumerable<T> _allObjects;
    private List<T> _filteredList = new List<T>();
    private List<IFilter<T>> _filters = new List<IFilter<T>>();

    public event Action<List<T>> Changed;

    /// <summary>
    /// The same list instance is cleared and refilled on every rebuild, so callers who keep it see
    /// later changes; copy it to keep a snapshot.
    /// </summary>
    public List<T> FilteredList
    {
      get
      {
        return _filteredList;
      }
    }

    /// <summary>
    /// Returns the first registered filter that can be cast to K, or null if there is none.
    /// </summary>
    public K GetFilterWithType<K>() where K : class
    {
      foreach (IFilter<T> filter in _filters)
      {
        if (filter is K)
          return filter as K;
      }
      return default (K);
    }

    public void AddFilter(IFilter<T> filter)
    {
      // A filter that is already added is ignored, so it is never subscribed twice or tested
      // twice.
      if (_filters.Contains(filter))
        return;
      filter.Changed += ApplyFilters;
      _filters.Add(filter);
      ApplyFilters();
    }

    public void RemoveFilter(IFilter<T> filter)
    {
      if (!_filters.Contains(filter))
        return;
      filter.Changed -= ApplyFilters;
      _filters.Remove(filter);
      ApplyFilters();
    }

    public void UpdateObjectsList(IEnumerable<T> allObjects)
    {
      _allObjects = allObjects;
      ApplyFilters();
    }

    private void ApplyFilters()
    {
      _filteredList.Clear();
      // With no source set yet, the result is an empty list, and Changed still fires.
      foreach (T obj in _allObjects ?? new T[0])
      {
        bool flag = false;
        // An item is kept only if every filter accepts it; testing stops at the first filter that
        // rejects it.
        foreach (IFilter<T> filter in _filters)
        {
          if (!filter.IsFit(obj))
          {
            flag = true;
            break;
          }
        }
        if (!flag)
          _filteredList.Add(obj);
      }
      OnChanged(_filteredList);
    }

    /// <summary>
    /// Only unsubscribes from the filters; the filters and the last result stay as they are.
    /// </summary>
    public void Dispose()
    {
      foreach (IFilter<T> filter in _filters)
        filter.Changed -= ApplyFilters;
    }

    protected virtual void OnChanged(List<T> obj)
    {
      Action<List<T>> action = Changed;
      if (action == null)
        return;
      action(obj);
    }
  }
}
