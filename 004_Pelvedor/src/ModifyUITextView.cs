using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Sizes a read-only text view of a template to its text.
    /// </summary>
    static class ModifyUITextView
    {
        /// <summary>
        /// The text view takes the height its text needs at its width, and its template is laid
        /// out again.
        /// </summary>
        public static void Layout(UITextView view)
        {
            if (view == null)
                return;
            var size = view.SizeThatFits(new CGSize(view.Frame.Width, 0));
            view.Frame = new CGRect(view.Frame.X, view.Frame.Y, view.Frame.Width, size.Height);
            ModifyUIView.Layout(view);
        }
    }
}
