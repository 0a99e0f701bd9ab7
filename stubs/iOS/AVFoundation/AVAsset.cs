// Stand-in of the iOS SDK: a media asset; nothing is loaded.
using Foundation;

namespace AVFoundation
{
	public class AVAsset : NSObject
	{
	}
}
