using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using UIKit;

namespace Valvonix.Signature.Touch
{
    partial class TouchEvent : ITouchEvent
    {
        private readonly NSSet touches;
        private readonly UIView view;
        private TouchAction action;

        public TouchAction Action
        {
            set
            {
                action = value;
            }
        }

        TouchAction ITouchEvent.Action
        {
            get
            {
                return action;
            }
        }

        /// <summary>
        /// GetSpline is defined in another part of this partial class; the result is built from the
        /// same touch set used for X and Y.
        /// </summary>
        public IEnumerable<Point> TouchHistory
        {
            get
            {
                return GetSpline(touches);
            }
        }

        /// <summary>
        /// Lazily re-enumerated on each read, so X and Y each query the touch locations again.
        /// Subtracting the bounds origin undoes the offset Path2 adds back.
        /// </summary>
        private IEnumerable<Point> TouchPoints
        {
            get
            {
                foreach (UITouch touch in this.touches)
                {
                    var touchPoint = touch.LocationInView(this.view);
                    yield return new Point(
                        touchPoint.X - this.view.Bounds.X,
                        touchPoint.Y - this.view.Bounds.Y);
                }
            }
        }

        /// <summary>
        /// With several fingers down, the reported position is their average, so multi-touch draws
        /// one line between the fingers.
        /// </summary>
        public nfloat X
        {
            get
            {
                return (nfloat)this.TouchPoints.Average(p => p.X);
            }
        }

        public nfloat Y
        {
            get
            {
                return (nfloat)this.TouchPoints.Average(p => p.Y);
            }
        }

        public TouchEvent(TouchAction action, NSSet touches, UIView view)
        {
            this.action = action;
            this.touches = touches;
            this.view = view;
        }
    }
}
