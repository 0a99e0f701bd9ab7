/*
 * A navigation-bar button that moves itself outward during layout when it sits near the screen
 * edge on its side. A left button whose left edge is under 10 points moves 5 points further left.
 * A right button within 10 points of the screen's right edge moves 10 points right. A button at
 * any other position is not moved.
 */
using System;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
    class DWNavigationBarButton : DWButton
    {
        readonly BarButtonPosition  _position;
        CGRect? _nudgedFrame;

        public DWNavigationBarButton(BarButtonPosition buttonPostion)
            {
                _position=buttonPostion;
            }

        public DWNavigationBarButton(BarButtonPosition buttonPostion, CGRect rectangle) : base(rectangle)
            {
                _position=buttonPostion;
            }

        public DWNavigationBarButton(BarButtonPosition buttonPosition, CGRect rectangle, Style style)
            : base(rectangle, style)
            {
                _position=buttonPosition;
            }

        protected internal DWNavigationBarButton(IntPtr ptr)
            : base(ptr)
            {
            }

        public override void LayoutSubviews()
            {
                CGRect frame=Frame;
                CGRect screenFrame=UIScreen.MainScreen.Bounds;

                // Compares the current frame with the frame this class last set, so later layout
                // passes that find the frame unchanged do not shift the button again.
                if(_nudgedFrame!=frame)
                switch(_position)
                {
                    case BarButtonPosition.Left:

                        // Example: a left button at x 4 moves to x -1, and the next pass sees its
                        // own nudged frame and leaves it.
                        if(frame.Left-10<0)//Move a button more to the left
                            _nudgedFrame=Frame=new CGRect(new CGPoint(frame.X-5, frame.Y), frame.Size);
                        break;
                    case BarButtonPosition.Right:
                        if(frame.Right+10>screenFrame.Right)//Move a button more to the right
                            _nudgedFrame=Frame=new CGRect(new CGPoint(frame.X+10, frame.Y), frame.Size);
                        break;
                }

                base.LayoutSubviews();
            }
    }
}
