// Stand-in of the iOS SDK: a multi-line text view keeps its text and look; editing is by setting
// Text. Becoming and resigning first responder tell the delegate and raise Started/Ended.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	[Flags]
	public enum UIDataDetectorType : ulong
	{
		None = 0,
		PhoneNumber = 1 << 0,
		Link = 1 << 1,
		Address = 1 << 2,
		CalendarEvent = 1 << 3,
		All = ulong.MaxValue,
	}

	public class UITextViewDelegate : UIScrollViewDelegate
	{
		public UITextViewDelegate () { }
		protected internal UITextViewDelegate (IntPtr handle) : base (handle) { }

		public virtual bool ShouldBeginEditing (UITextView textView) => true;
		public virtual bool ShouldEndEditing (UITextView textView) => true;
		public virtual void EditingStarted (UITextView textView) { }
		public virtual void EditingEnded (UITextView textView) { }
		public virtual void Changed (UITextView textView) { }
	}

	public class UITextView : UIScrollView
	{
		string text = "";

		public UITextView () { }
		public UITextView (CGRect frame) : base (frame) { }
		public UITextView (NSCoder coder) : base (coder) { }
		protected internal UITextView (IntPtr handle) : base (handle) { }

		public static NSString TextDidBeginEditingNotification { get; } = new NSString ("UITextViewTextDidBeginEditingNotification");
		public static NSString TextDidEndEditingNotification { get; } = new NSString ("UITextViewTextDidEndEditingNotification");

		public new virtual UITextViewDelegate Delegate { get => base.Delegate as UITextViewDelegate; set => base.Delegate = value; }

		public virtual string Text { get => text; set => text = value ?? ""; }
		public virtual NSAttributedString AttributedText {
			get => new NSAttributedString (text);
			set => text = value?.Value ?? "";
		}
		public virtual UIFont Font { get; set; } = UIFont.SystemFontOfSize (12);
		public virtual UIColor TextColor { get; set; } = UIColor.Black;
		public virtual UITextAlignment TextAlignment { get; set; } = UITextAlignment.Natural;
		public virtual bool Editable { get; set; } = true;
		public virtual bool Selectable { get; set; } = true;
		public virtual UIDataDetectorType DataDetectorTypes { get; set; }
		public virtual UIKeyboardType KeyboardType { get; set; }
		public virtual UIReturnKeyType ReturnKeyType { get; set; }
		public virtual UIEdgeInsets TextContainerInset { get; set; } = new UIEdgeInsets (8, 0, 8, 0);
		public virtual NSRange SelectedRange { get; set; }
		public new virtual UIView InputView { get; set; }
		public new virtual UIView InputAccessoryView { get; set; }

		public override bool CanBecomeFirstResponder => Editable;

		public event EventHandler Started;
		public event EventHandler Ended;
		public event EventHandler Changed;

		internal void OnChanged () => Changed?.Invoke (this, EventArgs.Empty);

		public override bool BecomeFirstResponder ()
		{
			if (IsFirstResponder)
				return true;
			if (Delegate != null && !Delegate.ShouldBeginEditing (this))
				return false;
			if (!base.BecomeFirstResponder ())
				return false;
			Delegate?.EditingStarted (this);
			Started?.Invoke (this, EventArgs.Empty);
			return true;
		}

		public override bool ResignFirstResponder ()
		{
			if (!IsFirstResponder)
				return true;
			if (Delegate != null && !Delegate.ShouldEndEditing (this))
				return false;
			base.ResignFirstResponder ();
			Delegate?.EditingEnded (this);
			Ended?.Invoke (this, EventArgs.Empty);
			return true;
		}

		public override CGSize SizeThatFits (CGSize size) =>
			new CGSize (size.Width, UIStringMetrics.Measure (string.IsNullOrEmpty (text) ? "X" : text, Font, new CGSize (size.Width, 0), UILineBreakMode.WordWrap).Height + 16);
	}
}
