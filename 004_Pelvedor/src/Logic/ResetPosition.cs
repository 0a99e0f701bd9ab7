using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using UIKit;
using CoreGraphics;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Resets the known position.
    /// </summary>
    internal class ResetPosition : Statement
    {
        readonly XElement xml;

        public ResetPosition(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        static int Reset(UIView view)
        {
            var count = 0;
            var scrollView = view as UIScrollView;
            if (scrollView != null)
            {
                scrollView.SetContentOffset(new CGPoint(0, 0), false);
                count++;
            }
            foreach (var subview in view.Subviews)
                count += Reset(subview);
            return count;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The scrolled content of the screen on top goes back to its start.
            var top = ApplicationContext.Navigation?.TopViewController;
            var count = 0;
            if (top != null && top.IsViewLoaded)
                count = Reset(top.View);
            callback?.Invoke(count);
        }
    }
}
