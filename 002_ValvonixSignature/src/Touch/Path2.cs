/*
 * CGPath that implements IPath for a UIView. Moves, lines and circles are shifted by the view's
 * Bounds origin before being added, and RefreshView asks the view to redraw.
 */
using System;

using CoreGraphics;
using UIKit;

namespace Valvonix.Signature.Touch
{
    class Path2 : CGPath, IPath
    {
        readonly UIView view;
        public Path2(UIView view)
        {
            this.view = view;
        }

        public void AddCircle(nfloat x, nfloat y, nfloat p)
        {
            // The square of side 2p is centred on the shifted point, so p acts as the circle's
            // radius.
            AddEllipseInRect(new CGRect(x - p + this.view.Bounds.X, y - p + this.view.Bounds.Y, p + p, p + p));
        }

        public void LineTo(nfloat x, nfloat y)
        {
            base.AddLineToPoint(x + this.view.Bounds.X, y + this.view.Bounds.Y);
        }

        public void MoveTo(nfloat x, nfloat y)
        {
            base.MoveToPoint(x + this.view.Bounds.X, y + this.view.Bounds.Y);
        }

        public void QuadTo(nfloat xControl, nfloat yControl, nfloat x, nfloat y)
        {
            base.AddQuadCurveToPoint(xControl, yControl, x, y);
        }

        public void RefreshView()
        {
            // This only marks the view dirty; UIKit calls Draw later.
            this.view.SetNeedsDisplay();
        }
    }
}
