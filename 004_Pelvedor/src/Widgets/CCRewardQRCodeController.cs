/*
 * A screen that shows the current reward's redeem code as a QR image. AMSetupControls builds the
 * image view and layout, fills the QR code and attaches the layout to the frame, and ViewDidStart
 * fixes the content size.
 */
using System;
using System.Drawing;
using Environment;
using UIKit;
using ZXing.QrCode;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// Controller for redeeming the Reward Point
	/// </summary>
	internal class CCRewardQRCodeController : WidgetBase
	{
		private DWLinearLayout linContent;
		private DWImageView imgRedeemQRCode;
		#region Base overrides
		public CCRewardQRCodeController()
		{
		}


		protected CCRewardQRCodeController (IntPtr ptr) : base (ptr)
		{
		}

		protected override void AMSetupControls ()
		{
			base.AMSetupControls ();
			Title = AMCommunication.Resources.RewardRedeemQRText;
			// The image view must exist before CreateQRCode assigns to it.
			imgRedeemQRCode = new DWImageView ();
			linContent = new DWLinearLayout {
				Orientation = Orientation.Vertical,
				Subviews = new UIView[]{ imgRedeemQRCode, new UIView { BackgroundColor=UIColor.Clear } }.AssignTranslatesConstraints ()
			};
			CreateQRCode ();
			linFrameLayout.Subviews = new UIView[]{ linContent }.AssignTranslatesConstraints ();
		}

		protected override void ViewDidStart ()
		{
			base.ViewDidStart ();
			// The content expands to a fixed 280x280.
			linContentView.ExpandSize = new AMSize(280,280);
		}
		#endregion
		private void CreateQRCode()
		{
			var barcode = new ZXing.Mobile.BarcodeWriter {
				Format=ZXing.BarcodeFormat.QR_CODE, Options=new QrCodeEncodingOptions{ Height=200, Width=200 }
			};
			// Encodes the same VariablesText entry the details screen reads as the reward's cost,
			// at 200x200.
			var image=barcode.Write (RedeemCode);
			if (image != null) {
				// Rebuilt with DownMirrored orientation, so it is displayed flipped vertically,
				// like the card's QR code.
				image = new UIImage(image.CGImage, 1, UIImageOrientation.DownMirrored);
				imgRedeemQRCode.Image = image;
			}
		}

		protected string RedeemCode { get { return currentItem.CMSDictionary[VariablesText]; } }
		protected string HeaderText { get { return currentItem.CMSDictionary[RichTextText]; } }

		/// <summary>
		/// Runs when the screen's button is tapped.
		/// </summary>
		internal Action HandleButtonClick { get; set; }
	}
}
