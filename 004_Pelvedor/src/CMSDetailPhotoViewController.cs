/*
 * Shows the data source's "image" property in a large image view spanning the screen width less a
 * 10-point margin on each side, on a fixed dark background.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
	[Preserve(AllMembers = true)]
	class CMSDetailPhotoViewController : WidgetBase
	{
		DWImageViewLarge imageView;

		public CMSDetailPhotoViewController()
		{
		}

		public CMSDetailPhotoViewController(IntPtr ptr) : base(ptr)
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			SetupControls();
		}

		void SetupControls()
		{
			var dataSource = DataSource;
			var imageUri = dataSource.GetPropertyValue("image").ValueAsString();
			// Sizes come from the screen, not the view: on a 375 by 667 screen the image is asked
			// for at 355 by 333.5 and the view frame is 355 by 667 at (10, 10).
			var s = UIScreen.MainScreen.Bounds;

			imageView = new DWImageViewLarge(imageUri, new CGSize(s.Width-20, s.Height/2));

			imageView.Frame = new CGRect(10, 10, s.Width - 20, s.Height);
			View.AddSubview(imageView);
		}

		public override void ApplyTheme() {
			// When the base theme throws, the error is traced, the background colours are skipped
			// and ExtendedClassName is still set.
			try{
				base.ApplyTheme();
			    View.BackgroundColor = UIColor.FromRGB(0x10,0x11,0x14);
                ContainerView.BackgroundColor = UIColor.FromRGB(0x10, 0x11, 0x14);
			}catch(Exception x) {
				this.Trace(x);
			}

			ExtendedClassName = nameof(CMSDetailPhotoViewController);
		}
	}
}
