// Stand-in of the iOS SDK: a date picker keeps its date, mode and limits; picking is by setting
// Date and sending ValueChanged.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public enum UIDatePickerMode : long
	{
		Time = 0,
		Date = 1,
		DateAndTime = 2,
		CountDownTimer = 3,
	}

	public class UIDatePicker : UIControl
	{
		public UIDatePicker () { }
		public UIDatePicker (CGRect frame) : base (frame) { }
		public UIDatePicker (NSCoder coder) : base (coder) { }
		protected internal UIDatePicker (IntPtr handle) : base (handle) { }

		public virtual NSDate Date { get; set; } = NSDate.Now;
		public virtual UIDatePickerMode Mode { get; set; } = UIDatePickerMode.DateAndTime;
	}
}
