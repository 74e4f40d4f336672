using System;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  /// <summary>
  /// Holds one value and raises Changed when it is replaced by a different one.
  /// </summary>
  public interface ISingleElementContainer<T>
  {
    event Action Changed;

    T Value { get; set; }
  }
}
