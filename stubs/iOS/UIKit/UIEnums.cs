// Stand-in of the iOS SDK: UIKit's enumerations, with the member names and values of the SDK.
using System;

namespace UIKit
{
	[Flags]
	public enum UIViewAutoresizing : ulong
	{
		None = 0,
		FlexibleLeftMargin = 1 << 0,
		FlexibleWidth = 1 << 1,
		FlexibleRightMargin = 1 << 2,
		FlexibleTopMargin = 1 << 3,
		FlexibleHeight = 1 << 4,
		FlexibleBottomMargin = 1 << 5,
		FlexibleMargins = FlexibleBottomMargin | FlexibleTopMargin | FlexibleLeftMargin | FlexibleRightMargin,
		FlexibleDimensions = FlexibleHeight | FlexibleWidth,
		All = FlexibleMargins | FlexibleDimensions,
	}

	public enum UIViewContentMode : long
	{
		ScaleToFill, ScaleAspectFit, ScaleAspectFill, Redraw, Center, Top, Bottom, Left, Right, TopLeft, TopRight, BottomLeft, BottomRight,
	}

	public enum UIControlContentVerticalAlignment : long
	{
		Center = 0, Top = 1, Bottom = 2, Fill = 3,
	}

	public enum UIControlContentHorizontalAlignment : long
	{
		Center = 0, Left = 1, Right = 2, Fill = 3, Leading = 4, Trailing = 5,
	}

	public enum UITextAlignment : long
	{
		Left = 0, Center = 1, Right = 2, Justified = 3, Natural = 4,
	}

	public enum UIBaselineAdjustment : long
	{
		AlignBaselines = 0, AlignCenters = 1, None = 2,
	}

	public enum UILineBreakMode : long
	{
		WordWrap = 0, CharacterWrap, Clip, HeadTruncation, TailTruncation, MiddleTruncation,
	}

	[Flags]
	public enum UIControlState : ulong
	{
		Normal = 0,
		Highlighted = 1 << 0,
		Disabled = 1 << 1,
		Selected = 1 << 2,
		Focused = 1 << 3,
		Application = 0x00FF0000,
		Reserved = 0xFF000000,
	}

	[Flags]
	public enum UIControlEvent : ulong
	{
		TouchDown = 1 << 0,
		TouchDownRepeat = 1 << 1,
		TouchDragInside = 1 << 2,
		TouchDragOutside = 1 << 3,
		TouchDragEnter = 1 << 4,
		TouchDragExit = 1 << 5,
		TouchUpInside = 1 << 6,
		TouchUpOutside = 1 << 7,
		TouchCancel = 1 << 8,
		ValueChanged = 1 << 12,
		PrimaryActionTriggered = 1 << 13,
		EditingDidBegin = 1 << 16,
		EditingChanged = 1 << 17,
		EditingDidEnd = 1 << 18,
		EditingDidEndOnExit = 1 << 19,
		AllTouchEvents = 0x00000FFF,
		AllEditingEvents = 0x000F0000,
		ApplicationReserved = 0x0F000000,
		SystemReserved = 0xF0000000,
		AllEvents = 0xFFFFFFFF,
	}

	public enum UIButtonType : long
	{
		Custom = 0, RoundedRect, DetailDisclosure, InfoLight, InfoDark, ContactAdd, System = RoundedRect,
	}

	public enum UIGestureRecognizerState : long
	{
		Possible, Began, Changed, Ended, Cancelled, Failed, Recognized = Ended,
	}

	[Flags]
	public enum UISwipeGestureRecognizerDirection : ulong
	{
		Right = 1 << 0, Left = 1 << 1, Up = 1 << 2, Down = 1 << 3,
	}

	public enum UIInterfaceOrientation : long
	{
		Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 4, LandscapeRight = 3,
	}

	[Flags]
	public enum UIInterfaceOrientationMask : ulong
	{
		Portrait = 1 << 1,
		LandscapeLeft = 1 << 4,
		LandscapeRight = 1 << 3,
		PortraitUpsideDown = 1 << 2,
		Landscape = LandscapeLeft | LandscapeRight,
		All = PortraitUpsideDown | Portrait | LandscapeRight | LandscapeLeft,
		AllButUpsideDown = Portrait | LandscapeRight | LandscapeLeft,
	}

	public enum UIDeviceOrientation : long
	{
		Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown,
	}

	public static class UIDeviceOrientationExtensions
	{
		public static bool IsPortrait (this UIDeviceOrientation orientation) => orientation == UIDeviceOrientation.Portrait || orientation == UIDeviceOrientation.PortraitUpsideDown;
		public static bool IsLandscape (this UIDeviceOrientation orientation) => orientation == UIDeviceOrientation.LandscapeLeft || orientation == UIDeviceOrientation.LandscapeRight;
		public static bool IsFlat (this UIDeviceOrientation orientation) => orientation == UIDeviceOrientation.FaceUp || orientation == UIDeviceOrientation.FaceDown;
	}

	public static class UIInterfaceOrientationExtensions
	{
		public static bool IsPortrait (this UIInterfaceOrientation orientation) => orientation == UIInterfaceOrientation.Portrait || orientation == UIInterfaceOrientation.PortraitUpsideDown;
		public static bool IsLandscape (this UIInterfaceOrientation orientation) => orientation == UIInterfaceOrientation.LandscapeLeft || orientation == UIInterfaceOrientation.LandscapeRight;
	}

	public enum UIUserInterfaceIdiom : long
	{
		Unspecified = -1, Phone = 0, Pad = 1, TV = 2, CarPlay = 3,
	}

	public enum UIActivityIndicatorViewStyle : long
	{
		WhiteLarge, White, Gray,
	}

	public enum UIProgressViewStyle : long
	{
		Default, Bar,
	}

	public enum UIBarButtonSystemItem : long
	{
		Done, Cancel, Edit, Save, Add, FlexibleSpace, FixedSpace, Compose, Reply, Action, Organize, Bookmarks, Search, Refresh, Stop, Camera, Trash, Play, Pause, Rewind, FastForward, Undo, Redo, PageCurl,
	}

	public enum UIBarButtonItemStyle : long
	{
		Plain, Bordered, Done,
	}

	[Flags]
	public enum UIViewAnimationOptions : ulong
	{
		LayoutSubviews = 1 << 0,
		AllowUserInteraction = 1 << 1,
		BeginFromCurrentState = 1 << 2,
		Repeat = 1 << 3,
		Autoreverse = 1 << 4,
		OverrideInheritedDuration = 1 << 5,
		OverrideInheritedCurve = 1 << 6,
		AllowAnimatedContent = 1 << 7,
		ShowHideTransitionViews = 1 << 8,
		OverrideInheritedOptions = 1 << 9,
		CurveEaseInOut = 0 << 16,
		CurveEaseIn = 1 << 16,
		CurveEaseOut = 2 << 16,
		CurveLinear = 3 << 16,
		TransitionNone = 0 << 20,
		TransitionFlipFromLeft = 1 << 20,
		TransitionFlipFromRight = 2 << 20,
		TransitionCurlUp = 3 << 20,
		TransitionCurlDown = 4 << 20,
		TransitionCrossDissolve = 5 << 20,
		TransitionFlipFromTop = 6 << 20,
		TransitionFlipFromBottom = 7 << 20,
	}

	public enum UIViewAnimationCurve : long
	{
		EaseInOut, EaseIn, EaseOut, Linear,
	}

	public enum UIViewAnimationTransition : long
	{
		None, FlipFromLeft, FlipFromRight, CurlUp, CurlDown,
	}

	public enum UIStatusBarStyle : long
	{
		Default = 0, LightContent = 1, BlackTranslucent = 1, BlackOpaque = 2, DarkContent = 3,
	}

	public enum UIStatusBarAnimation : long
	{
		None, Fade, Slide,
	}

	public enum UIModalPresentationStyle : long
	{
		FullScreen = 0, PageSheet, FormSheet, CurrentContext, Custom, OverFullScreen, OverCurrentContext, Popover, None = -1,
	}

	public enum UIModalTransitionStyle : long
	{
		CoverVertical = 0, FlipHorizontal, CrossDissolve, PartialCurl,
	}

	[Flags]
	public enum UIRectEdge : ulong
	{
		None = 0, Top = 1 << 0, Left = 1 << 1, Bottom = 1 << 2, Right = 1 << 3, All = Top | Left | Bottom | Right,
	}

	public enum UIApplicationState : long
	{
		Active, Inactive, Background,
	}

	public enum UIBackgroundFetchResult : ulong
	{
		NewData, NoData, Failed,
	}

	public enum UIEventType : long
	{
		Touches, Motion, RemoteControl, Presses,
	}

	public enum UIEventSubtype : long
	{
		None = 0,
		MotionShake = 1,
		RemoteControlPlay = 100,
		RemoteControlPause = 101,
		RemoteControlStop = 102,
		RemoteControlTogglePlayPause = 103,
		RemoteControlNextTrack = 104,
		RemoteControlPreviousTrack = 105,
		RemoteControlBeginSeekingBackward = 106,
		RemoteControlEndSeekingBackward = 107,
		RemoteControlBeginSeekingForward = 108,
		RemoteControlEndSeekingForward = 109,
	}

	public enum UIImageOrientation : long
	{
		Up, Down, Left, Right, UpMirrored, DownMirrored, LeftMirrored, RightMirrored,
	}

	public enum UIImageRenderingMode : long
	{
		Automatic, AlwaysOriginal, AlwaysTemplate,
	}

	public enum UIKeyboardType : long
	{
		Default, ASCIICapable, NumbersAndPunctuation, Url, NumberPad, PhonePad, NamePhonePad, EmailAddress, DecimalPad, Twitter, WebSearch,
	}

	public enum UIReturnKeyType : long
	{
		Default, Go, Google, Join, Next, Route, Search, Send, Yahoo, Done, EmergencyCall, Continue,
	}

	public enum UITextBorderStyle : long
	{
		None, Line, Bezel, RoundedRect,
	}

	public enum UITextAutocapitalizationType : long
	{
		None, Words, Sentences, AllCharacters,
	}

	public enum UITextAutocorrectionType : long
	{
		Default, No, Yes,
	}

	public enum UIScrollViewIndicatorStyle : long
	{
		Default, Black, White,
	}

	public enum UIScrollViewKeyboardDismissMode : long
	{
		None, OnDrag, Interactive,
	}

	public enum UITableViewStyle : long
	{
		Plain, Grouped,
	}

	public enum UITableViewCellStyle : long
	{
		Default, Value1, Value2, Subtitle,
	}

	public enum UITableViewCellAccessory : long
	{
		None, DisclosureIndicator, DetailDisclosureButton, Checkmark, DetailButton,
	}

	public enum UITableViewCellSelectionStyle : long
	{
		None, Blue, Gray, Default,
	}

	[Flags]
	public enum UITableViewCellState : ulong
	{
		DefaultMask = 0, ShowingEditControlMask = 1 << 0, ShowingDeleteConfirmationMask = 1 << 1,
	}

	public enum UITableViewCellSeparatorStyle : long
	{
		None, SingleLine, SingleLineEtched, DoubleLineEtched = SingleLineEtched,
	}

	public enum UITableViewCellEditingStyle : long
	{
		None, Delete, Insert,
	}

	public enum UITableViewRowAnimation : long
	{
		Fade, Right, Left, Top, Bottom, None, Middle, Automatic = 100,
	}

	public enum UITableViewScrollPosition : long
	{
		None, Top, Middle, Bottom,
	}

	public enum UIBarStyle : long
	{
		Default, Black, BlackOpaque = 1, BlackTranslucent = 2,
	}

	[Flags]
	public enum UIRemoteNotificationType : ulong
	{
		None = 0, Badge = 1 << 0, Sound = 1 << 1, Alert = 1 << 2, NewsstandContentAvailability = 1 << 3,
	}

	[Flags]
	public enum UIUserNotificationType : ulong
	{
		None = 0, Badge = 1 << 0, Sound = 1 << 1, Alert = 1 << 2,
	}

	[Flags]
	public enum UIAccessibilityTrait : ulong
	{
		None = 0, Button = 1 << 0, Link = 1 << 1, Image = 1 << 2, Selected = 1 << 3, StaticText = 1 << 6, Adjustable = 1 << 12, Header = 1 << 16,
	}

	public enum UIBlurEffectStyle : long
	{
		ExtraLight, Light, Dark,
	}
}
