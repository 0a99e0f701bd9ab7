// Stand-in of ZXing.Net.Mobile: the options of a camera scan (which formats are read, which camera, how often).
using System.Collections.Generic;
using ZXing;

namespace ZXing.Mobile
{
	public class MobileBarcodeScanningOptions
	{
		public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat> ();
		public bool? UseFrontCameraIfAvailable { get; set; }
		public int DelayBetweenAnalyzingFrames { get; set; } = 150;
		public bool? AutoRotate { get; set; }
		public int DelayBetweenContinuousScans { get; set; } = 1000;
	}
}
