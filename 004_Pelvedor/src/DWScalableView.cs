using System;

using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	class DWScalableView : UIView, IDWLayout
	{
		private double heightFactor = 1.0;

		System.Action onLayoutSubViews;

		DWLayoutParam layout;

		public DWScalableView(IntPtr ptr) : base(ptr) { }
		public DWScalableView (CGRect frame) : base (frame) { }

		internal System.Action OnLayoutSubViews { set { onLayoutSubViews = value; } }

        public override void LayoutSubviews()
        {
			base.LayoutSubviews ();
			// The callback runs after the base layout, so it sees the laid-out subviews.
			if (onLayoutSubViews != null)
				onLayoutSubViews ();
		}
			
		public DWLayoutParam Layout { get { return layout; } set { layout = value; SetNeedsLayout (); } }

		/// <summary>
		/// Whether the view takes the size of what it holds.
		/// </summary>
		internal bool ResizeIfNeeded { get; set; }

		/// <summary>
		/// An image view of the size given, at the top left, loading the address (the named image
		/// of the app shows until it is loaded).
		/// </summary>
		internal DWImageView Image (string imageURL = null, int width = 0, int height = 0, string loadingImageName = null)
		{
			var image = new DWImageView (new CGRect (0, 0, width, height));
			if (loadingImageName != null)
				image.DefaultImage = UIImage.FromBundle (loadingImageName);
			image.ImageUrl = imageURL;
			AddSubview (image);
			if (ResizeIfNeeded)
				Frame = new CGRect (Frame.X, Frame.Y, (nfloat)Math.Max ((float)Frame.Width, width), (nfloat)Math.Max ((float)Frame.Height, height));
			return image;
		}
	}
}
