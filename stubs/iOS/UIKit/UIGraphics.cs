// Stand-in of the iOS SDK: the current drawing context, a plain CGContext.
using CoreGraphics;

namespace UIKit
{
	public static class UIGraphics
	{
		public static CGContext GetCurrentContext () => new CGContext ();
	}
}
