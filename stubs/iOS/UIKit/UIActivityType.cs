// Stand-in of the iOS SDK: the names of the system's share activities.
using Foundation;

namespace UIKit
{
	public static class UIActivityType
	{
		public static readonly NSString AssignToContact = new NSString ("com.apple.UIKit.activity.AssignToContact");
		public static readonly NSString CopyToPasteboard = new NSString ("com.apple.UIKit.activity.CopyToPasteboard");
	}
}
