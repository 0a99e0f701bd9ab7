// Stand-in of the iOS SDK: a window, the root of a view tree. Setting RootViewController puts its view in
// the window; MakeKeyAndVisible makes it the application's key window and shows the root controller.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIWindow : UIView
	{
		UIViewController root;

		public UIWindow () : this (UIScreen.MainScreen.Bounds) { }
		public UIWindow (CGRect frame) : base (frame) { }
		public UIWindow (NSCoder coder) : base (coder) { }
		protected internal UIWindow (IntPtr handle) : base (handle) { }

		public static NSString DidBecomeVisibleNotification { get; } = new NSString ("UIWindowDidBecomeVisibleNotification");
		public static NSString DidBecomeHiddenNotification { get; } = new NSString ("UIWindowDidBecomeHiddenNotification");
		public static NSString DidBecomeKeyNotification { get; } = new NSString ("UIWindowDidBecomeKeyNotification");
		public static NSString DidResignKeyNotification { get; } = new NSString ("UIWindowDidResignKeyNotification");
		public static NSString KeyboardWillShowNotification => UIKeyboard.WillShowNotification;
		public static NSString KeyboardDidShowNotification => UIKeyboard.DidShowNotification;
		public static NSString KeyboardWillHideNotification => UIKeyboard.WillHideNotification;
		public static NSString KeyboardDidHideNotification => UIKeyboard.DidHideNotification;

		public virtual nfloat WindowLevel { get; set; }
		public virtual UIScreen Screen { get; set; } = UIScreen.MainScreen;
		public virtual bool IsKeyWindow => UIApplication.SharedApplication?.KeyWindow == this;
		public bool Visible { get; private set; }

		public virtual UIViewController RootViewController {
			get => root;
			set {
				if (value == root)
					return;
				var old = root;
				var showing = Visible && !Hidden;
				if (showing) {
					old?.BeginAppearance (false, false);
					value?.BeginAppearance (true, false);
				}
				if (old != null && old.IsViewLoaded && old.View.Superview == this)
					old.View.RemoveFromSuperview ();
				root = value;
				if (value != null) {
					var v = value.View;
					v.Frame = Bounds;
					AddSubview (v);
				}
				if (showing) {
					value?.LayoutView ();
					old?.EndAppearance (false, false);
					value?.EndAppearance (true, false);
				}
			}
		}

		public virtual void MakeKeyWindow ()
		{
			var app = UIApplication.SharedApplication;
			if (app == null)
				return;
			var old = app.KeyWindow;
			if (old == this)
				return;
			old?.ResignKeyWindow ();
			app.SetKeyWindow (this);
			BecomeKeyWindow ();
		}

		/// <summary>Makes this the key window and shows it; the root controller's view appears.</summary>
		public virtual void MakeKeyAndVisible ()
		{
			MakeKeyWindow ();
			Hidden = false;
			UIApplication.SharedApplication?.AddWindow (this);
			if (Visible)
				return;
			Visible = true;
			root?.BeginAppearance (true, false);
			root?.LayoutView ();
			root?.EndAppearance (true, false);
		}

		public virtual void BecomeKeyWindow () { }
		public virtual void ResignKeyWindow () { }

		public virtual CGPoint ConvertPointToWindow (CGPoint point, UIWindow window) => ConvertPointToView (point, window);
		public virtual CGPoint ConvertPointFromWindow (CGPoint point, UIWindow window) => ConvertPointFromView (point, window);
		public virtual CGRect ConvertRectToWindow (CGRect rect, UIWindow window) => ConvertRectToView (rect, window);
		public virtual CGRect ConvertRectFromWindow (CGRect rect, UIWindow window) => ConvertRectFromView (rect, window);

		public virtual void SendEvent (UIEvent evt) { }

		/// <summary>Runs the layout pass on the whole window (root controller around its view's pass).</summary>
		public void LayoutWindow ()
		{
			if (root != null && root.IsViewLoaded)
				root.LayoutView ();
			LayoutIfNeeded ();
		}

		/// <summary>The screen as a person would see it: one line per visible view (type, frame, text, title or
		/// image name, and the background colour, a label's text colour and font where set), indented two spaces
		/// per depth.</summary>
		public string DescribeScreen ()
		{
			var sb = new StringBuilder ();
			Describe (this, 0, sb);
			return sb.ToString ();
		}

		static string N (nfloat v) => ((double) v).ToString ("0.##", CultureInfo.InvariantCulture);

		static void Describe (UIView view, int depth, StringBuilder sb)
		{
			if (view.Hidden || view.Alpha <= 0.01f)
				return;
			var f = view.Frame;
			sb.Append (' ', depth * 2).Append (view.GetType ().Name)
				.Append (" (").Append (N (f.X)).Append (", ").Append (N (f.Y)).Append (", ").Append (N (f.Width)).Append (", ").Append (N (f.Height)).Append (')');
			var text = Content (view);
			if (!string.IsNullOrEmpty (text))
				sb.Append (' ').Append (text);
			if (view.BackgroundColor != null)
				sb.Append (" background=").Append (Hex (view.BackgroundColor));
			var label = view as UILabel;
			if (label != null && label.TextColor != null && Hex (label.TextColor) != Hex (UIColor.Black))
				sb.Append (" color=").Append (Hex (label.TextColor));
			if (label != null && label.Font != null && !label.Font.Equals (UIFont.SystemFontOfSize (17)))
				sb.Append (" font=\"").Append (label.Font).Append ('"');
			sb.Append ('\n');
			foreach (var v in view.Subviews)
				Describe (v, depth + 1, sb);
		}

		static string Hex (UIColor color)
		{
			nfloat r, g, b, a;
			color.GetRGBA (out r, out g, out b, out a);
			Func<nfloat, string> x = c => ((int) Math.Round ((double) c * 255)).ToString ("X2");
			return "#" + x (r) + x (g) + x (b) + (a < 1 ? x (a) : "");
		}

		static string Content (UIView view)
		{
			switch (view) {
			case UILabel l:
				return l.Text == null ? null : "text=\"" + l.Text + "\"";
			case UITextView v:
				return string.IsNullOrEmpty (v.Text) ? null : "text=\"" + v.Text + "\"";
			case UITextField t:
				return "text=\"" + (string.IsNullOrEmpty (t.Text) ? "" : t.Text) + "\"" + (string.IsNullOrEmpty (t.Text) && !string.IsNullOrEmpty (t.Placeholder) ? " placeholder=\"" + t.Placeholder + "\"" : "");
			case UIButton b:
				var title = b.CurrentTitle;
				var image = b.CurrentImage?.Name ?? b.CurrentBackgroundImage?.Name;
				return (title != null ? "title=\"" + title + "\"" : "") + (image != null ? (title != null ? " " : "") + "image=\"" + image + "\"" : "");
			case UIImageView i:
				return i.Image == null ? null : "image=\"" + (i.Image.Name ?? "") + "\"";
			case UISegmentedControl s:
				return "segments=\"" + string.Join ("|", Enumerable.Range (0, (int) s.NumberOfSegments).Select (i => s.TitleAt (i))) + "\"";
			case UISwitch w:
				return w.On ? "on" : "off";
			case UINavigationBar n:
				var tint = n.BarTintColor == null ? "" : "tint=" + Hex (n.BarTintColor);
				return n.TopItem?.Title == null ? (tint == "" ? null : tint) : "title=\"" + n.TopItem.Title + "\"" + (tint == "" ? "" : " " + tint);
			case MapKit.MKMapView m:
				Func<CoreLocation.CLLocationCoordinate2D, string> at = c => c.Latitude.ToString ("0.####", CultureInfo.InvariantCulture) + "," + c.Longitude.ToString ("0.####", CultureInfo.InvariantCulture);
				var pins = m.Annotations.OfType<MapKit.MKAnnotation> ().Where (a => !(a is MapKit.MKUserLocation)).Select (a => at (a.Coordinate) + (string.IsNullOrEmpty ((a as MapKit.MKShape)?.Title ?? a.Title) ? "" : " " + ((a as MapKit.MKShape)?.Title ?? a.Title))).ToArray ();
				var you = m.ShowsUserLocation && m.UserLocation.Location != null ? "you=\"" + at (m.UserLocation.Coordinate) + "\"" : null;
				var shown = (pins.Length == 0 ? "" : "pins=\"" + string.Join ("|", pins) + "\"") + (you == null ? "" : (pins.Length == 0 ? "" : " ") + you);
				return shown.Length == 0 ? null : shown;
			case UIWebView u:
				return string.IsNullOrEmpty (u.PageText) ? null : "text=\"" + u.PageText + "\"";
			case WebKit.WKWebView w:
				return w.PageText != null ? "text=\"" + w.PageText + "\"" : w.Url == null ? null : "url=\"" + w.Url.AbsoluteString + "\"";
			default:
				return null;
			}
		}
	}
}
