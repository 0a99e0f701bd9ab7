/*
 * Platform-neutral touch input: an action kind, the current position, and intermediate points
 * along the movement.
 */
using System;
using System.Collections.Generic;

namespace Valvonix.Signature
{
    enum TouchAction
    {
        Down=0,
        Up=1,
        Move=2,
    }

    interface ITouchEvent
    {
        TouchAction Action { get; }
        IEnumerable<Point> TouchHistory { get; }
        nfloat X { get; }
        nfloat Y { get; }
    }
}
