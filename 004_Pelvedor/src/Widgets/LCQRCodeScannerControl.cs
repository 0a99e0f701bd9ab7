/*
 * The QR unlock control. A scanner fills the frame above a centred, wrapping hint at the bottom. A
 * scanned value goes into the controller's State and triggers its Unlock, and tapping the hint
 * restarts the scanner.
 */
using UIKit;
using CoreGraphics;
using AVFoundation;
using Foundation;
using ZXing;

namespace Pelvedor.Widgets
{
	internal class LCQRCodeScannerControl : LCUnlockControl
	{
		QRScannerView qrCodeScanner;
		UILabel lblMessage;

		/// <summary>
		/// The label is released inside the scanner check because Initialize always creates the two
		/// together.
		/// </summary>
		internal override void CleanUp()
		{
			if (qrCodeScanner != null)
			{
				this.qrCodeScanner.Dispose();
				this.qrCodeScanner = null;

				this.lblMessage.Dispose();
				this.lblMessage = null;
			}
		}

		void HandleScannerResult(string result)
		{
			// Stored under "qrcode.input", which LCUnlockController.Unlock passes as the QRCode
			// argument.
			unlockController.State.SetValue<string>("qrcode.input", result);
			unlockController.Unlock();
		}

		internal override void Initialize ()
		{
			qrCodeScanner = new QRScannerView(Frame, HandleScannerResult);
			Add(qrCodeScanner);

			lblMessage = new UILabel()
			{
				Text = LocalizedText.Unlock_QR_scan_information,
				Frame = new CGRect(5, 0, Frame.Width - 10, 0),
				UserInteractionEnabled = false,
				LineBreakMode = UILineBreakMode.WordWrap,
				Lines = 0,
				Font = UIFont.SystemFontOfSize(13),
				TextAlignment = UITextAlignment.Center
			};
			lblMessage.SizeToFit();
			// Example: a 320 by 480 frame and a 40-point label put the label at y 440, and the
			// scanner below gets 440 points of height.
			lblMessage.Frame = new CGRect(5, Frame.Height - lblMessage.Frame.Height, Frame.Width - 10, lblMessage.Frame.Height);
			lblMessage.BackgroundColor = UIColor.Clear;
			Add(lblMessage);

			qrCodeScanner.Frame = new CGRect(0, 0, Frame.Width, Frame.Height - lblMessage.Frame.Height);
			var gesture = new UITapGestureRecognizer(() =>
			{
				qrCodeScanner.Restart();
			});
			lblMessage.AddGestureRecognizer(gesture);
			lblMessage.UserInteractionEnabled = true;
			// The lock scans from the start; the message scans again after a code that did not open it.
			qrCodeScanner.StartScanning();
		}

		public string ExpectedQRCodeValue
		{
			get;
		}

		#region Methods

		void ShowAlertView(ZXing.Result result)
		{
			var message = result.BarcodeFormat + "\r\n\r\n" + result.Text;
			var view = new UIAlertView (LocalizedText.App_Name, message, null, LocalizedText.OK);
			view.Clicked += (sender, buttonArgs) => {
				UIApplication.SharedApplication.KeyWindow.BringSubviewToFront(this);
			};
			view.Show ();
		}

		#endregion
	}
}
