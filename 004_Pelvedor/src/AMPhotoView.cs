using System;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// A page showing one content item: its image at the top, its name and description below it.
	/// SizeChanged is raised whenever the page gets another size.
	/// </summary>
	class AMPhotoView : UIView
	{
		const float TextHeight = 44;

		readonly UIImageView imageView;
		readonly UILabel titleLabel;
		readonly UILabel descriptionLabel;
		CMSListContent doghnutItem;

		public event Action<CGSize> SizeChanged;

		public AMPhotoView () : base (UIScreen.MainScreen.Bounds)
		{
			imageView = new UIImageView (CGRect.Empty);
			titleLabel = new UILabel (CGRect.Empty) { TextAlignment = UITextAlignment.Center, Font = UIFont.BoldSystemFontOfSize (17) };
			descriptionLabel = new UILabel (CGRect.Empty) { TextAlignment = UITextAlignment.Center, Lines = 0 };
			AddSubview (imageView);
			AddSubview (titleLabel);
			AddSubview (descriptionLabel);
		}

		internal UIImageView ImageView {
			get { return imageView; }
		}

		/// <summary>
		/// The content shown; its image is read from the bundle, a missing one leaves the image empty.
		/// </summary>
		internal CMSListContent DoghnutItem {
			get { return doghnutItem; }
			set {
				doghnutItem = value;
				imageView.Image = value == null || string.IsNullOrEmpty (value.ImageId) ? null : UIImage.FromBundle (value.ImageId);
				TriggerLanguageChanged ();
				SetNeedsLayout ();
			}
		}

		/// <summary>
		/// Shows the texts of the content again, e.g. after the language changed.
		/// </summary>
		internal void TriggerLanguageChanged ()
		{
			titleLabel.Text = doghnutItem != null ? doghnutItem.Name : null;
			descriptionLabel.Text = doghnutItem != null ? doghnutItem.Description : null;
		}

		public override CGRect Frame {
			get { return base.Frame; }
			set {
				var oldSize = base.Frame.Size;
				base.Frame = value;
				if (oldSize != value.Size && SizeChanged != null)
					SizeChanged (value.Size);
				LayoutSubviews ();
			}
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			// The base constructor sets the frame before the subviews exist.
			if (imageView == null)
				return;
			var bounds = Bounds;
			var imageBottom = imageView.Frame.Height > 0 ? imageView.Frame.Bottom : bounds.Height - 2 * TextHeight;
			titleLabel.Frame = new CGRect (16, imageBottom, bounds.Width - 32, TextHeight);
			descriptionLabel.Frame = new CGRect (16, imageBottom + TextHeight, bounds.Width - 32, TextHeight);
		}
	}
}
