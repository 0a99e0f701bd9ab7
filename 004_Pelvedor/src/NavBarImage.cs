/*
 * Shows a bundled image centred at the top of the screen, through a DWImageView loading the same
 * name. The view takes the image's size and is placed at half the screen width minus half the
 * image width, e.g. a 100 pt image on a 375 pt screen at X 137.5. When the loader reports an
 * image, OnImageChanged refits it to the view's height and centres it.
 */
using System;
using UIKit;
using CoreGraphics;
using Foundation;

namespace Pelvedor
{
	class NavBarImage : UIView
	{
		public NavBarImage (IntPtr ptr) : base (ptr)
		{
			
		}

		void OnImageChanged(object sender, bool hasImage)
		{
			if(hasImage)
			{
				foreach (var imageView in Subviews) {
					if (imageView is DWImageView) {
						if ((imageView as DWImageView).Image is UIImage) {
							var size = (imageView as DWImageView).Image.Size;
							// Scaled to the view's height, then halved, e.g. height 44 and an
							// image of 200×88 give a ratio of 0.5 and a 50×22 frame.
							var scaleRatio = this.Frame.Height / size.Height;
							var scaledSize = new CGSize (size.Width / 2 * scaleRatio, size.Height / 2 * scaleRatio);
							imageView.Frame = new CGRect ((this.Frame.Width / 2) - (scaledSize.Width / 2), 0, scaledSize.Width, scaledSize.Height);
						}
					}
				}
			}
		}

		public NavBarImage (string image)
		{
			var img = UIImage.FromBundle (image); 
			this.Frame = new CGRect (new CGPoint (UIScreen.MainScreen.Bounds.Width / 2 - img.Size.Width / 2, 0), img.Size);

			var imageDownloader = new DWImageView ()
			{
				Frame = Frame,
				DefaultImageUrl = ImageUtil.DEFAULT_IMAGE_URL,
				ShowDefaultImage = true,
				BackgroundColor = UIColor.Clear,
				ImageUrl = image
			};

			// Subscribing calls the handler at once, so an image found during the ImageUrl
			// assignment is fitted immediately.
			imageDownloader.OnImageChanged += OnImageChanged;

			// Any existing subviews are cleared, so the loader is the only child.
			foreach (var view in Subviews) {
				view.RemoveFromSuperview ();
			}

			AddSubview (imageDownloader);
		}
	}
}
