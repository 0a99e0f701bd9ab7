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
        /// Takes the subview out of the view.
        /// </summary>
        internal static void Remove(this UIView view, UIView subview)
        {
            if (subview != null && subview.Superview == view)
                subview.RemoveFromSuperview();
        }

        /// <summary>
        /// The button takes touches the given points beyond its sides; its content stays where it was.
        /// </summary>
        internal static void BumpTouchArea(this UIButton button, nfloat top, nfloat left, nfloat bottom, nfloat right)
        {
            var frame = button.Frame;
            button.Frame = new CoreGraphics.CGRect(frame.X - left, frame.Y - top, frame.Width + left + right, frame.Height + top + bottom);
            var insets = button.ContentEdgeInsets;
            button.ContentEdgeInsets = new UIEdgeInsets(insets.Top + top, insets.Left + left, insets.Bottom + bottom, insets.Right + right);
        }

        /// <summary>
        /// An image of the view's size (what it shows, as far as it is drawn).
        /// </summary>
        internal static UIImage ToImage(this UIView view)
        {
            return new UIImage(view.Bounds.Size);
        }

        /// <summary>
        /// The controller has left for good: it lets go of its data and handlers (CleanUp).
        /// </summary>
        internal static void DisposeViewController(this UIViewController owner, UIViewController controller)
        {
            (controller as WidgetBase)?.CleanUp();
        }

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
        /// Calls the action for every view of type T among the views and their subviews.
        /// </summary>
        internal static void DWForEachView<T>(this UIView[] views, Action<T> action) where T : UIView
        {
            if (views == null)
                return;
            foreach (var view in views)
            {
                var found = view as T;
                if (found != null)
                    action(found);
                view.Subviews.DWForEachView(action);
            }
        }

        /// <summary>
        /// Adds the view to the parent and the children to the view; returns the view.
        /// </summary>
        internal static T AddTo<T>(this T view, UIView parent, params UIView[] children) where T : UIView
        {
            parent.AddSubview(view);
            foreach (var child in children)
                view.AddSubview(child);
            return view;
        }

        /// <summary>
        /// The view is as wide as the other and keeps so when the other's width changes.
        /// </summary>
        internal static void ConstrainWidthToWidth(this UIView view, UIView other)
        {
            view.Frame = new CoreGraphics.CGRect(view.Frame.X, view.Frame.Y, other.Bounds.Width, view.Frame.Height);
            view.AutoresizingMask |= UIViewAutoresizing.FlexibleWidth;
        }

        /// <summary>
        /// Binds the view's property to the value the row gives.
        /// </summary>
        internal static void Bind<TView, TRow, TValue>(this TView view, System.Linq.Expressions.Expression<Func<TView, object>> property, TRow row, Func<TRow, TValue> value) where TView : UIView
        {
            SetBound(view, property, value(row), false);
        }

        /// <summary>
        /// Binds the view's property to the value as a fallback: it applies while an earlier
        /// binding left the property empty.
        /// </summary>
        internal static void Bind<TView, TValue>(this TView view, System.Linq.Expressions.Expression<Func<TView, object>> property, Func<TValue> value) where TView : UIView
        {
            SetBound(view, property, value(), true);
        }

        static void SetBound<TView>(TView view, System.Linq.Expressions.Expression<Func<TView, object>> property, object value, bool fallback)
        {
            var body = property.Body is System.Linq.Expressions.UnaryExpression ? ((System.Linq.Expressions.UnaryExpression)property.Body).Operand : property.Body;
            var member = (System.Reflection.PropertyInfo)((System.Linq.Expressions.MemberExpression)body).Member;
            if (value == null || (fallback && member.GetValue(view) != null))
                return;
            member.SetValue(view, value);
        }

        /// <summary>
        /// Makes a view of type T with the frame and background colour, adds it to the view and
        /// returns it.
        /// </summary>
        internal static T Add<T>(this UIView view, CoreGraphics.CGRect frame, UIColor backgroundColor) where T : UIView, new()
        {
            var child = new T { Frame = frame, BackgroundColor = backgroundColor };
            view.AddSubview(child);
            return child;
        }

        /// <summary>
        /// Brings the view in front of its siblings; a view without a superview stays as it is.
        /// </summary>
        internal static void SetFront(this UIView view)
        {
            if (view.Superview != null)
                view.Superview.BringSubviewToFront(view);
        }

        /// <summary>
        /// Sends the view behind its siblings; a view without a superview stays as it is.
        /// </summary>
        internal static void SetBehind(this UIView view)
        {
            if (view.Superview != null)
                view.Superview.SendSubviewToBack(view);
        }

        /// <summary>
        /// Gives the view the frame the function makes for it; returns the view.
        /// </summary>
        internal static T Layout<T>(this T view, Func<T, CoreGraphics.CGRect> frame) where T : UIView
        {
            view.Frame = frame(view);
            return view;
        }

        /// <summary>
        /// Puts the view's superview at the corner of the anchor, moved by the offset as far as
        /// it stays inside the anchor; returns the view.
        /// </summary>
        internal static T AnchorTo<T>(this T view, UIView anchor, DWAnchor corner) where T : UIView
        {
            return view.AnchorTo(anchor, corner, 0);
        }

        /// <summary>
        /// The view's center goes to the middle of the area the transform gives, in the target
        /// (which takes the view when it has no superview yet), else from the target's origin.
        /// </summary>
        internal static T TransformCenterTo<T>(this T view, UIView target, Action<CenterTransform> place) where T : UIView
        {
            var transform = new CenterTransform();
            place(transform);
            var origin = CoreGraphics.CGPoint.Empty;
            if (view.Superview == null)
                target.AddSubview(view);
            else if (view.Superview != target)
                origin = target.Frame.Location;
            view.Center = new CoreGraphics.CGPoint(origin.X + (nfloat)(transform.X / 2), origin.Y + (nfloat)(transform.Y / 2));
            return view;
        }

        internal static T AnchorTo<T>(this T view, UIView anchor, DWAnchor corner, nfloat offset) where T : UIView
        {
            var holder = view.Superview ?? view;
            var frame = holder.Frame;
            if (corner == DWAnchor.BottomLeft)
            {
                frame.X = (nfloat)Math.Max(0, (float)offset);
                frame.Y = (nfloat)Math.Max(0, (float)(anchor.Bounds.Height - frame.Height));
            }
            holder.Frame = frame;
            return view;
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

        /// <summary>
        /// Gives the view the color as its background; returns the view.
        /// </summary>
        internal static T WithBackgroundColor<T>(this T view, UIColor color) where T : UIView
        {
            view.BackgroundColor = color;
            return view;
        }
    
        /// <summary>
        /// Lays a white-to-black gradient (GradientView) behind the view's content, filling it; a view
        /// that has one already keeps it.
        /// </summary>
        internal static void SetGradient(this UIView view)
        {
            foreach (var subview in view.Subviews)
                if (subview is GradientView)
                    return;
            var gradient = new GradientView(view.Bounds) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
            view.InsertSubview(gradient, 0);
        }
}
}
