/*
 * Pairs one comparable value that notifies on change with an abstract IsFit test.
 */
using System;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public abstract class SingleElementFilter<T, K> : SingleElementContainer<T>, IFilter<K> where T : IComparable
  {
    public abstract bool IsFit(K objectToCompare);
  }
}
