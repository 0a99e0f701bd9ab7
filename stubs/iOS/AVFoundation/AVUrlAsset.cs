// Stand-in of the iOS SDK: a media asset at an address; nothing is loaded.
using Foundation;

namespace AVFoundation
{
	public class AVUrlAsset : AVAsset
	{
		public AVUrlAsset (NSUrl url) { Url = url; }

		public NSUrl Url { get; }
	}
}
