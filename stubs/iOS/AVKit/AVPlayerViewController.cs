// Stand-in of the iOS SDK: the system's video player screen; it keeps its player and shows nothing.
using AVFoundation;
using UIKit;

namespace AVKit
{
	public class AVPlayerViewController : UIViewController
	{
		public AVPlayer Player { get; set; }
	}
}
