using System;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  /// <summary>
  /// Decides whether an object passes, and raises Changed when that decision may have changed.
  /// </summary>
  public interface IFilter<T>
  {
    event Action Changed;

    bool IsFit(T objectToCompare);
  }
}
