/*
 * Parallax container: on each layout it sizes its content view to its own frame enlarged by
 * factor, and shifts it in proportion to where its top sits within the height of the enclosing
 * DWScrollView. The scroll view is found during Draw, so any layout before the first draw only
 * enlarges the content.
 */
using System;
using UIKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace Pelvedor
{
    /// <summary>
    /// Shifts and enlarges the content view depending on where this view sits inside the nearest
    /// DWScrollView, which gives a depth effect while scrolling.
    /// </summary>
    class ParallaxView : UIView, IDWLayout
    {
        UIView host;
        nfloat hostHeight;
        /// <summary>
        /// Fraction of extra size and of shift; 0.5 unless a value is given.
        /// </summary>
        nfloat factor;
        UIView _contentView;
        DWLayoutParam _layout;

        public UIView ContentView { set { _contentView = value; } }

        #region Constructors

        public ParallaxView() : base()
        {
            Initialize();
        }


        public ParallaxView(CGRect rect) : base(rect)
        {
            Initialize();
        }

        public ParallaxView(IntPtr ptr) : base(ptr)
        {
            Initialize();
        }

        /// <summary>
        /// Initialize runs first through this(), so the given factor replaces the default.
        /// </summary>
        public ParallaxView(UIView content, float factor) : this()
        {
            ContentView = content;
            this.factor = factor;
        }
        #endregion

        void Initialize()
        {
            hostHeight = 0;
            factor = 0.5f;
        }

        public override void Draw(CGRect rect)
        {
            // The host is searched for only until a DWScrollView is found, and is then kept.
            if (!(host is DWScrollView))
            {
                UpdateHost();
            }
            base.Draw(rect);
        }

        void UpdateHost()
        {
            host = this.FindNextSuperView<DWScrollView>();
            if (host != null)
            {
                hostHeight = host.Frame.Height;
            }

        }

        void LayoutContent()
        {
            if (_contentView != null)
            {
                var rect = _contentView.Frame;
                rect.Location = Frame.Location;
                rect.Size = Frame.Size;
                nfloat q = 0;
                if (host != null)
                {
                    hostHeight = host.Frame.Height;
                    // A zero height leaves q at 0 and avoids dividing by zero.
                    if (hostHeight > 0)
                    {
                        // Example: hostHeight 600 and Top 150 give q = -0.25; with factor 0.5, a
                        // 200 by 100 content moves by +25, +12.5 and grows to 300 by 150. At Top
                        // 300, q is 0 and only the size changes.
                        q = (Frame.Top / hostHeight) - 0.5f;
                    }
                }

                rect.Location = new CGPoint(rect.X - (q * rect.Width * factor), rect.Y - (q * rect.Height * factor));
                rect.Width *= 1 + factor;
                rect.Height *= 1 + factor;

                _contentView.Frame = rect;
            }
        }

        public override void LayoutSubviews()
        {
            Align();
            LayoutContent();
        }
        void Align()
        {
        }

        public DWLayoutParam Layout { get { return _layout; } set { _layout = value; } }
    }
}
