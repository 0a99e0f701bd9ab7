using UIKit;
using CoreGraphics;

namespace Pelvedor
{
    /// <summary>
    /// Screen and colour facts shared by the themed views.
    /// </summary>
    class DWTheme
    {
        static readonly DWTheme instance = new DWTheme();

        public static DWTheme Instance { get { return instance; } }

        /// <summary>
        /// The status bar colour over a background of several images: black, readable on most
        /// pictures.
        /// </summary>
        public static UIColor ContrastColor { get { return UIColor.Black; } }

        /// <summary>
        /// The screen size last used to lay out the background.
        /// </summary>
        public CGSize ScreenSize { get; set; }

        public static CGSize GetScreenSize()
        {
            return UIScreen.MainScreen.Bounds.Size;
        }

        /// <summary>
        /// The colour that goes with an image view: its background colour, or clear when there is
        /// no view or colour. With opaque set, a clear result becomes black.
        /// </summary>
        public static UIColor ColorForImage(DWImageView imageView, bool opaque)
        {
            var color = imageView == null ? null : imageView.BackgroundColor;
            if (color == null)
                color = UIColor.Clear;
            if (opaque && color == UIColor.Clear)
                color = UIColor.Black;
            return color;
        }
    }
}
