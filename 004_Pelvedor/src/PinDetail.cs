/*
 * An image view that lays out a title label, a subtitle label, an accessory button and an arrow
 * image over a pin's detail. The label frames, colors and fonts come from the text templates
 * ttTitle and ttSubTitle through PropReader. The accessory is placed relative to the title's Y
 * position.
 */
using System;

using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	class PinDetail : DWImageView, IOptionPopupableView
	{
		LocationPinMarker marker;
		UILabel title;
		UILabel subtitle;
		UIButton accessory;
		DWImageView arrow;
		TextTemplate ttTitle;
		TextTemplate ttSubTitle;

		public LocationPinMarker Marker
		{
			set { marker = value; }
		}

		public event EventHandler AccessoryClicked;

		public PinDetail ()
		{
		}

		public PinDetail (IntPtr handle) : base(handle)
		{

		}

		/// <summary>
		/// Each subview is disposed and set to null, so a second Dispose call skips it. The marker
		/// is not disposed here.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (title != null) {
				title.Dispose ();
				title = null;
			}
			if (subtitle != null) {
				subtitle.Dispose ();
				subtitle = null;
			}
			if (accessory != null) {
				accessory.Dispose ();
				accessory = null;
			}
			if (arrow != null) {
				arrow.Dispose ();
				arrow = null;
			}

			base.Dispose (disposing);
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();

			// Layout waits until both labels exist. Until then, the base layout is all that runs.
			if (title == null || subtitle == null)
				return;

			nfloat width = Frame.Width;
			nfloat height = Frame.Height;
			var color = UIColor.Clear;

			// Each PropReader call takes the title template plus a second value: frame width minus
			// 20 for X, frame height minus 10 for Y, and 0 for width and height.
			var titlerect = new CGRect (PropReader.GetX (ttTitle, this.Frame.Width - 20), PropReader.GetY (ttTitle, this.Frame.Height - 10), PropReader.GetW (ttTitle, 0), PropReader.GetH (ttTitle, 0));
			title.Frame = titlerect;
			title.TextColor = ttTitle.ParseColorString ("color");
			title.Font = ttTitle.Font.Font;
			title.BackgroundColor = ttTitle.ParseColorString ("bgColor", color);
			// Transparent black, which looks the same as clear, is passed as the subtitle's
			// bgColor fallback.
			color = new UIColor (0, 0, 0, 0);

			var subtitlerect = new CGRect (PropReader.GetX (ttSubTitle, this.Frame.Width - 20), PropReader.GetY (ttSubTitle, this.Frame.Height - 10), PropReader.GetW (ttSubTitle, 0), PropReader.GetH (ttSubTitle, 0));
			subtitle.Frame = subtitlerect;
			subtitle.TextColor = ttSubTitle.ParseColorString ("color");
			subtitle.Font = ttSubTitle.Font.Font;
			subtitle.BackgroundColor = ttSubTitle.ParseColorString ("bgColor", color);

			// The accessory is a 38-point square, 26 points above the title's Y. For a width of
			// 200 it spans x 156 to 194, leaving 6 points on the right.
			var yPos = PropReader.GetY(ttTitle, height - 10) - 26;
			var accRect = new CGRect(width - 44, yPos, 38, 38);

			accessory.Frame = accRect;
			// The 9-point arrow starts 6 points from the right edge. For a width of 200 it spans x
			// 194 to 203, so 3 points lie outside the frame.
			arrow.Frame = new CGRect(width - 6, height - 10, 9, 9);
		}

		internal void Setup()
		{ 
		}

		public void BeforeShow() {
		}

		public void BeforeClose() {
		}
	}
}
