using System;

using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
	partial class DWADE2FBCell : UITableViewCell
	{
		public nfloat UitlijnBreedte;
		public DWImageViewLayout icon;
		public DWLabel label;

		public DWADE2FBCell (UITableViewCellStyle style, string identifier)
			: base (style, identifier)
		{
			// Text is updated only when it changes, but the image is always updated.
			UpdateTextOnlyIfChanged (true);
			UpdateImageOnlyIfChanged (false);
		}

		public DWADE2FBCell (IntPtr ptr)
			: base (ptr)
		{
		}

		bool updateTextOnlyIfChanged;
		bool updateImageOnlyIfChanged;

		/// <summary>
		/// When on, setting the same text again leaves the label untouched.
		/// </summary>
		void UpdateTextOnlyIfChanged (bool value)
		{
			updateTextOnlyIfChanged = value;
		}

		/// <summary>
		/// When on, setting the same image again leaves the icon untouched.
		/// </summary>
		void UpdateImageOnlyIfChanged (bool value)
		{
			updateImageOnlyIfChanged = value;
		}
		
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			try {
				// No layout is done while the content view has zero height.
				if (ContentView.Bounds.Height > 0) {
					// The label takes the left quarter of the width, with 14 points top and bottom
					// on top of the UitlijnBreedte offset; for example, a 320 by 88 cell gives it
					// an 80 by 60 frame.
					var frame = new CGRect (0, UitlijnBreedte + 14f, ContentView.Bounds.Width / 4f, ContentView.Bounds.Height - 28f);
					label.Frame = frame;
					if (icon != null) {
						frame = new CGRect (ContentView.Bounds.Width / 4f, UitlijnBreedte + 10.5f, // We need some vertical space for portrait/keyboard matters.
							ContentView.Bounds.Width * 3f / 4f, ContentView.Bounds.Height - 28f); // Therefore we need to add the UitlijnBreedte
						icon.Frame = frame;
					}
				}
			} catch (Exception ex) {
				Debug.Log ("Something went wrong with layouting an ADE2FB Cell. ");
				Debug.Log (ex.ToString ());
			}
		}
	}
}
