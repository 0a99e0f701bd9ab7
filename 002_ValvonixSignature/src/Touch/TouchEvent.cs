/*
 * Adapts a UIKit touch set to ITouchEvent and converts locations to view-local coordinates by
 * subtracting the view's Bounds origin, the reverse of the shift Path2 adds. X and Y average every
 * touch in the set. TouchHistory interpolates each touch's movement since its previous location.
 * Every value is computed from the stored touches on each read; nothing is cached.
 */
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

        /// <summary>
        /// The getter exists only through the interface, so code holding a TouchEvent can set the
        /// action but not read it.
        /// </summary>
        TouchAction ITouchEvent.Action
        {
            get
            {
                return action;
            }
        }

        /// <summary>
        /// Built from the same touch set used for X and Y.
        /// </summary>
        public IEnumerable<Point> TouchHistory
        {
            get
            {
                return GetSpline(touches);
            }
        }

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

        public nfloat X
        {
            get
            {
                // With two touches at x 10 and 30 this gives 20. An empty touch set makes Average
                // throw.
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

        /// <summary>
        /// The points each touch passed since the previous event: from its previous location up to,
        /// not including, its current one, one point per stroke-width step, in view-local space.
        /// </summary>
        private IEnumerable<Point> GetSpline(NSSet touches)
        {
            foreach (UITouch touch in touches)
            {
                var from = touch.PreviousLocationInView(this.view);
                var to = touch.LocationInView(this.view);
                var dx = to.X - from.X;
                var dy = to.Y - from.Y;
                // One step per 3 points of distance, truncated and never below 1. A 10-point move
                // gives 3 steps, at 0, 1/3 and 2/3 of the way. A touch that did not move yields
                // its previous location once.
                var steps = Math.Max(1, (int)(Math.Sqrt(dx * dx + dy * dy) / 3));
                for (var i = 0; i < steps; i++)
                {
                    yield return new Point(
                        from.X + dx * i / steps - this.view.Bounds.X,
                        from.Y + dy * i / steps - this.view.Bounds.Y);
                }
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
