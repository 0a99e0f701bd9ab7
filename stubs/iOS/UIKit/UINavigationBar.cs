// Stand-in of the iOS SDK: the navigation bar keeps its items (the top item's title is what it shows)
// and its look; the bar items of a navigation item keep their values. As on iOS, the top item's bar
// buttons (their custom views, or buttons showing their titles or images) and its title view are
// views in the bar, so they are seen and tapped.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UINavigationBar : UIView
	{
		readonly List<UINavigationItem> items = new List<UINavigationItem> ();

		public UINavigationBar () { }
		public UINavigationBar (CGRect frame) : base (frame) { }
		public UINavigationBar (NSCoder coder) : base (coder) { }
		protected internal UINavigationBar (IntPtr handle) : base (handle) { }

		public virtual UINavigationItem [] Items {
			get => items.ToArray ();
			set => SetItems (value, false);
		}

		public virtual UINavigationItem TopItem => items.LastOrDefault ();
		public virtual UINavigationItem BackItem => items.Count > 1 ? items [items.Count - 2] : null;

		public virtual void SetItems (UINavigationItem [] newItems, bool animated)
		{
			items.Clear ();
			if (newItems != null)
				items.AddRange (newItems);
			ShowTopItem ();
		}

		public virtual void PushNavigationItem (UINavigationItem item, bool animated)
		{
			items.Add (item);
			ShowTopItem ();
		}

		public virtual UINavigationItem PopNavigationItem (bool animated)
		{
			var top = TopItem;
			if (top != null)
				items.RemoveAt (items.Count - 1);
			ShowTopItem ();
			return top;
		}

		readonly List<UIView> itemViews = new List<UIView> ();

		/// <summary>Puts the top item's bar buttons (left from the left edge, right from the right edge) and its title view (centred) in the bar.</summary>
		internal void ShowTopItem ()
		{
			foreach (var v in itemViews)
				if (v.Superview == this)
					v.RemoveFromSuperview ();
			itemViews.Clear ();
			foreach (var item in items)
				item.Bar = null;
			var top = TopItem;
			if (top == null)
				return;
			top.Bar = this;
			nfloat x = 8;
			foreach (var b in top.LeftBarButtonItems ?? new UIBarButtonItem [0]) {
				var v = ViewOf (b);
				v.Frame = new CGRect (x, (Bounds.Height - v.Frame.Height) / 2, v.Frame.Width, v.Frame.Height);
				x += v.Frame.Width + 8;
			}
			nfloat right = Bounds.Width - 8;
			foreach (var b in top.RightBarButtonItems ?? new UIBarButtonItem [0]) {
				var v = ViewOf (b);
				right -= v.Frame.Width;
				v.Frame = new CGRect (right, (Bounds.Height - v.Frame.Height) / 2, v.Frame.Width, v.Frame.Height);
				right -= 8;
			}
			var title = top.TitleView;
			if (title != null) {
				var size = title.Frame.Width > 0 ? title.Frame.Size : title.Bounds.Size;
				title.Frame = new CGRect ((Bounds.Width - size.Width) / 2, (Bounds.Height - size.Height) / 2, size.Width, size.Height);
				AddSubview (title);
				itemViews.Add (title);
			}
		}

		UIView ViewOf (UIBarButtonItem item)
		{
			var view = item.CustomView;
			if (view == null) {
				var button = new UIButton (new CGRect (0, 0, 60, 30));
				if (item.Title != null)
					button.SetTitle (item.Title, UIControlState.Normal);
				if (item.Image != null)
					button.SetImage (item.Image, UIControlState.Normal);
				button.Enabled = item.Enabled;
				button.TouchUpInside += (s, e) => item.SendClicked ();
				view = button;
			}
			AddSubview (view);
			itemViews.Add (view);
			return view;
		}

		public virtual UIBarStyle BarStyle { get; set; }
		public virtual UIColor BarTintColor { get; set; }
		public virtual UIStringAttributes TitleTextAttributes { get; set; }
		public virtual bool Translucent { get; set; } = true;
		public virtual UIImage ShadowImage { get; set; }
		public virtual UIImage BackIndicatorImage { get; set; }
		public virtual UIImage BackIndicatorTransitionMaskImage { get; set; }

		readonly Dictionary<long, UIImage> backgrounds = new Dictionary<long, UIImage> ();
		public virtual void SetBackgroundImage (UIImage backgroundImage, UIBarMetrics barMetrics) => backgrounds [(long) barMetrics] = backgroundImage;
		public virtual UIImage GetBackgroundImage (UIBarMetrics forBarMetrics) => backgrounds.TryGetValue ((long) forBarMetrics, out var i) ? i : null;

		public override CGSize SizeThatFits (CGSize size) => new CGSize (size.Width, 44);
	}

	public enum UIBarMetrics : long
	{
		Default, Compact, DefaultPrompt = 101, CompactPrompt, LandscapePhone = Compact, LandscapePhonePrompt = CompactPrompt,
	}

	public class UINavigationItem : NSObject
	{
		UIBarButtonItem [] left = new UIBarButtonItem [0];
		UIBarButtonItem [] right = new UIBarButtonItem [0];

		public UINavigationItem () { }
		public UINavigationItem (string title) { Title = title; }

		public virtual string Title { get; set; }
		public virtual string Prompt { get; set; }

		/// <summary>The bar showing this item on top (stand-in only): it shows a change of the item's buttons or title view.</summary>
		internal UINavigationBar Bar;
		void Changed () => Bar?.ShowTopItem ();

		UIView titleView;
		public virtual UIView TitleView {
			get => titleView;
			set { titleView = value; Changed (); }
		}
		public virtual UIBarButtonItem BackBarButtonItem { get; set; }
		public virtual bool HidesBackButton { get; set; }
		public virtual bool LeftItemsSupplementBackButton { get; set; }
		public virtual void SetHidesBackButton (bool hides, bool animated) => HidesBackButton = hides;

		public virtual UIBarButtonItem LeftBarButtonItem {
			get => left.FirstOrDefault ();
			set { left = value == null ? new UIBarButtonItem [0] : new [] { value }; Changed (); }
		}

		public virtual UIBarButtonItem RightBarButtonItem {
			get => right.FirstOrDefault ();
			set { right = value == null ? new UIBarButtonItem [0] : new [] { value }; Changed (); }
		}

		public virtual UIBarButtonItem [] LeftBarButtonItems {
			get => left.Length == 0 ? null : (UIBarButtonItem []) left.Clone ();
			set { left = value ?? new UIBarButtonItem [0]; Changed (); }
		}

		public virtual UIBarButtonItem [] RightBarButtonItems {
			get => right.Length == 0 ? null : (UIBarButtonItem []) right.Clone ();
			set { right = value ?? new UIBarButtonItem [0]; Changed (); }
		}

		public virtual void SetLeftBarButtonItem (UIBarButtonItem item, bool animated) => LeftBarButtonItem = item;
		public virtual void SetRightBarButtonItem (UIBarButtonItem item, bool animated) => RightBarButtonItem = item;
		public virtual void SetLeftBarButtonItems (UIBarButtonItem [] items, bool animated) => LeftBarButtonItems = items;
		public virtual void SetRightBarButtonItems (UIBarButtonItem [] items, bool animated) => RightBarButtonItems = items;
	}

	public class UIBarItem : NSObject
	{
		public virtual string Title { get; set; }
		public virtual UIImage Image { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual nint Tag { get; set; }
		public virtual UIEdgeInsets ImageInsets { get; set; }
		public virtual UIAccessibilityTrait AccessibilityTraits { get; set; }

		readonly System.Collections.Generic.Dictionary<UIControlState, UITextAttributes> titleTextAttributes = new System.Collections.Generic.Dictionary<UIControlState, UITextAttributes> ();
		public virtual void SetTitleTextAttributes (UITextAttributes attributes, UIControlState state) => titleTextAttributes[state] = attributes;
		public virtual UITextAttributes GetTitleTextAttributes (UIControlState state) => titleTextAttributes.TryGetValue (state, out var a) ? a : null;
	}

	public class UIBarButtonItem : UIBarItem
	{
		public UIBarButtonItem () { }
		public UIBarButtonItem (UIView customView) { CustomView = customView; }
		public UIBarButtonItem (UIBarButtonSystemItem systemItem) { SystemItem = systemItem; }
		public UIBarButtonItem (UIBarButtonSystemItem systemItem, EventHandler handler) : this (systemItem) { Clicked += handler; }
		public UIBarButtonItem (string title, UIBarButtonItemStyle style, EventHandler handler) { Title = title; Style = style; Clicked += handler; }
		public UIBarButtonItem (UIImage image, UIBarButtonItemStyle style, EventHandler handler) { Image = image; Style = style; Clicked += handler; }
		public UIBarButtonItem (string title, UIBarButtonItemStyle style, NSObject target, ObjCRuntime.Selector action) { Title = title; Style = style; }
		public UIBarButtonItem (UIImage image, UIBarButtonItemStyle style, NSObject target, ObjCRuntime.Selector action) { Image = image; Style = style; }
		public UIBarButtonItem (UIBarButtonSystemItem systemItem, NSObject target, ObjCRuntime.Selector action) : this (systemItem) { }
		/// <summary>An item whose title is an icon font's glyph in the font and colour (the app's icon buttons).</summary>
		public UIBarButtonItem (string title, UIFont font, EventHandler handler, UIColor color) { Title = title; TintColor = color; Clicked += handler; SetTitleTextAttributes (new UITextAttributes { Font = font, TextColor = color }, UIControlState.Normal); }

		public UIBarButtonSystemItem? SystemItem { get; }
		public virtual UIView CustomView { get; set; }
		public virtual UIBarButtonItemStyle Style { get; set; }
		public virtual nfloat Width { get; set; }
		public virtual UIColor TintColor { get; set; }

		public event EventHandler Clicked;

		/// <summary>Taps the item: raises Clicked (stand-in only).</summary>
		public void SendClicked () => Clicked?.Invoke (this, EventArgs.Empty);
	}

	public class UIToolbar : UIView
	{
		public UIToolbar () { }
		public UIToolbar (CGRect frame) : base (frame) { }
		public UIToolbar (NSCoder coder) : base (coder) { }
		protected internal UIToolbar (IntPtr handle) : base (handle) { }

		public virtual UIBarButtonItem [] Items { get; set; }
		public virtual void SetItems (UIBarButtonItem [] items, bool animated) => Items = items;
		public virtual UIBarStyle BarStyle { get; set; }
		public virtual UIColor BarTintColor { get; set; }
		public virtual bool Translucent { get; set; } = true;
	}
}
