// Stand-in of ZXing.Net.Mobile: the full-screen scanner, a screen that holds the camera's scanner view. While it
// scans, a code the camera sees (the host's `scan TEXT`) is handed on as the scanner view hands it; Cancel stops
// scanning and closes the screen when it is shown. Nothing is drawn.
using System;
using UIKit;
using ZXing;

namespace ZXing.Mobile
{
	public class MobileBarcodeScanner : UIViewController
	{
		ZXingScannerView scannerView;

		public MobileBarcodeScanner (UIView delegateView)
		{
		}

		public string TopText { get; set; }

		public string BottomText { get; set; }

		public UIButton CancelButton { get; } = new UIButton ();

		public void AutoFocus ()
		{
		}

		public void ScanContinuously (MobileBarcodeScanningOptions options, Action<Result> scanHandler)
		{
			StopScanning ();
			scannerView = new ZXingScannerView (View.Bounds, options);
			View.AddSubview (scannerView);
			scannerView.StartScanning (scanHandler);
		}

		public void Cancel ()
		{
			StopScanning ();
			if (PresentingViewController != null)
				DismissViewController (true, null);
		}

		void StopScanning ()
		{
			if (scannerView != null) {
				scannerView.StopScanning ();
				scannerView.RemoveFromSuperview ();
				scannerView = null;
			}
		}
	}
}
