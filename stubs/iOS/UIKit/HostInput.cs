// Stand-in of the iOS SDK: the host's input, what a user's finger and keyboard would give. UIApplication.Main
// reads one command a line from standard input once the app is idle; after each the main loop runs until idle
// and the key window's tree is printed again, under a line naming the command.
//   tap TEXT          the view that shows TEXT (label text, button title, field placeholder, image name, segment
//                     title) is tapped
//   type TEXT=VALUE   the text field or view whose placeholder or text is TEXT gets VALUE typed into it
//   back              the top navigation controller pops, or the presented controller is dismissed
//   draw X,Y X,Y ...  one stroke through the points (window coordinates) on the view under the first point
//   pull              the list on the screen is pulled down to refresh (its refresh control fires)
//   swipe left|right  the topmost view that pans is swiped: the finger moves left or right
//   link TEXT         the link that reads TEXT in the web page on the screen is tapped
//   location LAT,LON  the device gets that location fix (its GPS finds it)
//   push JSON         a push message with that payload arrives (e.g. push {"data":{"alert":"Hi","contentId":"7"}})
//   local ID          the scheduled local notification whose user info holds ID (or whose text is ID) fires
//   background        the user leaves the app (home button)
//   foreground        the user opens the app again
//   scan TEXT         the camera sees a code whose text is TEXT (the scanner on the screen reads it)
//   shake             the device is shaken (its gyroscope turns fast)
//   beacon UUID MAJOR MINOR PROXIMITY  that beacon comes into range (Immediate, Near, Far; Unknown: out of range)
//   pick TEXT=VALUE   the picker of the field whose placeholder or text is TEXT is turned to the row VALUE
//   delete TEXT       the table row that shows TEXT is swiped left and its Delete button tapped
// Other stand-in folders add their device's events with Add.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	static class HostInput
	{
		static readonly Dictionary<string, Func<string, string>> commands = new Dictionary<string, Func<string, string>> {
			{ "tap", Tap },
			{ "type", Type },
			{ "back", _ => Back () },
			{ "draw", Draw },
			{ "pull", _ => Pull () },
			{ "swipe", Swipe },
			{ "link", WebKit.WKWebView.FollowLink },
			{ "location", CoreLocation.CLLocationManager.HostLocation },
			{ "scan", AVFoundation.HostCamera.Scan },
			{ "shake", CoreMotion.CMMotionManager.HostShake },
			{ "beacon", CoreLocation.CLLocationManager.HostBeacon },
			{ "toggle", UISwitch.HostToggle },
			{ "push", UIApplication.HostPush },
			{ "local", UIApplication.HostLocal },
			{ "background", _ => UIApplication.HostBackground () },
			{ "foreground", _ => UIApplication.HostForeground () },
			{ "pick", UIPickerView.HostPick },
			{ "delete", Delete },
			{ "wait", Wait },
		};

		/// <summary>Adds a command; its handler gets the rest of the line and answers null when done, else what went wrong.</summary>
		internal static void Add (string name, Func<string, string> handler) => commands [name] = handler;

		/// <summary>Runs each line of the input as a command, printing the screen after each, until the input ends.</summary>
		internal static void Run (TextReader input)
		{
			string line;
			while ((line = input.ReadLine ()) != null) {
				line = line.Trim ();
				if (line.Length == 0)
					continue;
				Console.WriteLine ("> " + line);
				var message = Execute (line);
				if (message != null)
					Console.WriteLine (message);
				UIApplication.RunUntilDone ();
				Console.Write (UIApplication.DescribeScreen ());
			}
		}

		internal static string Execute (string line)
		{
			var space = line.IndexOf (' ');
			var name = space < 0 ? line : line.Substring (0, space);
			var rest = space < 0 ? "" : line.Substring (space + 1).Trim ();
			Func<string, string> handler;
			if (!commands.TryGetValue (name, out handler))
				return "Unknown command: " + name + " (commands: " + string.Join (", ", commands.Keys) + ")";
			return handler (rest);
		}

		static IEnumerable<UIView> Visible (UIView view)
		{
			if (view.Hidden || view.Alpha <= 0.01f)
				yield break;
			yield return view;
			foreach (var v in view.Subviews.SelectMany (Visible))
				yield return v;
		}

		/// <summary>The topmost visible view (the last drawn) that matches; null without a key window or a match.</summary>
		static T Find<T> (Func<T, bool> shows) where T : UIView
		{
			var window = UIApplication.SharedApplication?.KeyWindow;
			return window == null ? null : Visible (window).OfType<T> ().LastOrDefault (shows);
		}

		static bool Shows (UIView view, string text)
		{
			switch (view) {
			case UILabel l:
				return l.Text == text;
			case UIButton b:
				return b.CurrentTitle == text || b.CurrentImage?.Name == text || b.CurrentBackgroundImage?.Name == text;
			case UITextField f:
				return f.Placeholder == text;
			case UIImageView i:
				return i.Image?.Name == text;
			case UISegmentedControl s:
				return Segment (s, text) >= 0;
			default:
				return false;
			}
		}

		static int Segment (UISegmentedControl control, string title)
		{
			for (int i = 0; i < control.NumberOfSegments; i++)
				if (control.TitleAt (i) == title)
					return i;
			return -1;
		}

		static string Tap (string text)
		{
			var view = Find<UIView> (v => Shows (v, text));
			if (view == null)
				return "No view shows \"" + text + "\".";
			var segments = view as UISegmentedControl;
			if (segments != null) {
				segments.SelectedSegment = Segment (segments, text);
				segments.SendActionForControlEvents (UIControlEvent.ValueChanged);
				return null;
			}
			if (TapFrom (view))
				return null;
			// A view that takes no touches (a label, an image) lets the finger through to the view under it.
			var window = UIApplication.SharedApplication?.KeyWindow;
			var under = view.UserInteractionEnabled || window == null ? null
				: window.HitTest (view.ConvertPointToView (new CGPoint (view.Bounds.Width / 2, view.Bounds.Height / 2), window), null);
			if (under != null && TapFrom (under))
				return null;
			return "Nothing happens when \"" + text + "\" is tapped.";
		}

		/// <summary>The nearest tap gesture, control or table row of the view or its ancestors takes the tap; false when none does.</summary>
		static bool TapFrom (UIView view)
		{
			for (var v = view; v != null; v = v.Superview) {
				if (!v.UserInteractionEnabled)
					continue;
				var tap = v.GestureRecognizers?.OfType<UITapGestureRecognizer> ().FirstOrDefault (g => g.Enabled);
				if (tap != null) {
					tap.Reset ();
					tap.State = UIGestureRecognizerState.Ended;
					return true;
				}
				var control = v as UIControl;
				if (control != null && control.Enabled) {
					// A tap touches the control down, then lifts inside it.
					control.SendActionForControlEvents (UIControlEvent.TouchDown);
					control.SendActionForControlEvents (UIControlEvent.TouchUpInside);
					return true;
				}
				var cell = v as UITableViewCell;
				UITableView table = null;
				for (var s = cell?.Superview; s != null && table == null; s = s.Superview)
					table = s as UITableView;
				var row = table?.IndexPathForCell (cell);
				if (row != null) {
					table.TapRow (row);
					return true;
				}
			}
			return false;
		}

		static string Type (string argument)
		{
			var eq = argument.IndexOf ('=');
			if (eq < 0)
				return "type TEXT=VALUE";
			var text = argument.Substring (0, eq);
			var value = argument.Substring (eq + 1);
			var field = Find<UITextField> (f => f.Placeholder == text || f.Text == text);
			if (field != null) {
				field.BecomeFirstResponder ();
				field.Text = value;
				field.SendActionForControlEvents (UIControlEvent.EditingChanged);
				NSNotificationCenter.DefaultCenter.PostNotificationName (UITextField.TextFieldTextDidChangeNotification, field);
				field.ResignFirstResponder ();
				return null;
			}
			var textView = Find<UITextView> (t => t.Text == text);
			if (textView == null)
				return "No text field shows \"" + text + "\".";
			textView.BecomeFirstResponder ();
			textView.Text = value;
			textView.Delegate?.Changed (textView);
			textView.OnChanged ();
			textView.ResignFirstResponder ();
			return null;
		}

		/// <summary>The deepest navigation controller on the screen whose stack can be popped, in the topmost
		/// presented controller (or the root).</summary>
		static UINavigationController Poppable (UIViewController controller)
		{
			UINavigationController found = null;
			while (controller != null) {
				var navigation = controller as UINavigationController;
				if (navigation != null) {
					if (navigation.ViewControllers.Length > 1)
						found = navigation;
					controller = navigation.TopViewController;
				} else {
					controller = controller.ChildViewControllers.LastOrDefault (c => c.IsViewLoaded && c.View.Window != null && !c.View.Hidden);
				}
			}
			return found;
		}

		/// <summary>`wait SECONDS`: that much time passes (e.g. a screen's polling timer fires).</summary>
		static string Wait (string seconds)
		{
			double value;
			if (!double.TryParse (seconds, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) || value < 0)
				return "wait takes a number of seconds.";
			Foundation.NSRunLoop.Main.Advance (value);
			return null;
		}

		static string Back ()
		{
			var top = UIApplication.SharedApplication?.KeyWindow?.RootViewController;
			if (top == null)
				return "Nothing to go back from.";
			while (top.PresentedViewController != null)
				top = top.PresentedViewController;
			var navigation = Poppable (top);
			if (navigation != null)
				navigation.PopViewController (true);
			else if (top.PresentingViewController != null)
				top.DismissViewController (true, null);
			else
				return "Nothing to go back from.";
			return null;
		}

		static string Pull ()
		{
			var control = Find<UIRefreshControl> (c => c.Enabled);
			if (control == null)
				return "Nothing here can be pulled to refresh.";
			control.BeginRefreshing ();
			control.SendActionForControlEvents (UIControlEvent.ValueChanged);
			return null;
		}

		static string Swipe (string direction)
		{
			var dx = direction == "left" ? -120 : direction == "right" ? 120 : 0;
			if (dx == 0)
				return "swipe left|right";
			var window = UIApplication.SharedApplication?.KeyWindow;
			var pan = window == null ? null : Visible (window).Reverse ()
				.SelectMany (v => v.GestureRecognizers?.OfType<UIPanGestureRecognizer> () ?? Enumerable.Empty<UIPanGestureRecognizer> ())
				.FirstOrDefault (g => g.Enabled);
			if (pan == null)
				return "Nothing here can be swiped.";
			pan.Reset ();
			pan.SetTranslation (new CGPoint (dx, 0), pan.View);
			pan.State = UIGestureRecognizerState.Ended;
			return null;
		}

		static string Draw (string argument)
		{
			var points = new List<CGPoint> ();
			foreach (var pair in argument.Split (new [] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
				var xy = pair.Split (',');
				double x, y;
				if (xy.Length != 2 || !double.TryParse (xy [0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
					|| !double.TryParse (xy [1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
					return "draw X1,Y1 X2,Y2 ...";
				points.Add (new CGPoint (x, y));
			}
			var window = UIApplication.SharedApplication?.KeyWindow;
			var view = points.Count == 0 ? null : window?.HitTest (points [0], null);
			if (view == null)
				return "Nothing to draw on.";
			for (int i = 0; i < points.Count; i++) {
				var at = view.ConvertPointFromView (points [i], window);
				var before = view.ConvertPointFromView (points [Math.Max (0, i - 1)], window);
				var touches = new NSSet (new UITouch (view, at, before));
				if (i == 0)
					view.TouchesBegan (touches, null);
				else if (i < points.Count - 1)
					view.TouchesMoved (touches, null);
				else
					view.TouchesEnded (touches, null);
			}
			if (points.Count == 1)
				view.TouchesEnded (new NSSet (new UITouch (view, view.ConvertPointFromView (points [0], window))), null);
			return null;
		}

		/// <summary>
		/// The table row that shows the text is swiped left and its Delete button tapped: its source commits
		/// the deletion, when the source deletes rows (overrides CommitEditingStyle) and lets this one be edited.
		/// </summary>
		static string Delete (string text)
		{
			var view = Find<UIView> (v => Shows (v, text));
			if (view == null)
				return "No view shows \"" + text + "\".";
			UITableViewCell cell = null;
			for (var v = view; v != null && cell == null; v = v.Superview)
				cell = v as UITableViewCell;
			UITableView table = null;
			for (var s = cell?.Superview; s != null && table == null; s = s.Superview)
				table = s as UITableView;
			var row = table?.IndexPathForCell (cell);
			var source = table?.Source;
			if (row == null || source == null)
				return "\"" + text + "\" is not in a table row.";
			if (source.GetType ().GetMethod ("CommitEditingStyle").DeclaringType == typeof (UITableViewSource)
				|| !source.CanEditRow (table, row) || source.EditingStyleForRow (table, row) != UITableViewCellEditingStyle.Delete)
				return "The row of \"" + text + "\" cannot be deleted.";
			source.CommitEditingStyle (table, UITableViewCellEditingStyle.Delete, row);
			return null;
		}
	}
}
