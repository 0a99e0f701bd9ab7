/*
 * Places background objects into a host view, which is either a controller's view or a view given
 * directly. AddBackground replaces the current background, loads the new one and, once it is
 * ready, shows it and disposes another subview, with or without a fade. The SetBackground
 * overloads lead into AddBackground, optionally add an overlay, and record the device orientation.
 * ViewDidRotate compares against that recorded orientation to decide whether to set the background
 * again. The static AnimationDuration is shared with the background objects' own fades and slides.
 */
using System;
using System.Drawing;
using System.Linq;

using Foundation;
using UIKit;
using CoreAnimation;
using CoreGraphics;

namespace Pelvedor
{
    class BackgroundManager : UIView, ICanUnwireEvents
    {
        /// <summary>
        /// Orientation recorded by the last SetBackground; ViewDidRotate compares the current
        /// orientation with it.
        /// </summary>
        bool lastUpdateIsPortrait;
        /// <summary>
        /// Fade and slide length in seconds, also used by BackgroundImageView and
        /// BackgroundMultiView.
        /// </summary>
        internal static float AnimationDuration = .35f;

        BackgroundHolder globalBackground;
        BackgroundHolder overlayBackground;
        int extraBackgroundOffset;
        static bool oldPositioningBackground;
        public static UIColor _statusBarBackground;
        
        public static UIColor StatusBarBackground { get { return _statusBarBackground; } private set { _statusBarBackground = value; } }
        
        public static bool FadeInEnabled { set { fadeInEnable = value; } }
        static bool fadeInEnable;
        UIViewController viewControlller;
        UIView _view;
        /// <summary>
        /// The controller's view when one was given, otherwise the stored view, so InitByView has
        /// no effect on a controller-built manager.
        /// </summary>
        UIView view
        {
            get
            {
                return viewControlller != null ? viewControlller.View : _view;
            }
        }

        public virtual void DoUnwireEvents()
        {
        }

        /// <summary>
        /// Searches this manager's own subviews for the first one that is visible and not
        /// clear-coloured; returns null when there is none.
        /// </summary>
        public UIView ActiveBackground
        {
            get
            {
                foreach (var v in this.Subviews)
                {
                    if (v.Hidden == false && v.BackgroundColor != UIColor.Clear)
                    {
                        return v;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Prefers the global background over the overlay one. For a BackgroundMultiView the call
        /// slides to the next page.
        /// </summary>
        public void DoSlideAnimation()
        {
            BackgroundHolder active;
            if (globalBackground != null)
            {
                active = globalBackground;
            }
            else
            {
                active = overlayBackground;
            }

            if (active != null)
            {
                if (active.BackgroundObject != null)
                {
                    active.BackgroundObject.DoeAnimatie();
                }
            }
        }

        public BackgroundManager(UIViewController viewControlller)
        {
            this.viewControlller = viewControlller;
            // Reading the controller's View makes UIKit load it, so the view exists from here on.
            view.Opaque = true;
        }

        public BackgroundManager(UIView view)
        {
            this.viewControlller = null;
            this._view = view;

            view.Opaque = true;
        }

        /// <summary>
        /// The theme value (image name) of the background last set through the theme.
        /// </summary>
        internal string ImageValue { get; set; }

        public void InitByView(UIView view)
        {
            this._view = view;
        }

        /// <summary>
        /// When the host's first subview has a coloured background, adds a transparent layer 2
        /// points high and size wide at the host's bottom-right edge. For example, size 40 on a
        /// 320x568 view gives x 280, y 568. The layer gets the overlay colour and a clear-to-colour
        /// gradient only when the host is wider than the screen. Otherwise it adds a plain subview
        /// in the top colour, which is clear, and makes both views resize.
        /// </summary>
        void AddBackgroundOverlay(UIView view, CGRect rect, UIColor color, string gradient, out UIColor topColor)
        {
            int size =  DWAppConfiguration.OverlayedSize;

            // Reports the first subview's colour through topColor, or clear when the host has no
            // subviews.
            topColor = view.Subviews.Length > 0 ? view.Subviews[0].BackgroundColor : UIColor.Clear;

            if (topColor != UIColor.Clear)
            {
                var gradientBackgroundImageDepth = new CALayer
                {
					BackgroundColor = new CGColor(0, 0, 0, 0),
                    Frame = new CGRect(view.Frame.Size.Width - size, view.Frame.Size.Height, size, 2),
                    MasksToBounds = true
                };
                 view.Layer.AddSublayer(gradientBackgroundImageDepth);
                if (view.Frame.Size.Width > UIScreen.MainScreen.Bounds.Width)
                    gradientBackgroundImageDepth.BackgroundColor = color.CGColor;

                var gradientMaskImageDepthShiner = new CAGradientLayer
                {
					BackgroundColor = new CGColor (0, 0, 0, 0),
                    Frame= new CGRect(0,UIScreen.MainScreen.Bounds.Height/3,size,size),
                    MasksToBounds = true,

                    StartPoint = new CGPoint(0, .5),
                    EndPoint = new CGPoint(1, .5),
                    Colors = new CGColor[] { UIColor.Clear.CGColor, color.CGColor }
                };
                if (view.Frame.Size.Width > UIScreen.MainScreen.Bounds.Width)
                    gradientBackgroundImageDepth.AddSublayer(gradientMaskImageDepthShiner);
                
            }
            else
            {
                color = topColor;
                UIView overlay = new UIView();
                overlay.BackgroundColor = color;
                overlay.Frame = new CGRect(view.Frame.Width - size , view.Frame.Height, size, 2);
                // The chained assignment also changes the host view's own autoresizing mask.
                overlay.AutoresizingMask = view.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight;
                view.AutoresizesSubviews = true;

                view.AddSubview(overlay);
            }
        }

        public void AddBackground(BackgroundHolder bh, bool animate, CGRect rect)
        {
            // The previous holder is captured before it is replaced, because the ready callback
            // compares behaviours.
            BackgroundHolder previousBg = globalBackground;
            globalBackground = bh;
            IBackgroundObject bg = bh.BackgroundObject;

            // The host is cleared so that the loaded background shows through.
            view.BackgroundColor = UIColor.Clear;
            
            bg.Load(rect, () =>
            {
                bg.Appear(true);
                bool toAnimate = true;

                // Animates unless both the previous and new holders share a behaviour other than
                // MultiView. No previous background, or Top to MultiView, fades; Top to Top
                // switches at once. The animate argument plays no part in this choice.
                if (previousBg == null || previousBg.behavior != BackgroundBehavior.MultiView)
                {
                    if (previousBg != null)
                    {
                        if (previousBg.behavior == globalBackground.behavior && globalBackground.behavior != BackgroundBehavior.MultiView)
                        {
                            toAnimate = false;
                        }
                    }
                }

                Action animation = () =>
                {
                    bg.View.Alpha = 1;
                };

                Action action = () =>
                {
                    // After the new view is fully shown, the first other subview of this manager
                    // is handed to DisposeWhenInactive.
                    Subviews.FirstOrDefault(v => v != bg.View)?.DisposeWhenInactive();
                };

                if (toAnimate)
                {
                    UIView.Animate(AnimationDuration, animation, action);
                }
                else
                {
                    animation();
                    action();
                }
            });
            // Added after Load because Load builds the view; the ready callback may run later.
            view.AddSubview(bg.View);
        }

        public void AddBackground(BackgroundHolder bh, bool animate)
        {
            CGRect frame;
            if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad)
            {
                CGSize screenSize = DWTheme.GetScreenSize();
                var systemVersion = UIDevice.CurrentDevice.SystemVersion;
                // Reads the major version from a string such as "9.3": the first dot is at index
                // 1, which gives 9. A version with no dot makes Substring throw.
                int major = int.Parse(systemVersion.Substring(0, systemVersion.IndexOf(".")));
                if (major >= 7)
                {
                    frame = new CGRect(0, 0, screenSize.Width, screenSize.Height);
                }
                else 
                {
                    frame = new CGRect(0, 0, screenSize.Width, screenSize.Height);
                }

                // Stores the iPad screen size in the shared theme.
                DWTheme.Instance.ScreenSize = screenSize;
            }
            else
            {
                // On an iPhone, this will always be Fullscreen
                frame = view.Frame;
            }
            AddBackground(bh, animate, frame);
        }

        /// <summary>
        /// Moves the active background behind its siblings so that content draws above it.
        /// </summary>
        public void EnsureBackgroundOnBottom()
        {
            if (ActiveBackground != null)
            {
                ActiveBackground.Superview.SendSubviewToBack(ActiveBackground);
            }
        }

        /// <summary>
        /// A null holder is ignored. The overlay is added only when an overlay holder is set, and
        /// its out colour is not used.
        /// </summary>
        public void SetBackground(BackgroundHolder b, bool animated)
        {
            if (b == null)
            {
                return;
            }

            AddBackground(b, animated, view.Frame);

            if (overlayBackground != null)
            {
                UIColor overlayColor;
                AddBackgroundOverlay(view, view.Frame, overlayBackground.BackgroundColor, overlayBackground.OverlayGradient, out overlayColor);
            }

            lastUpdateIsPortrait = UIDevice.CurrentDevice.Orientation.IsPortrait();
        }
        
        /// <summary>
        /// The rect argument is not passed on; the host view's frame is used instead.
        /// </summary>
        public void SetBackground(ApplicationItem appItem, CGRect rect, bool animated = true)
        {
            if (appItem == null)
            {
                return;
            }

            SetBackground(appItem.BackgroundHolder, animated);
        }

        /// <summary>
        /// Reloads the overlay background, or else the global one, with each DWImageView subview's
        /// frame. A background must already be set, or the BackgroundObject read fails. After a
        /// portrait-landscape flip, it sets the application item's background again. With no
        /// DWImageView subviews, nothing is reloaded or reset.
        /// </summary>
        public void ViewDidRotate(ApplicationItem appItem)
        {
            bool imageSwitchTriggered = false;
            foreach (var subview in Subviews.Where(v => v is DWImageView))
            {
                IBackgroundObject bg;
                if (overlayBackground != null)
                {
                    // Delegate to overlayBackgroundView
                    bg = overlayBackground.BackgroundObject;
                }
                else
                {
                    // Delegate to globalBackgroundView
                    bg = globalBackground.BackgroundObject;
                }

                bg.Load(subview.Frame, null);
                // True when the current orientation differs from the one recorded at the last
                // SetBackground.
                imageSwitchTriggered |= (!lastUpdateIsPortrait && UIDevice.CurrentDevice.Orientation.IsPortrait()) || (lastUpdateIsPortrait && !UIDevice.CurrentDevice.Orientation.IsPortrait());
            }

            // Update the orientation
            lastUpdateIsPortrait = UIDevice.CurrentDevice.Orientation.IsPortrait();

            // If the image was switched, we should reset the size.
            if (imageSwitchTriggered)
            {
                SetBackground(appItem);
            }
        }
        
        public void SetBackground(ApplicationItem appItem, bool animated = true)
        {
            SetBackground(appItem, view.Frame, animated);
        }
    }
}
