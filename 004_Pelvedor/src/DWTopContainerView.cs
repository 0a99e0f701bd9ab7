using System;
using UIKit;
using System.Linq;
using CoreGraphics;
using Newtonsoft.Json;
using Valvonix.Lib.Ui;
using Valvonix.Lib.Ui.Transition;
using Fusion.CrossPlatform.Layout;
using Pelvedor.DataSource;
using Foundation;
using Pelvedor.Touch;
using Drawing;

namespace Pelvedor
{
    /// <summary>
    /// Header container that holds a content view, with optional parallax and an extra top scroll
    /// margin.
    /// </summary>
    class DWTopContainerView : UIView
    {
        /// <summary>
        /// Height at creation, kept as a reference point for later height changes.
        /// </summary>
        private nfloat initialHeight;
        private nfloat contentHeight;
        private UIView host;
        /// <summary>
        /// Extra margin added above the content when scrolling.
        /// </summary>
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
		/// Setting Frame forwards to the base implementation.
		/// </summary>
		public override CGRect Frame { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { base.Frame = value; } }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void Align()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public override void MovedToSuperview()
        {
            base.MovedToSuperview();
				{
                // ToList takes a copy, so changes to Subviews during the loop do not break the
                // iteration.
                var cells = this.Subviews.OfType<DWFrameLayout>().ToList();
                foreach (var cell in cells)
                {
                    // For a scroll view only its direct DWImageView children get handlers; deeper
                    // views and other types are skipped.
                    if (cell.View is UIScrollView)
                    {
                        var view = cell.View as UIScrollView;

                        foreach (var child in view.Subviews)
                        {
                            if (child is DWImageView)
                            {
                                var imageView = child as DWImageView;
                                // The cell's context is copied to the image so the tap runs with
                                // the cell's item.
                                imageView.AppItemContext = cell.AppItemContext;

                                // Assigning OnClick replaces any earlier handler, so moving the
                                // view again does not stack calls.
                                imageView.OnClick = async (object s, EventArgs e) =>
                                {
                                    await Pelvedor.Touch.Action.Run(imageView.AppItemContext, cell.AppItemContext);
                                };
                            }
                        }
                    }
                    else if (cell.View is DWImageView)
                    {
                        var imageView = cell.View as DWImageView;
                        imageView.AppItemContext = cell.AppItemContext;

                        imageView.OnClick = async (object s, EventArgs e) =>
                        {
                            await Pelvedor.Touch.Action.Run(imageView.AppItemContext, cell.AppItemContext);
                        };
                    }
                    else if (cell.View is DWLabel)
                    {
                        var label = cell.View as DWLabel;
                        label.AppItemContext = cell.AppItemContext;

                        label.OnClick = async (object s, EventArgs e) =>
                        {
                            await Pelvedor.Touch.Action.Run(label.AppItemContext, cell.AppItemContext);
                        };
                    }
                    else if (cell.View is PDFCrop)
                    {
                        var pdf = cell.View as PDFCrop;
                        pdf.AppItemContext = cell.AppItemContext;
                        pdf.OnClick = async (object o, EventArgs e) =>
                        {
                            await Pelvedor.Touch.Action.Run(pdf.AppItemContext, cell.AppItemContext);
                        };
                    }
                }

            }
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void UpdateContentFrame()
        {
        }
    }
}
