using System;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
    /// <summary>
    /// The bar shown at the edge of a scroll view that is scrolled past its content; it is as wide as
    /// the distance past the edge and goes away once the scroll view is back within its content.
    /// </summary>
    class DWScrollViewIndicator
    {
        UIScrollView scrollView;
        UIView bar;
        DWScrollViewDirections direction;

        /// <summary>
        /// True while the bar is on show.
        /// </summary>
        public bool Running
        {
            get { return bar != null && bar.Superview != null; }
        }

        public void Init(UIScrollView scrollView)
        {
            this.scrollView = scrollView;
            bar = new UIView(new CGRect(0, 0, 0, scrollView.Frame.Height)) { BackgroundColor = UIColor.LightGray, Alpha = 0.5f, UserInteractionEnabled = false };
            scrollView.AddSubview(bar);
        }

        public void UpdateDirection(DWScrollViewDirections direction)
        {
            this.direction = direction;
        }

        /// <summary>
        /// Places the bar over the part scrolled past the content: before it for a negative offset,
        /// after it for an offset past the last page; within the content the bar is taken away.
        /// </summary>
        public void UpdateXValue(nfloat x, nfloat contentWidth)
        {
            if (bar == null)
                return;
            nfloat width = scrollView.Frame.Width;
            if (x < 0)
                bar.Frame = new CGRect(x, 0, -x, scrollView.Frame.Height);
            else if (x > contentWidth - width)
                bar.Frame = new CGRect(contentWidth, 0, x - (contentWidth - width), scrollView.Frame.Height);
            else
            {
                bar.RemoveFromSuperview();
                return;
            }
            if (bar.Superview == null)
                scrollView.AddSubview(bar);
        }
    }
}
