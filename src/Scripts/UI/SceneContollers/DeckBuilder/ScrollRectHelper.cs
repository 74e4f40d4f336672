/*
 * Reports to the callback given in Init when a drag on this object starts (true) and ends (false).
 * Init must be called before the first drag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.SceneContollers.DeckBuilder
{
  public class ScrollRectHelper : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
  {
    private Action<bool> _onScrollDeck;

    public void Init(Action<bool> onScrollDeck)
    {
      _onScrollDeck = onScrollDeck;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
      _onScrollDeck(true);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
      _onScrollDeck(false);
    }
  }
}
