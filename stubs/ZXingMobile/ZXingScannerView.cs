// Stand-in of ZXing.Net.Mobile: the camera's scanner view. While it scans, a code the device's camera sees
// (the host's `scan TEXT`) is handed on as a ZXing.Net result, when its format is one the options read
// (QR codes when they name none); nothing is drawn.
using System;
using System.Text;
using AVFoundation;
using CoreGraphics;
using UIKit;
using ZXing;

namespace ZXing.Mobile
{
	public class ZXingScannerView : UIView
	{
		Action<Result> scanned;

		public ZXingScannerView (CGRect frame, MobileBarcodeScanningOptions options) : base (frame)
		{
			ScanningOptions = options;
		}

		public MobileBarcodeScanningOptions ScanningOptions { get; set; }

		public bool CenterVertically { get; set; }

		public void StartScanning (Action<Result> scanResultHandler)
		{
			StopScanning ();
			scanned = scanResultHandler;
			HostCamera.CodeSeen += Seen;
		}

		public void StopScanning ()
		{
			HostCamera.CodeSeen -= Seen;
			scanned = null;
		}

		void Seen (string text)
		{
			var formats = ScanningOptions?.PossibleFormats;
			if (formats != null && formats.Count > 0 && !formats.Contains (BarcodeFormat.QR_CODE))
				return;
			scanned?.Invoke (new Result (text, Encoding.UTF8.GetBytes (text), new ResultPoint [0], BarcodeFormat.QR_CODE));
		}
	}
}
