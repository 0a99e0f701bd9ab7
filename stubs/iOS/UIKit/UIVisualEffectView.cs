// Stand-in of the iOS SDK: an effect view holds its content in ContentView, which fills it.
using CoreGraphics;

namespace UIKit
{
	public class UIVisualEffectView : UIView
	{
		public UIVisualEffectView () : this (CGRect.Empty) { }
		public UIVisualEffectView (CGRect frame) : base (frame)
		{
			ContentView = new UIView (new CGRect (0, 0, frame.Width, frame.Height));
			AddSubview (ContentView);
		}

		public UIView ContentView { get; private set; }
	}
}
