/*
 * Base record for touch events, holding the gesture type and start position, both set once in the
 * constructor. TouchesConsts holds a double-click interval of 200 ms.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Game.Touches
{
    public class TouchItem
    {
        public TouchItem(ScTouchType type, Vector2 start)
        {
            Type = type;
            StartPos = start;
        }

        public ScTouchType Type { get; private set; }
        public Vector2 StartPos { get; private set; }
    }

    public class TouchesConsts
    {
        public const int DoubleClickMilliseconds = 200;
    }
}
