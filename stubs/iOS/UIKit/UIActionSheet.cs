// Stand-in of the iOS SDK: an action sheet keeps its buttons; shown (title and buttons), it sits on top of the window until a
// button index is chosen (DismissWithClickedButtonIndex), which raises Clicked and Dismissed (events and Delegate).
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIActionSheet : UIView
	{
		readonly List<string> buttons = new List<string> ();

		public UIActionSheet () { }
		public UIActionSheet (string title) { Title = title; }

		public UIActionSheet (string title, NSObject del, string cancelTitle, string destroy, params string [] other)
		{
			Title = title;
			Delegate = del as UIActionSheetDelegate;
			if (destroy != null)
				DestructiveButtonIndex = AddButton (destroy);
			foreach (var o in other ?? new string [0])
				if (o != null)
					AddButton (o);
			if (cancelTitle != null)
				CancelButtonIndex = AddButton (cancelTitle);
		}

		public virtual string Title { get; set; }
		public virtual nint CancelButtonIndex { get; set; } = -1;
		public virtual nint DestructiveButtonIndex { get; set; } = -1;
		public virtual nint FirstOtherButtonIndex => CancelButtonIndex == 0 || DestructiveButtonIndex == 0 ? 1 : 0;
		public virtual nint ButtonCount => buttons.Count;
		public virtual bool Visible => Superview != null;
		public virtual UIActionSheetStyle Style { get; set; }
		public virtual UIActionSheetDelegate Delegate { get; set; }

		public event EventHandler<UIButtonEventArgs> Clicked;
		public event EventHandler<UIButtonEventArgs> Dismissed;
		public event EventHandler Presented;
		public event EventHandler<UIButtonEventArgs> ButtonClicked;
		public event EventHandler<UIButtonEventArgs> WillDismiss;

		readonly Dictionary<nint, UIColor> buttonTextColors = new Dictionary<nint, UIColor> ();

		/// <summary>A sheet whose first buttons are the given ones (index = position), then the other, destructive and cancel buttons.</summary>
		public static UIActionSheet Create (string title, string [] buttons, string cancelTitle, string destructiveTitle, string otherTitle)
		{
			var sheet = new UIActionSheet (title);
			foreach (var b in buttons ?? new string [0])
				sheet.AddButton (b);
			if (otherTitle != null)
				sheet.AddButton (otherTitle);
			if (destructiveTitle != null)
				sheet.DestructiveButtonIndex = sheet.AddButton (destructiveTitle);
			if (cancelTitle != null)
				sheet.CancelButtonIndex = sheet.AddButton (cancelTitle);
			return sheet;
		}

		public virtual void SetButtonTextColor (UIColor color, nint index) => buttonTextColors [index] = color;
		public virtual UIColor ButtonTextColor (nint index) => buttonTextColors.TryGetValue (index, out var color) ? color : null;
		public event EventHandler Canceled;

		public virtual nint AddButton (string title)
		{
			buttons.Add (title);
			return buttons.Count - 1;
		}

		public virtual string ButtonTitle (nint index) => index >= 0 && index < buttons.Count ? buttons [(int) index] : null;

		public virtual void ShowInView (UIView view)
		{
			var host = view?.Window ?? view;
			if (host == null)
				return;
			Frame = host.Bounds;
			// The title and the buttons are shown (as a label and buttons), so a user can choose one.
			foreach (var v in Subviews)
				v.RemoveFromSuperview ();
			nfloat y = host.Bounds.Height - 44 * buttons.Count - (string.IsNullOrEmpty (Title) ? 0 : 26);
			if (!string.IsNullOrEmpty (Title)) {
				AddSubview (new UILabel (new CGRect (16, y, host.Bounds.Width - 32, 22)) { Text = Title, TextAlignment = UITextAlignment.Center });
				y += 26;
			}
			for (int i = 0; i < buttons.Count; i++) {
				var index = i;
				var b = new UIButton (new CGRect (0, y, host.Bounds.Width, 44));
				b.SetTitle (buttons [i], UIControlState.Normal);
				b.TouchUpInside += (s, e) => DismissWithClickedButtonIndex (index, true);
				AddSubview (b);
				y += 44;
			}
			host.AddSubview (this);
			Presented?.Invoke (this, EventArgs.Empty);
		}

		public virtual void ShowFrom (UIBarButtonItem item, bool animated) => ShowInView (UIApplication.SharedApplication?.KeyWindow);
		public virtual void ShowFrom (CGRect rect, UIView inView, bool animated) => ShowInView (inView);
		public virtual void ShowFromToolbar (UIToolbar view) => ShowInView (view);

		public virtual void DismissWithClickedButtonIndex (nint buttonIndex, bool animated)
		{
			Clicked?.Invoke (this, new UIButtonEventArgs (buttonIndex));
			ButtonClicked?.Invoke (this, new UIButtonEventArgs (buttonIndex));
			Delegate?.Clicked (this, buttonIndex);
			WillDismiss?.Invoke (this, new UIButtonEventArgs (buttonIndex));
			Delegate?.WillDismiss (this, buttonIndex);
			RemoveFromSuperview ();
			Dismissed?.Invoke (this, new UIButtonEventArgs (buttonIndex));
			Delegate?.Dismissed (this, buttonIndex);
		}
	}

	public class UIActionSheetDelegate : NSObject
	{
		public UIActionSheetDelegate () { }
		protected internal UIActionSheetDelegate (IntPtr handle) : base (handle) { }

		public virtual void Clicked (UIActionSheet actionSheet, nint buttonIndex) { }
		public virtual void WillDismiss (UIActionSheet actionSheet, nint buttonIndex) { }
		public virtual void Dismissed (UIActionSheet actionSheet, nint buttonIndex) { }
		public virtual void Canceled (UIActionSheet actionSheet) { }
		public virtual void Presented (UIActionSheet actionSheet) { }
	}

	public enum UIActionSheetStyle : long
	{
		Automatic = -1, Default = 0, BlackTranslucent = 2, BlackOpaque = 1,
	}

	public class UIButtonEventArgs : EventArgs
	{
		public UIButtonEventArgs (nint buttonIndex) { ButtonIndex = buttonIndex; }
		public nint ButtonIndex { get; set; }
	}
}
