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
    }
}
