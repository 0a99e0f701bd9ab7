using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A view showing a cropped part of a PDF page; a tap opens its app item.
	/// </summary>
	class PDFCrop : UIView
	{
		EventHandler onClick;
		UITapGestureRecognizer tapRecognizer;

		public PDFCrop() { }

		public PDFCrop(CGRect frame) : base(frame) { }

		/// <summary>
		/// The app item a tap on this view opens.
		/// </summary>
		internal ApplicationItem AppItemContext { get; set; }

		/// <summary>
		/// Assigning replaces any earlier handler; a handler makes the view take taps.
		/// </summary>
		internal EventHandler OnClick
		{
			get { return onClick; }
			set
			{
				onClick = value;
				if (value != null && tapRecognizer == null)
				{
					tapRecognizer = new UITapGestureRecognizer(() =>
					{
						var handler = onClick;
						if (handler != null)
							handler(this, EventArgs.Empty);
					});
					AddGestureRecognizer(tapRecognizer);
				}
				UserInteractionEnabled = value != null;
			}
		}
	}
}
