/*
 * Describes one screen background: an image address or list of addresses, a colour, a behaviour
 * and overlay settings. It builds the matching background object the first time that object is
 * read, and keeps it. The choice is fixed by the fields as they stand at that first read. Later
 * changes to the URL, colour or behaviour do not rebuild it.
 */
using UIKit;

namespace Pelvedor
{
    class BackgroundHolder
    {
        string imageUrl;
        UIColor color;
        public UIColor overlay;
        public BackgroundBehavior behavior;
        public UIColor StatusBarBackground;
        public string OverlayGradient;

        public UIColor BackgroundColor { get { return color; } }
        /// <summary>
        /// Falls back to a clear colour when no overlay colour has been set.
        /// </summary>
        public UIColor Overlay { get { return overlay ?? UIColor.Clear; } }

        bool ipadCompensation;

        /// <summary>
        /// Write-only. It only reaches an object that is already built and is a
        /// BackgroundImageView, whose container it makes stretch in width. Set before the first
        /// read of BackgroundObject, it only records the flag.
        /// </summary>
        public bool iPadCompensation
        {
            set
            {
                ipadCompensation = value;

                if (backgroundObject != null)
                {
                    if (backgroundObject is BackgroundImageView)
                    {
                        (backgroundObject as BackgroundImageView).View.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
                    }
                }
            }
        }

        public BackgroundHolder(string imageUrl, UIColor color, BackgroundBehavior behavior = BackgroundBehavior.Top)
        {
            this.imageUrl = imageUrl;
            this.color = color;
            this.behavior = behavior;
        }

        IBackgroundObject backgroundObject;

        /// <summary>
        /// The first read picks the object type and caches it, so every later read returns that
        /// same instance.
        /// </summary>
        public IBackgroundObject BackgroundObject
        {
            get
            {
                if (backgroundObject == null)
                {
                    // Without an image the background is the colour alone; a multi-view holder
                    // shows each of its comma-separated images; otherwise one image.
                    if (string.IsNullOrEmpty(imageUrl))
                    {
                        // A null colour falls back to the theme's background colour.
                        backgroundObject = new BackgroundColorView(color ?? StaticColors.TrueBackgroundColor);
                    }
                    else if (behavior == BackgroundBehavior.MultiView)
                    {
                        // Empty entries are dropped, so "a.jpg,,b.jpg," gives two pages.
                        backgroundObject = new BackgroundMultiView(imageUrl.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries), behavior);
                    }
                    else if (behavior == BackgroundBehavior.GyroScope)
                    {
                        // Receives the same comma-split, empty-free list as the multi-view case.
                        backgroundObject = new BackgroundGyroScope(imageUrl.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
                    }
                    else
                    {
                        // create background view
                        BackgroundImageView view = new BackgroundImageView(imageUrl, BackgroundColor, this);
                        backgroundObject = view;
                    }
                }

                return backgroundObject;
            }
        }
    }
}
