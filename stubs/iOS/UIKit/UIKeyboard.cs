// Stand-in of the iOS SDK: the keyboard's notification names and user-info keys, and readers for them.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public static class UIKeyboard
	{
		public static NSString WillShowNotification { get; } = new NSString ("UIKeyboardWillShowNotification");
		public static NSString DidShowNotification { get; } = new NSString ("UIKeyboardDidShowNotification");
		public static NSString WillHideNotification { get; } = new NSString ("UIKeyboardWillHideNotification");
		public static NSString DidHideNotification { get; } = new NSString ("UIKeyboardDidHideNotification");
		public static NSString WillChangeFrameNotification { get; } = new NSString ("UIKeyboardWillChangeFrameNotification");
		public static NSString DidChangeFrameNotification { get; } = new NSString ("UIKeyboardDidChangeFrameNotification");
		public static NSString FrameBeginUserInfoKey { get; } = new NSString ("UIKeyboardFrameBeginUserInfoKey");
		public static NSString FrameEndUserInfoKey { get; } = new NSString ("UIKeyboardFrameEndUserInfoKey");
		public static NSString AnimationDurationUserInfoKey { get; } = new NSString ("UIKeyboardAnimationDurationUserInfoKey");
		public static NSString AnimationCurveUserInfoKey { get; } = new NSString ("UIKeyboardAnimationCurveUserInfoKey");
		public static NSString BoundsUserInfoKey { get; } = new NSString ("UIKeyboardBoundsUserInfoKey");
		public static NSString CenterBeginUserInfoKey { get; } = new NSString ("UIKeyboardCenterBeginUserInfoKey");
		public static NSString CenterEndUserInfoKey { get; } = new NSString ("UIKeyboardCenterEndUserInfoKey");

		static CGRect Rect (NSNotification n, NSString key) => (n?.UserInfo?.ObjectForKey (key) as NSValue)?.CGRectValue ?? CGRect.Empty;

		public static CGRect FrameBeginFromNotification (NSNotification n) => Rect (n, FrameBeginUserInfoKey);
		public static CGRect FrameEndFromNotification (NSNotification n) => Rect (n, FrameEndUserInfoKey);
		public static CGRect BoundsFromNotification (NSNotification n) => new CGRect (CGPoint.Empty, FrameEndFromNotification (n).Size);
		public static double AnimationDurationFromNotification (NSNotification n) => (n?.UserInfo?.ObjectForKey (AnimationDurationUserInfoKey) as NSNumber)?.DoubleValue ?? 0;
		public static UIViewAnimationCurve AnimationCurveFromNotification (NSNotification n) => (UIViewAnimationCurve) ((n?.UserInfo?.ObjectForKey (AnimationCurveUserInfoKey) as NSNumber)?.Int32Value ?? 0);

		public static class Notifications
		{
			/// <summary>Calls the handler each time the keyboard is about to show.</summary>
			public static NSObject ObserveWillShow (EventHandler<NSNotificationEventArgs> handler) =>
				NSNotificationCenter.DefaultCenter.AddObserver (WillShowNotification, n => handler (null, new NSNotificationEventArgs (n)));
		}
	}
}
