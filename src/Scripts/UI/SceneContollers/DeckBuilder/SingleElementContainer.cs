/*
 * Holds one comparable value and raises Changed when a set replaces it.
 */
using System;
using JetBrains.Annotations;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public abstract class SingleElementContainer<T> : ISingleElementContainer<T> where T : IComparable
  {
    [CanBeNull]
    private T _value;

    public event Action Changed;

    [CanBeNull]
    public T Value
    {
      get
      {
        return _value;
      }
      set
      {
        // A value equal by CompareTo, or null set over null, is ignored, so listeners never run
        // when nothing changed.
        if (_value != null && _value.CompareTo(value) == 0 || _value == null && value == null)
          return;
        _value = value;
        OnChanged();
      }
    }

    protected virtual void OnChanged()
    {
      Action action = Changed;
      if (action == null)
        return;
      action();
    }
  }
}
