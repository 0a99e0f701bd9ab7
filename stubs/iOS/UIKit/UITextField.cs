// Stand-in of the iOS SDK: a text field keeps its text and look; editing is by setting Text.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UITextField : UIControl
	{
		string text = "";

		public UITextField () { }
		public UITextField (CGRect frame) : base (frame) { }
		public UITextField (NSCoder coder) : base (coder) { }
		protected internal UITextField (IntPtr handle) : base (handle) { }

		public static NSString TextDidBeginEditingNotification { get; } = new NSString ("UITextFieldTextDidBeginEditingNotification");
		public static NSString TextDidEndEditingNotification { get; } = new NSString ("UITextFieldTextDidEndEditingNotification");
		public static NSString TextFieldTextDidChangeNotification { get; } = new NSString ("UITextFieldTextDidChangeNotification");

		public virtual string Text { get => text; set => text = value ?? ""; }
		public virtual string Placeholder { get; set; }
		public virtual UIFont Font { get; set; } = UIFont.SystemFontOfSize (17);
		public virtual UIColor TextColor { get; set; } = UIColor.Black;
		public virtual UITextAlignment TextAlignment { get; set; } = UITextAlignment.Natural;
		public virtual UITextBorderStyle BorderStyle { get; set; }
		public virtual bool SecureTextEntry { get; set; }
		public virtual bool ClearsOnBeginEditing { get; set; }
		public virtual bool AdjustsFontSizeToFitWidth { get; set; }
		public virtual nfloat MinimumFontSize { get; set; }
		public virtual UIKeyboardType KeyboardType { get; set; }
		public virtual UIReturnKeyType ReturnKeyType { get; set; }
		public virtual UITextAutocapitalizationType AutocapitalizationType { get; set; } = UITextAutocapitalizationType.Sentences;
		public virtual UITextAutocorrectionType AutocorrectionType { get; set; }
		public virtual UIView LeftView { get; set; }
		public virtual UIView RightView { get; set; }
		public virtual UIImage Background { get; set; }
		public virtual NSAttributedString AttributedPlaceholder { get => Placeholder == null ? null : new NSAttributedString (Placeholder); set => Placeholder = value?.Value; }
		public new virtual UIView InputView { get; set; }
		public new virtual UIView InputAccessoryView { get; set; }
		public virtual bool Editing => IsFirstResponder;

		public override bool CanBecomeFirstResponder => Enabled;

		public virtual NSObject WeakDelegate { get; set; }
		public virtual IUITextFieldDelegate Delegate {
			get => WeakDelegate as IUITextFieldDelegate;
			set => WeakDelegate = value as NSObject;
		}

		/// <summary>Removes the last character, as the keyboard's backspace key does.</summary>
		public virtual void DeleteBackward ()
		{
			if (text.Length > 0)
				Text = text.Substring (0, text.Length - 1);
		}

		public Func<UITextField, bool> ShouldReturn { get; set; }
		public Func<UITextField, bool> ShouldBeginEditing { get; set; }
		public Func<UITextField, bool> ShouldEndEditing { get; set; }
		public Func<UITextField, bool> ShouldClear { get; set; }

		public event EventHandler Started;
		public event EventHandler Ended;

		public override bool BecomeFirstResponder ()
		{
			if (IsFirstResponder)
				return true;
			if (ShouldBeginEditing != null && !ShouldBeginEditing (this))
				return false;
			if (!base.BecomeFirstResponder ())
				return false;
			Started?.Invoke (this, EventArgs.Empty);
			SendActionForControlEvents (UIControlEvent.EditingDidBegin);
			return true;
		}

		public override bool ResignFirstResponder ()
		{
			if (!IsFirstResponder)
				return true;
			if (ShouldEndEditing != null && !ShouldEndEditing (this))
				return false;
			base.ResignFirstResponder ();
			Ended?.Invoke (this, EventArgs.Empty);
			SendActionForControlEvents (UIControlEvent.EditingDidEnd);
			return true;
		}

		public override CGSize SizeThatFits (CGSize size) =>
			new CGSize (size.Width, UIStringMetrics.Measure ("X", Font, CGSize.Empty, UILineBreakMode.Clip).Height + 8);
	}

	public interface IUITextFieldDelegate
	{
	}

	public class UITextFieldDelegate : NSObject, IUITextFieldDelegate
	{
		public UITextFieldDelegate () { }
		protected internal UITextFieldDelegate (IntPtr handle) : base (handle) { }
	}
}
