/*
 * Touch event record for a swipe, carrying the caller-given swipe type and both the start and end
 * positions.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Touches
{
    public class SwipeTouchItem : TouchItem
    {
        public SwipeTouchItem(ScTouchType type, Vector2 start, Vector2 finish) : base(type, start)
        {
            EndPos = finish;
        }
        public Vector2 EndPos { get; private set; }
    }
}
