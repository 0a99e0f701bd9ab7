// Stand-in of the iOS SDK: the system volume view of a device without audio output: it keeps which of
// its controls it shows; no route or volume is changed.
using System;
using CoreGraphics;
using UIKit;

namespace MediaPlayer
{
	public class MPVolumeView : UIView
	{
		public MPVolumeView () { }
		public MPVolumeView (CGRect frame) : base (frame) { }

		public virtual bool ShowsRouteButton { get; set; } = true;
		public virtual bool ShowsVolumeSlider { get; set; } = true;
	}
}
