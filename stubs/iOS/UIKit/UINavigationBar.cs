// Stand-in of the iOS SDK: the navigation bar keeps its items (the top item's title is what it shows)
// and its look; the bar items of a navigation item keep their values.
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
		}

		public virtual void PushNavigationItem (UINavigationItem item, bool animated) => items.Add (item);

		public virtual UINavigationItem PopNavigationItem (bool animated)
		{
			var top = TopItem;
			if (top != null)
				items.RemoveAt (items.Count - 1);
			return top;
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
		public virtual UIView TitleView { get; set; }
		public virtual UIBarButtonItem BackBarButtonItem { get; set; }
		public virtual bool HidesBackButton { get; set; }
		public virtual bool LeftItemsSupplementBackButton { get; set; }
		public virtual void SetHidesBackButton (bool hides, bool animated) => HidesBackButton = hides;

		public virtual UIBarButtonItem LeftBarButtonItem {
			get => left.FirstOrDefault ();
			set => left = value == null ? new UIBarButtonItem [0] : new [] { value };
		}

		public virtual UIBarButtonItem RightBarButtonItem {
			get => right.FirstOrDefault ();
			set => right = value == null ? new UIBarButtonItem [0] : new [] { value };
		}

		public virtual UIBarButtonItem [] LeftBarButtonItems {
			get => left.Length == 0 ? null : (UIBarButtonItem []) left.Clone ();
			set => left = value ?? new UIBarButtonItem [0];
		}

		public virtual UIBarButtonItem [] RightBarButtonItems {
			get => right.Length == 0 ? null : (UIBarButtonItem []) right.Clone ();
			set => right = value ?? new UIBarButtonItem [0];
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
