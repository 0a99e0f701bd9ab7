/*
 * A table cell with selection highlighting off that holds one DWImageButton. It replaces the
 * button when a new one is set and sizes it to fit before each layout pass.
 */
using CoreGraphics;
using UIKit;

namespace Pelvedor.Widgets
{
	internal class DWPhotoCell : UITableViewCell
	{
		DWImageButton dwPhoto;

		public DWImageButton DWImageButton
		{
			set
			{
				// The earlier button is taken out of the view first, so a reused cell never shows
				// two buttons. The new one is added to the cell itself, which moves it there from
				// any other superview.
				if (dwPhoto != null)
				{
					dwPhoto.RemoveFromSuperview();
					dwPhoto = null;
				}

				dwPhoto = value;
				AddSubview(dwPhoto);
			}
		}

		public DWPhotoCell () : base()
		{
			Initialize();
		}

		public DWPhotoCell (UITableViewCellStyle style, string reuse) : base (style,reuse)
		{
			Initialize ();
		}

		void Initialize ()
		{
			SelectionStyle = UITableViewCellSelectionStyle.None;
		}

		public override void LayoutSubviews()
		{
			if (dwPhoto != null) {
				dwPhoto.SizeToFit ();
			}

			base.LayoutSubviews();
		}

	}
}
