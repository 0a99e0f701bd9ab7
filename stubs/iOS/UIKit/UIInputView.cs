// Stand-in of the iOS SDK: a view shown in place of the keyboard; it keeps only what a view keeps.
using System;
using CoreGraphics;

namespace UIKit
{
	public class UIInputView : UIView
	{
		public UIInputView () { }
		public UIInputView (CGRect frame) : base (frame) { }
	}
}
