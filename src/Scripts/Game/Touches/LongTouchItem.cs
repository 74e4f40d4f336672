/*
 * Touch event record for a held press, tagged LongTouch, at its start position.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Touches
{
    public class LongTouchItem : TouchItem
    {
        public LongTouchItem(Vector2 start) : base(ScTouchType.LongTouch, start)
        {
        }
    }
}
