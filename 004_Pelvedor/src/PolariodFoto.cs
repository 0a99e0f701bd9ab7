using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A photo of a polaroid stack: the picture at its location in a white frame, its caption below
	/// and its quote.
	/// </summary>
	internal class PolariodFoto : UIView
	{
		readonly DWImageView image = new DWImageView ();
		readonly UILabel caption = new UILabel ();

		public PolariodFoto ()
		{
			BackgroundColor = UIColor.White;
			AddSubviews (image, caption);
		}

		/// <summary>
		/// The text that goes with the photo.
		/// </summary>
		internal string Quote { get; set; }

		internal string Caption {
			get { return caption.Text; }
			set { caption.Text = value; }
		}

		/// <summary>
		/// The address of the picture.
		/// </summary>
		internal string Location {
			get { return location; }
			set {
				location = value;
				image.ImageUrl = value;
			}
		}

		string location;

		/// <summary>
		/// The style of the frame around the picture.
		/// </summary>
		internal string BackgroundStyle { get; set; } = "polaroid";

		internal ListItemBackground Background { get; set; }

		/// <summary>
		/// The row the photo shows.
		/// </summary>
		internal CMSListContent Content { get; private set; }

		internal void UpdateValues (CMSListContent content)
		{
			Content = content;
			if (Background != null && Background.Color != null)
				BackgroundColor = Background.Color;
			LayoutSubviews ();
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			var dims = Pen.DefaultDims;
			image.Frame = new CGRect (dims.Width, dims.Width, (nfloat)Math.Max (0, (double)(Bounds.Width - 2 * dims.Width)), (nfloat)Math.Max (0, (double)(Bounds.Height - dims.Width - dims.Height)));
			caption.Frame = new CGRect (dims.Width, Bounds.Height - dims.Height, image.Frame.Width, dims.Height);
		}
	}
}
