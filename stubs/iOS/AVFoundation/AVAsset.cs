// Stand-in of the iOS SDK: a media asset at a URL. Nothing is loaded, so its duration stays unknown.
using System;
using CoreMedia;
using Foundation;

namespace AVFoundation
{
	public class AVAsset : NSObject
	{
		protected AVAsset (NSUrl url) { Url = url; }

		public static AVAsset FromUrl (NSUrl url) => new AVAsset (url);

		public NSUrl Url { get; }
		public virtual CMTime Duration => CMTime.Indefinite;
	}
}
