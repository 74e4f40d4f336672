/*
 * Touch event record raised on press down, tagged OnStartTap, at the press position.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Touches
{
    public class StartTapTouchItem : TouchItem
    {
        public StartTapTouchItem(Vector2 startPos) : base(ScTouchType.OnStartTap, startPos)
        {
            
        }
    }
}
