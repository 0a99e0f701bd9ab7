using System;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Large, scrollable image view. These properties only store values.
	/// </summary>
	class DWImageViewLarge : UIImageScrollView
	{

		public bool ShowDefaultImage { set; private get;}

		public bool ShowActivityIndicator { private get; set;}
		public string ImageUrl { private get; set; }

		public DWImageViewLarge () : base()
		{
			Initialize ();
		}

		public DWImageViewLarge (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		public DWImageViewLarge (CoreGraphics.CGRect rect) : base(rect)
		{
			Initialize ();
		}

		public DWImageViewLarge (IntPtr handle) : base(handle)
		{
			Initialize ();
		}

		/// <summary>
		/// Drops the tap handlers before disposing, so they no longer hold on to their targets.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			OnSingleTap = null;
			OnDoubleTap = null;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Raised on a single tap on the image, and on a double tap that the zoom does not take.
		/// </summary>
		internal event EventHandler OnSingleTap;
		internal event EventHandler OnDoubleTap;

		private void Initialize()
		{
			var singleTap = new UITapGestureRecognizer (() => {
				var handler = OnSingleTap;
				if (handler != null)
					handler (this, EventArgs.Empty);
			});
			AddGestureRecognizer (singleTap);
			OnDoubleTouchFallBack += (s, e) => {
				var handler = OnDoubleTap;
				if (handler != null)
					handler (this, e);
			};
		}

		DWImageView loader;

		/// <summary>
		/// A large view of the image at the url, in the frame given; the image is shown when it has
		/// loaded.
		/// </summary>
		internal DWImageViewLarge (string imageUrl, FadeOptions fadeOptions, CoreGraphics.CGRect rect) : this (rect)
		{
			ImageUrl = imageUrl;
			loader = new DWImageView (imageUrl, false, (sender, hasImage) => {
				if (hasImage && loader != null && loader.Image != null)
					Image = loader.Image;
			});
		}

		/// <summary>
		/// The image shown.
		/// </summary>
		internal UIImage Image {
			get { return ImageView.Image; }
			set { ImageView.Image = value; }
		}

		/// <summary>
		/// A large view of the image at the url, sized to hold the image in the size given.
		/// </summary>
		internal DWImageViewLarge (string imageUrl, CoreGraphics.CGSize size) : this (imageUrl, FadeOptions.Always, new CoreGraphics.CGRect (CoreGraphics.CGPoint.Empty, size))
		{
		}
	}
}
