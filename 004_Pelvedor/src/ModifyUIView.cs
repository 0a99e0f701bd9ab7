using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Places the views built from layout templates: adds them to their container and lays out the
    /// template a view belongs to by the layout parameters of its nodes.
    /// </summary>
    static class ModifyUIView
    {
        /// <summary>
        /// Lays out the whole template the view is part of: the outermost layout that places it
        /// (through every layout placing the one below) is measured for its width and arranged.
        /// A view outside any template layout is left as it is.
        /// </summary>
        public static void Layout(UIView view)
        {
            DWFrameLayout root = null;
            UIView current = view;
            while (current != null)
            {
                var layout = current as DWFrameLayout;
                if (layout != null)
                    root = layout;
                var parent = current.Superview as DWFrameLayout;
                if (parent == null || !IsPlacedBy(parent, current))
                    break;
                current = parent;
            }
            if (root == null)
                return;
            var param = root.Layout ?? new DWLayoutParam(SizingType.MatchParent, SizingType.WrapContent);
            var margin = param.Margin;
            var host = root.Superview;
            nfloat width;
            if (param.WidthSizing.IsConstant)
                width = param.WidthSizing.Value;
            else if (host != null && host.Bounds.Width > 0)
                width = host.Bounds.Width - margin.Left - margin.Right;
            else
                width = root.Frame.Width;
            var size = root.Measure(width, param.WidthSizing.IsWrapSize);
            nfloat height = size.Height;
            if (param.HeightSizing.IsConstant)
                height = param.HeightSizing.Value;
            else if (param.HeightSizing == SizingType.MatchParent && host != null && host.Bounds.Height > 0)
                height = host.Bounds.Height - margin.Top - margin.Bottom;
            root.Arrange(new CGRect(root.Frame.X, root.Frame.Y, size.Width, height));
        }

        static bool IsPlacedBy(DWFrameLayout parent, UIView view)
        {
            foreach (var child in parent.Controls)
                if (child.Control == view)
                    return true;
            return false;
        }

        /// <summary>
        /// Adds the view to the container unless it is already in it.
        /// </summary>
        public static void ManualAddSubview(UIView container, UIView view)
        {
            if (container == null || view == null || view.Superview == container)
                return;
            container.AddSubview(view);
        }

        /// <summary>
        /// Places the view in the container by the constraints: its margins from the container's
        /// edges, across the whole width, at the top.
        /// </summary>
        public static void SetConstraintsForChild(UIView container, UIView view, DWConstraints constraints)
        {
            if (container == null || view == null)
                return;
            constraints = constraints ?? new DWConstraints();
            var width = (nfloat)Math.Max(0, (float)(container.Bounds.Width - constraints.Left - constraints.Right));
            view.Frame = new CGRect(constraints.Left, constraints.Top, width, view.Frame.Height);
            view.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
        }
    }
}
