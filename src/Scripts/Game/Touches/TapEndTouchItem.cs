/*
 * Touch event record tagged OnTapEnd, for a release that drifted beyond the touch radius.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Touches
{
    public class TapEndTouchItem : TouchItem
    {
        public TapEndTouchItem(Vector2 pos) : base(ScTouchType.OnTapEnd, pos)
        {
        }
    }
}
