using System;
using UIKit;

namespace Pelvedor.Controls
{
    internal static class UIViewExtensions
    {
        /// <summary>
        /// Runs the animation on the view over the given seconds; completion, when given, runs once
        /// it has finished.
        /// </summary>
        internal static void AnimateWithDuration(this UIView view, double duration, Action animation, Action completion = null)
        {
            UIView.Animate(duration, animation, completion);
        }

        /// <summary>
        /// Runs the action on the main thread, where a view may be changed.
        /// </summary>
        internal static void DispatchOnUIThread(this UIView view, Action action)
        {
            view.InvokeOnMainThread(action);
        }

        /// <summary>
        /// Lays the view and its subviews out again.
        /// </summary>
        internal static void Reload(this UIView view)
        {
            view.SetNeedsLayout();
            view.LayoutIfNeeded();
        }

        /// <summary>
        /// A plain view filling the view, added on top of it; layout, when given, gets it to size
        /// it.
        /// </summary>
        internal static UIView SimpleView(this UIView view, Action<UIView> layout = null)
        {
            var simple = new UIView(view.Bounds) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
            view.AddSubview(simple);
            if (layout != null)
                layout(simple);
            return simple;
        }

        /// <summary>
        /// A large spinning activity indicator in the middle of the view, in a square of the height.
        /// </summary>
        internal static UIActivityIndicatorView ActivityIndicator(this UIView view, nfloat height)
        {
            var indicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.WhiteLarge) {
                Frame = new CoreGraphics.CGRect((view.Bounds.Width - height) / 2, (view.Bounds.Height - height) / 2, height, height),
                HidesWhenStopped = true
            };
            view.AddSubview(indicator);
            indicator.StartAnimating();
            return indicator;
        }

        /// <summary>
        /// The view is marked with the numbered set of constraints of the theme it takes (its Tag).
        /// </summary>
        internal static void AddConstraint(this UIView view, string constraintSet)
        {
            int number;
            if (int.TryParse(constraintSet, out number))
                view.Tag = number;
        }
    }
}
