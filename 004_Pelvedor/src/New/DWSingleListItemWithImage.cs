using System;

using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor.New
{
	/// <summary>
	/// A tile of a grid: the image of the item over its title, sized as given; the image can be
	/// set from a url through DWImageView.
	/// </summary>
	class DWSingleListItemWithImage : DWDoubleListItemWithImage
	{
		public DWSingleListItemWithImage (UITableViewCellStyle style, NSString reuseIdentifier) : base (style, reuseIdentifier)
		{
			BuildHolder (Frame.Size, 0);
		}

		internal DWSingleListItemWithImage (ApplicationItem item, CGSize size) : base (item, size, 0)
		{
		}

		DWImageView imageView;

		/// <summary>
		/// The view of the tile's image, over the cell's image.
		/// </summary>
		public DWImageView DWImageView {
			get { return imageView; }
		}

		/// <summary>
		/// Whether the item's short description shows under the title.
		/// </summary>
		public bool ShowAdditionalInfo {
			set {
				showAdditionalInfo = value;
				PerformLayout (new CGSize (Frame.Width, Frame.Height));
			}
		}

		protected override void BindHolder (LayoutTemplate layout)
		{
			base.BindHolder (layout);
			if (imageView == null) {
				imageView = new DWImageView ();
				AddSubview (imageView);
			}
			imageView.Frame = ImageView.Frame;
			CGPoint point;
			CGSize size;
			TextLayout (out point, out size);
			TitleLabel.Frame = new CGRect (point, size);
		}
	}
}
