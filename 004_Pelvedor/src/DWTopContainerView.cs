/*
 * A header view that holds a content view and, when it is attached to a superview, connects taps
 * on its content to navigation. MovedToSuperview goes through the subviews that are DWFrameLayout
 * cells. For each image, label or PDF view it finds, either directly in a cell or among a scroll
 * view's children, it copies the cell's AppItemContext onto that view and makes a tap navigate to
 * that context. SuggestNewTopHeight gives the height that DWTopContainer uses to size the header.
 */
using System;
using UIKit;
using System.Linq;
using CoreGraphics;
using Newtonsoft.Json;
using Foundation;

namespace Pelvedor
{
    class DWTopContainerView : UIView
    {
        private nfloat initialHeight;
        private nfloat contentHeight;
        private UIView host;
        public nfloat AdditionalTopScrollMargin;
        private bool parallax;
        private UIView _contentView;
        public bool Parallax { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { parallax = value; } }
        public UIView ContentView { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { _contentView = value; } }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DWTopContainerView(IntPtr ptr)
            : base( ptr )
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DWTopContainerView()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DWTopContainerView(CGRect rect)
            : base( rect )
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DWTopContainerView(CGRect rect, UIView content)
            : base( rect )
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void Initialize()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public override void LayoutSubviews()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void UpdateHost()
        {
        }

		/// <summary>
		/// Only forwards the new frame to the base class.
		/// </summary>
		public override CGRect Frame { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { base.Frame = value; } }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void Align()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public override void MovedToSuperview()
        {
            // The base handling runs first, and then the tap wiring below is repeated on every
            // move to a superview.
            base.MovedToSuperview();
				{
                // ToList takes a snapshot of the direct subviews of type DWFrameLayout. Subviews
                // of other types are not touched.
                var cells = this.Subviews.OfType<DWFrameLayout>().ToList();
                foreach (var cell in cells)
                {
                    // The scroll view case is checked first. A cell whose SubView is none of the
                    // four types handled here is left as it is.
                    if (cell.SubView is UIScrollView)
                    {
                        var view = cell.SubView as UIScrollView;

                        // Only direct children of the scroll view that are DWImageView are wired.
                        // Views nested deeper are not reached.
                        foreach (var child in view.Subviews)
                        {
                            if (child is DWImageView)
                            {
                                var imageView = child as DWImageView;
                                // The cell's context is copied onto the image first. The handler
                                // reads imageView.AppItemContext when the tap happens, so a
                                // context set on the image later takes precedence, and the cell's
                                // current one is used only while the image has none.
                                imageView.AppItemContext = cell.AppItemContext;

                                // OnClick is assigned rather than added to, so this replaces any
                                // handler set earlier, such as the one DWTopContainer gives each
                                // image. Repeated moves do not stack handlers.
                                imageView.OnClick = (object s, EventArgs e) =>
                                {
                                    ApplicationContext.NavigateOrPushItem(imageView.AppItemContext ?? cell.AppItemContext);
                                };
                            }
                        }
                    }
                    else if (cell.SubView is DWImageView)
                    {
                        var imageView = cell.SubView as DWImageView;
                        imageView.AppItemContext = cell.AppItemContext;

                        // Same wiring as for the images inside a scroll view, for a cell that
                        // holds a single image.
                        imageView.OnClick = (object s, EventArgs e) =>
                        {
                            ApplicationContext.NavigateOrPushItem(imageView.AppItemContext ?? cell.AppItemContext);
                        };
                    }
                    else if (cell.SubView is DWLabel)
                    {
                        var label = cell.SubView as DWLabel;
                        label.AppItemContext = cell.AppItemContext;

                        // Labels get the same context copy and tap navigation as the images.
                        label.OnClick = (object s, EventArgs e) =>
                        {
                            ApplicationContext.NavigateOrPushItem(label.AppItemContext ?? cell.AppItemContext);
                        };
                    }
                    else if (cell.SubView is PDFCrop)
                    {
                        var pdf = cell.SubView as PDFCrop;
                        pdf.AppItemContext = cell.AppItemContext;
                        // PDF views get the same context copy and tap navigation as the images.
                        pdf.OnClick = (object o, EventArgs e) =>
                        {
                            ApplicationContext.NavigateOrPushItem(pdf.AppItemContext ?? cell.AppItemContext);
                        };
                    }
                }

            }
        }

        /// <summary>
        /// The header height for the screen: 9 to 16 of its width, at most half its height.
        /// </summary>
        internal nfloat SuggestNewTopHeight(CGSize screenSize)
        {
            // For 320×568, min(180, 284) gives 180. In landscape 667×375, min(375.2, 187.5) gives
            // 187.5, so the half-height cap applies.
            return NMath.Min(screenSize.Width * 9 / 16, screenSize.Height / 2);
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void UpdateContentFrame()
        {
        }
    }
}
