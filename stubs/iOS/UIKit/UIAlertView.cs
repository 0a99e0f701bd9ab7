// Stand-in of the iOS SDK: an alert view. Shown, it lies over the key window with its title, message and
// buttons (as labels and buttons, so the screen shows them); a button's tap, or DismissWithClickedButtonIndex,
// raises Clicked, WillDismiss and Dismissed and takes it away.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIAlertView : UIView
	{
		readonly List<string> buttons = new List<string> ();

		public UIAlertView () { }
		public UIAlertView (CGRect frame) : base (frame) { }

		public UIAlertView (string title, string message, object del, string cancelButtonTitle, params string [] otherButtons)
		{
			Title = title;
			Message = message;
			if (cancelButtonTitle != null)
				CancelButtonIndex = AddButton (cancelButtonTitle);
			foreach (var b in otherButtons ?? new string [0])
				if (b != null)
					AddButton (b);
		}

		public virtual string Title { get; set; }
		public virtual string Message { get; set; }
		public virtual nint CancelButtonIndex { get; set; } = -1;
		public virtual nint FirstOtherButtonIndex => CancelButtonIndex == 0 ? 1 : 0;
		public virtual nint ButtonCount => buttons.Count;
		public virtual bool Visible => Superview != null;
		public virtual UIAlertViewStyle AlertViewStyle { get; set; }

		public event EventHandler<UIButtonEventArgs> Clicked;
		public event EventHandler<UIButtonEventArgs> WillDismiss;
		public event EventHandler<UIButtonEventArgs> Dismissed;
		public event EventHandler Presented;
		public event EventHandler Canceled;

		public virtual nint AddButton (string title)
		{
			buttons.Add (title);
			return buttons.Count - 1;
		}

		public virtual string ButtonTitle (nint index) => index >= 0 && index < buttons.Count ? buttons [(int) index] : null;

		/// <summary>Puts the alert over the key window (nothing happens without one).</summary>
		public virtual void Show ()
		{
			var window = UIApplication.SharedApplication?.KeyWindow;
			if (window == null)
				return;
			foreach (var v in Subviews)
				v.RemoveFromSuperview ();
			var width = (nfloat) 270;
			nfloat y = 20;
			if (!string.IsNullOrEmpty (Title)) {
				AddSubview (new UILabel (new CGRect (16, y, width - 32, 22)) { Text = Title, TextAlignment = UITextAlignment.Center });
				y += 26;
			}
			if (!string.IsNullOrEmpty (Message)) {
				var h = UIStringMetrics.Measure (Message, UIFont.SystemFontOfSize (13), new CGSize (width - 32, 0), UILineBreakMode.WordWrap).Height;
				AddSubview (new UILabel (new CGRect (16, y, width - 32, h)) { Text = Message, Lines = 0, Font = UIFont.SystemFontOfSize (13), TextAlignment = UITextAlignment.Center });
				y += h + 4;
			}
			y += 16;
			for (int i = 0; i < buttons.Count; i++) {
				var index = i;
				var b = new UIButton (new CGRect (0, y, width, 44));
				b.SetTitle (buttons [i], UIControlState.Normal);
				b.TouchUpInside += (s, e) => DismissWithClickedButtonIndex (index, true);
				AddSubview (b);
				y += 44;
			}
			Frame = new CGRect ((window.Bounds.Width - width) / 2, (window.Bounds.Height - y) / 2, width, y);
			window.AddSubview (this);
			Presented?.Invoke (this, EventArgs.Empty);
		}

		public virtual void DismissWithClickedButtonIndex (nint index, bool animated)
		{
			var args = new UIButtonEventArgs (index);
			Clicked?.Invoke (this, args);
			if (index == CancelButtonIndex)
				Canceled?.Invoke (this, EventArgs.Empty);
			WillDismiss?.Invoke (this, args);
			RemoveFromSuperview ();
			Dismissed?.Invoke (this, args);
		}
	}

	public enum UIAlertViewStyle : long
	{
		Default, SecureTextInput, PlainTextInput, LoginAndPasswordInput,
	}
}
