using System.Collections.Generic;
using UIKit;
using ZXing;
using ZXing.Mobile;

namespace ZXingNetMobile.Page
{
	/// <summary>
	/// A page that scans codes: the options its scanner uses.
	/// </summary>
	class ViewController : UIViewController
	{
		internal MobileBarcodeScanningOptions QROptions { get; private set; }

		/// <summary>
		/// Sets the scanner's options back to their defaults (QR codes only when asked).
		/// </summary>
		internal void ResetQROptions(bool qrOnly)
		{
			QROptions = new MobileBarcodeScanningOptions();
			if (qrOnly)
				QROptions.PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.QR_CODE };
		}
	}
}
