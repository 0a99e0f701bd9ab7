// Stand-in of the iOS SDK: an alert controller. Presented, its view lies over the presenting screen with the
// title, message, text fields and one button per action; a button's tap dismisses it and runs the action's handler.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public enum UIAlertControllerStyle : long
	{
		ActionSheet, Alert,
	}

	public enum UIAlertActionStyle : long
	{
		Default, Cancel, Destructive,
	}

	public class UIAlertAction : NSObject
	{
		internal Action<UIAlertAction> Handler;

		UIAlertAction () { }

		public static UIAlertAction Create (string title, UIAlertActionStyle style, Action<UIAlertAction> handler) =>
			new UIAlertAction { Title = title, Style = style, Handler = handler };

		public virtual string Title { get; private set; }
		public virtual UIAlertActionStyle Style { get; private set; }
		public virtual bool Enabled { get; set; } = true;
	}

	public class UIAlertController : UIViewController
	{
		readonly List<UIAlertAction> actions = new List<UIAlertAction> ();
		readonly List<UITextField> fields = new List<UITextField> ();

		public UIAlertController () { ModalPresentationStyle = UIModalPresentationStyle.OverFullScreen; }

		public static UIAlertController Create (string title, string message, UIAlertControllerStyle preferredStyle) =>
			new UIAlertController { Title = title, Message = message, PreferredStyle = preferredStyle };

		public virtual string Message { get; set; }
		public virtual UIAlertControllerStyle PreferredStyle { get; private set; }
		public virtual UIAlertAction [] Actions => actions.ToArray ();
		public virtual UITextField [] TextFields => fields.Count == 0 ? null : fields.ToArray ();
		public virtual UIAlertAction PreferredAction { get; set; }

		UIPopoverPresentationController popover;

		/// <summary>An action sheet has a popover presentation (where it points from on a large screen); an alert has none.</summary>
		public virtual UIPopoverPresentationController PopoverPresentationController =>
			PreferredStyle != UIAlertControllerStyle.ActionSheet ? null : popover ?? (popover = new UIPopoverPresentationController (this));

		public virtual void AddAction (UIAlertAction action)
		{
			if (action != null)
				actions.Add (action);
		}

		public virtual void AddTextField (Action<UITextField> configurationHandler)
		{
			var field = new UITextField (new CGRect (16, 0, 238, 24));
			fields.Add (field);
			configurationHandler?.Invoke (field);
		}

		public override void LoadView ()
		{
			var screen = UIScreen.MainScreen.Bounds;
			var width = (nfloat) 270;
			var box = new UIView ();
			nfloat y = 20;
			if (!string.IsNullOrEmpty (Title)) {
				box.AddSubview (new UILabel (new CGRect (16, y, width - 32, 22)) { Text = Title, TextAlignment = UITextAlignment.Center });
				y += 26;
			}
			if (!string.IsNullOrEmpty (Message)) {
				var h = UIStringMetrics.Measure (Message, UIFont.SystemFontOfSize (13), new CGSize (width - 32, 0), UILineBreakMode.WordWrap).Height;
				box.AddSubview (new UILabel (new CGRect (16, y, width - 32, h)) { Text = Message, Lines = 0, Font = UIFont.SystemFontOfSize (13), TextAlignment = UITextAlignment.Center });
				y += h + 4;
			}
			foreach (var f in fields) {
				f.Frame = new CGRect (16, y, width - 32, 24);
				box.AddSubview (f);
				y += 30;
			}
			y += 16;
			foreach (var a in actions) {
				var action = a;
				var b = new UIButton (new CGRect (0, y, width, 44)) { Enabled = a.Enabled };
				b.SetTitle (a.Title, UIControlState.Normal);
				b.TouchUpInside += (s, e) => DismissViewController (true, () => action.Handler?.Invoke (action));
				box.AddSubview (b);
				y += 44;
			}
			box.Frame = new CGRect ((screen.Width - width) / 2, (screen.Height - y) / 2, width, y);
			View = new UIView (screen) { BackgroundColor = UIColor.FromWhiteAlpha (0, 0.4f) };
			View.AddSubview (box);
		}
	}
}
