using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Places a subview within its container: centred, or just before another subview.
    /// </summary>
    internal static class ViewPlacementExtensions
    {
        /// <summary>
        /// Centres the view in the container at the size its content needs, at most the
        /// container's; a null view is left alone.
        /// </summary>
        internal static void PlaceAtCenter(this UIView container, UIView view)
        {
            if (view == null)
                return;
            var bounds = container.Bounds;
            var size = view.SizeThatFits(bounds.Size);
            var width = (nfloat)Math.Min((double)size.Width, (double)bounds.Width);
            var height = (nfloat)Math.Min((double)size.Height, (double)bounds.Height);
            view.Frame = new CGRect((bounds.Width - width) / 2, (bounds.Height - height) / 2, width, height);
        }

        /// <summary>
        /// Places the view, centred vertically, with its right edge 8 points left of the anchor;
        /// without an anchor it is centred.
        /// </summary>
        internal static void PlaceBeforeLeftOf(this UIView container, UIView view, UIView anchor)
        {
            if (view == null)
                return;
            if (anchor == null)
            {
                container.PlaceAtCenter(view);
                return;
            }
            var bounds = container.Bounds;
            var size = view.SizeThatFits(bounds.Size);
            var width = (nfloat)Math.Min((double)size.Width, Math.Max(0, (double)(anchor.Frame.X - 8)));
            var height = (nfloat)Math.Min((double)size.Height, (double)bounds.Height);
            view.Frame = new CGRect(anchor.Frame.X - 8 - width, (bounds.Height - height) / 2, width, height);
        }

        /// <summary>
        /// Puts the point the view is scaled and turned about at the given anchor of the view.
        /// </summary>
        internal static T TransformOrigin<T>(this T view, DWAnchor anchor) where T : UIView
        {
            switch (anchor)
            {
                case DWAnchor.BottomLeft:
                    view.Layer.AnchorPoint = new CGPoint(0, 1);
                    break;
                case DWAnchor.MiddleCenter:
                    view.Layer.AnchorPoint = new CGPoint(0.5, 0.5);
                    break;
                case DWAnchor.TopLeft:
                    view.Layer.AnchorPoint = new CGPoint(0, 0);
                    break;
            }
            return view;
        }

        /// <summary>
        /// Moves the view by the amount, across (the default) or down.
        /// </summary>
        internal static void DWMoveViewBy(this UIView view, nfloat amount, Direction direction = Direction.Horizontal)
        {
            var frame = view.Frame;
            if (direction == Direction.Vertical)
                frame.Y += amount;
            else
                frame.X += amount;
            view.Frame = frame;
        }

        /// <summary>
        /// Places the view so that its anchor corner lies on the given corner of the other view
        /// (its bounds when it holds the view, else its frame), moved down by the offset.
        /// </summary>
        internal static void DWAnchorOnView(this UIView view, UIView on, DWAnchor viewAnchor, DWAnchor onAnchor, nfloat offset)
        {
            var onRect = view.Superview == on ? on.Bounds : on.Frame;
            var point = AnchorPointOf(onRect, onAnchor);
            var own = AnchorPointOf(new CGRect(0, 0, view.Frame.Width, view.Frame.Height), viewAnchor);
            view.Frame = new CGRect(point.X - own.X, point.Y - own.Y + offset, view.Frame.Width, view.Frame.Height);
        }

        static CGPoint AnchorPointOf(CGRect rect, DWAnchor anchor)
        {
            switch (anchor)
            {
                case DWAnchor.BottomLeft:
                    return new CGPoint(rect.X, rect.Bottom);
                case DWAnchor.MiddleCenter:
                    return new CGPoint(rect.GetMidX(), rect.GetMidY());
                default:
                    return new CGPoint(rect.X, rect.Y);
            }
        }

        /// <summary>
        /// Sets the view's width and height; a null keeps that one as it is.
        /// </summary>
        internal static void Size(this UIView view, nfloat? width, nfloat? height)
        {
            var frame = view.Frame;
            view.Frame = new CGRect(frame.X, frame.Y, width ?? frame.Width, height ?? frame.Height);
        }

        /// <summary>
        /// The size of the text in the view's font (a label's own, else the system font).
        /// </summary>
        /// <summary>
        /// The size of the text in the view's font, for the screen size category given (-1: the
        /// smallest; the font as it is otherwise).
        /// </summary>
        internal static CGSize StringSize(this UIView view, string text, float screenSizeCategory)
        {
            var size = view.StringSize(text);
            return screenSizeCategory < 0 ? new CGSize(size.Width * 0.9f, size.Height * 0.9f) : size;
        }

        /// <summary>
        /// The size of the text in the label's font when wrapped at the width.
        /// </summary>
        internal static CGSize BreakStringSize(this UILabel label, string text, nfloat width)
        {
            var line = label.StringSize(text);
            var lines = width <= 0 ? 1 : Math.Max(1, Math.Ceiling((double)(line.Width / width)));
            return new CGSize(width, line.Height * (nfloat)lines);
        }

        internal static CGSize StringSize(this UIView view, string text)
        {
            var label = view as UILabel;
            return view.StringSize(text, label != null && label.Font != null ? label.Font : UIFont.SystemFontOfSize(UIFont.SystemFontSize));
        }

        /// <summary>
        /// Calls the action for each direct subview of type T.
        /// </summary>
        internal static void ForEachSubview<T>(this UIView view, Action<T> action) where T : UIView
        {
            foreach (var subview in view.Subviews)
            {
                var t = subview as T;
                if (t != null)
                    action(t);
            }
        }

        /// <summary>
        /// Makes a subview of the kind at the frame and adds it: a label shows the content as its text (in the
        /// colour, alignment and font given), an image view the bundle's image the content names.
        /// </summary>
        internal static T Add<T>(this UIView container, CGRect frame, string content, UIColor color = null, UITextAlignment alignment = UITextAlignment.Left, UIFont font = null) where T : UIView, new()
        {
            var view = new T { Frame = frame };
            var label = view as UILabel;
            if (label != null)
            {
                label.Text = content;
                label.TextAlignment = alignment;
                if (color != null)
                    label.TextColor = color;
                if (font != null)
                    label.Font = font;
            }
            var image = view as UIImageView;
            if (image != null)
                image.Image = UIImage.FromBundle(content);
            container.AddSubview(view);
            return view;
        }
    }
}
