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
    }
}
