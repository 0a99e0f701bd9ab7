/*
 * Lays out a bundled image with a title to its right, sized at first to the image and centred on
 * the screen. A DWImageView loads the image by the same name, and the bold 16 pt label shows the
 * title. When the loader reports an image, OnImageChanged scales it to the view's height less 10,
 * halves it, puts it 5 pt from the left edge, and places the label 5 pt after it, both centred
 * vertically.
 */
using System;
using UIKit;
using CoreGraphics;
using Foundation;

namespace Pelvedor
{
	class NavBarImageAndTitle : UIView
	{
		UILabel titleLabel;
		const float PADDING = 5;
        
		public NavBarImageAndTitle (IntPtr ptr) : base (ptr)
		{

		}

		void OnImageChanged(object sender, bool hasImage)
		{
			if(hasImage)
			{
				foreach (var imageView in Subviews) {
					if (imageView is DWImageView) {
						if ((imageView as DWImageView).Image is UIImage) {
							var maxHeight = this.Frame.Height - 10;
							var size = (imageView as DWImageView).Image.Size;
							var scaleRatio = maxHeight / size.Height;
							// e.g. height 44 gives a maximum of 34; an image of 120×68 gives a
							// ratio of 0.5 and a 30×17 frame at Y 13.5.
							var scaledSize = new CGSize (size.Width / 2 * scaleRatio, size.Height / 2 * scaleRatio);
							var imgY = (this.Frame.Height / 2) - (scaledSize.Height / 2);
							imageView.Frame = new CGRect (PADDING, imgY, scaledSize.Width, scaledSize.Height);

							// The title starts one padding after the image, e.g. 5 + 30 + 5 = 40.
							float titleX = (float)(imageView.Frame.X + imageView.Frame.Width + PADDING);
							titleLabel.SizeToFit();
							titleLabel.Frame = new CGRect(titleX, (Frame.Height / 2) - (titleLabel.Frame.Height / 2), titleLabel.Frame.Width, titleLabel.Frame.Height);
						}
					}
				}
			}
		}

		public NavBarImageAndTitle (string image, string title) : base()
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

			foreach (var view in Subviews) {
				view.RemoveFromSuperview ();
			}

			imageDownloader.OnImageChanged += OnImageChanged;

			// The starting frame is replaced by SizeToFit below, which sizes the label to its
			// text.
			titleLabel = new UILabel (new CGRect (0, 0, this.Frame.Width - (img.Size.Width + PADDING * 2), 64));
			titleLabel.Font = UIFont.FromName ("HelveticaNeue-Bold", (nfloat)16);
			// The text colour is the configured navigation bar text colour.
			titleLabel.TextColor = Config.NAVIGATIONBAR_TEXTCOLOR;
			titleLabel.TextAlignment = UITextAlignment.Center;
			titleLabel.Text = title;
			titleLabel.SizeToFit ();

			AddSubview (imageDownloader);
			AddSubview (titleLabel);
		}
	}
}
