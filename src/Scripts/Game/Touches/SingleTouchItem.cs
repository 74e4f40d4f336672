/*
 * Touch event record for a short tap, tagged SingleTouch, at its start position.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Touches
{
    public class SingleTouchItem : TouchItem
    {
        public SingleTouchItem(Vector2 start) : base(ScTouchType.SingleTouch, start)
        {

        }
    }
}
