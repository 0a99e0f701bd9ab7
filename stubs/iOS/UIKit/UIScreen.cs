// Stand-in of the iOS SDK: the one screen, that of a 4.7-inch iPhone in portrait (375 x 667 points, scale 2).
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIScreen : NSObject
	{
		UIScreen () { }

		public static UIScreen MainScreen { get; } = new UIScreen ();
		public static UIScreen [] Screens => new [] { MainScreen };

		public virtual CGRect Bounds => new CGRect (0, 0, 375, 667);
		public virtual CGRect ApplicationFrame {
			get {
				var statusBar = UIApplication.SharedApplication?.StatusBarHidden == true ? 0 : 20;
				return new CGRect (0, statusBar, Bounds.Width, Bounds.Height - statusBar);
			}
		}
		public virtual nfloat Scale => 2;
		public virtual nfloat NativeScale => 2;
		public virtual CGRect NativeBounds => new CGRect (0, 0, 750, 1334);
		public virtual nfloat Brightness { get; set; } = 0.5f;
		public virtual bool WantsSoftwareDimming { get; set; }
		public virtual UIScreen MirroredScreen => null;

		public static NSString DidConnectNotification { get; } = new NSString ("UIScreenDidConnectNotification");
		public static NSString DidDisconnectNotification { get; } = new NSString ("UIScreenDidDisconnectNotification");
		public static NSString ModeDidChangeNotification { get; } = new NSString ("UIScreenModeDidChangeNotification");
		public static NSString BrightnessDidChangeNotification { get; } = new NSString ("UIScreenBrightnessDidChangeNotification");
	}
}
