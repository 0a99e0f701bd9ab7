using System;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Walks and clears the view tree.
    /// </summary>
    internal static class ViewTreeExtensions
    {
        /// <summary>
        /// The outermost view of type T from this view up through its superviews, the view itself
        /// included; null when there is none.
        /// </summary>
        internal static T TopMostParent<T>(this UIView view) where T : class
        {
            T found = null;
            for (var v = view; v != null; v = v.Superview)
            {
                var t = v as T;
                if (t != null)
                    found = t;
            }
            return found;
        }

        /// <summary>
        /// The nearest superview of type T, the view itself not included; null when there is none.
        /// </summary>
        internal static T FindNextSuperView<T>(this UIView view) where T : class
        {
            for (var v = view.Superview; v != null; v = v.Superview)
            {
                var t = v as T;
                if (t != null)
                    return t;
            }
            return null;
        }

        /// <summary>
        /// Makes subview fill the view: it takes the view's bounds and keeps filling them as the
        /// view is resized.
        /// </summary>
        internal static void AlignFullyWithSuperview(this UIView view, UIView subview)
        {
            subview.Frame = view.Bounds;
            subview.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight;
        }

        /// <summary>
        /// The last superview up the chain, or the view itself when it has none.
        /// </summary>
        internal static UIView TopSuperview(this UIView view)
        {
            var top = view;
            while (top.Superview != null)
                top = top.Superview;
            return top;
        }

        /// <summary>
        /// True when the view hangs in a window, so it is on screen.
        /// </summary>
        internal static bool IsShowingOnHost(this UIView view)
        {
            return view.TopSuperview() is UIWindow;
        }

        /// <summary>
        /// Removes every subview; Subviews is a copy, so removing does not disturb the loop.
        /// </summary>
        internal static void ClearSubviews(this UIView view)
        {
            foreach (var subview in view.Subviews)
                subview.RemoveFromSuperview();
        }

        /// <summary>
        /// Takes a view out of its superview and disposes it; other objects are disposed.
        /// </summary>
        internal static void DisposeWhenInactive(this IDisposable item)
        {
            var view = item as UIView;
            if (view != null && view.Superview != null)
                view.RemoveFromSuperview();
            item.Dispose();
        }

        /// <summary>
        /// An image view of the view's size that shows a snapshot of it.
        /// </summary>
        internal static UIImageView ToImageView(this UIView view)
        {
            UIGraphics.BeginImageContextWithOptions(view.Bounds.Size, false, 0);
            view.Layer.RenderInContext(UIGraphics.GetCurrentContext());
            var image = UIGraphics.GetImageFromCurrentImageContext();
            UIGraphics.EndImageContext();
            return new UIImageView(view.Bounds) { Image = image };
        }
    }
}
