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
		public virtual NSDate MinimumDate { get; set; }
		public virtual NSDate MaximumDate { get; set; }
		public virtual nint MinuteInterval { get; set; } = 1;
		public virtual double CountDownDuration { get; set; }

		public virtual void SetDate (NSDate date, bool animated) => Date = date;
	}
}
