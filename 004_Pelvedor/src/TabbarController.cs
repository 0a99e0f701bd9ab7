using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor {
	[Widget ("Menu", 1, "Tabbar")]
	[Widget ("Menu", 3, "Infinity")]
	[Preserve (AllMembers = true)]
	class TabbarController : BaseSubViewController {
		protected nfloat TabbarHeight;

		protected DWLinearLayout tabbar;

		bool showIcons;
		List<ApplicationItem> Children;
		protected List<DWTabbarItem> Tabs;
		int tabItemCount;
		DWTabbarItem MoreTab;
		bool showTitles;
		protected MenuLayoutData settings;
		nfloat tabSpacing;
		WidgetBase MoreMenu;

		DWTabbarItem selected;

		/// <summary>
		/// Display 3 of the menu widget is the infinity bar; display 1 is the plain tab bar.
		/// </summary>
		bool IsInfinity {
			get { return ApplicationItem != null && ApplicationItem.WidgetId == "3"; }
		}

		bool IndicatorsEnabled {
			get { return ApplicationItem != null && string.Equals (ApplicationItem ["IndicatorsEnabled"], "true", StringComparison.OrdinalIgnoreCase); }
		}

		bool UsesSiblingNavigation {
			get { return ApplicationItem != null && ApplicationItem.UsesSiblingNavigation; }
		}

		public override ApplicationItem ApplicationItem {
			set {
				base.ApplicationItem = value;

				settings = new MenuLayoutData ();
				// Icons are shown when at least one child has a tab bar icon.
				showIcons = value != null && value.Children != null && value.Children.Count ((x) => x.Image != null) > 0;
			}
		}

		public DWTabbarItem Selected {
			set {
				// The previous tab is shown unselected again.
				if (selected != null && selected != value)
					selected.IsSelected = false;
				selected = value;
				// The setter needs a non-null value, because it marks the item selected.
				selected.IsSelected = true;
			}
		}

		/// <summary>
		/// Marks the tab at the given position selected without opening its page, as a header
		/// inside the page does when it switches.
		/// </summary>
		public int SelectedTab {
			set {
				if (Tabs != null && value >= 0 && value < Tabs.Count)
					Selected = Tabs [value];
			}
		}

		protected override void PlaceChildViewController (UIViewController ctrl)
		{
			// The child fills the area above the bar. For example, a 568-point area with a
			// 44-point bar leaves 524 points for content.
			ctrl.View.Frame = new RectangleF ((float)View.Bounds.X, (float)View.Bounds.Y, (float)View.Bounds.Width, (float)View.Bounds.Height - (float)TabbarHeight);
			ctrl.View.AutoresizingMask = UIViewAutoresizing.FlexibleMargins | UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight;
			ctrl.View.ClipsToBounds = true;
			View.InsertSubviewAbove (ctrl.View, null);
			AddChildViewController (ctrl);

			//set after children are added
			int tag = 0;
			this.tabItemCount = 0;
			// Scans at most the first five tab views backwards. It selects the one tagged 0 and
			// records its position.
			for (int i = Math.Min (this.tabbar.Subviews.Length, 5) - 1; i >= 0; --i) {
				if (this.tabbar.Subviews[i].Tag == 0 && tabbar.Subviews [i] is DWTabbarItem) {
					((DWTabbarItem)tabbar.Subviews [i]).IsSelected = true;
					tag = i;
				}
			}
			this.tabItemCount = tag;
		}

		public TabbarController ()
		{
		}

		public TabbarController (IntPtr ptr) :
		base (ptr)
		{
		}

		public virtual void SelectItem (DWTabbarItem item)
		{
			// The more tab leaves this controller and opens the more menu.
			if (item == MoreTab) {
				MoreMenu = MoreMenu ?? MakeMoreMenuItem ().LoadViewController (NavigationController) as WidgetBase;
				if (MoreMenu != null)
					PushViewControllerDW (MoreMenu, true, null, MoreMenu.ApplicationItem);
				return;
			}

			var index = Tabs.IndexOf (item);
			tabItemCount = index;

			var sibling = PopSibling (SplitMasterBehaviour == SplitMasterBehaviour.DoMasterUpdate? 0: -1) as BaseSubViewController;
			if (sibling != null && sibling.CurrentActiveViewController is IAMSiblingSelected) {
				var ctrl = (IAMSiblingSelected)sibling.CurrentActiveViewController;

				ctrl.OnSwitch ();
			}

			var shownController = CurrentActiveViewController;
			ActiveItem = Children [index];

			// A tab whose page was made before reuses that page instead of creating a new one.
			var hasBounced = CurrentActiveViewController != null;
			var newController = hasBounced? CurrentActiveViewController: item.Controller ?? Children[index].LoadViewController (NavigationController);
			// A tab without a page leaves the page shown before active.
			if (newController == null) {
				ActiveItem = selected != null ? selected.AppItem : null;
				return;
			}

			// In split mode other than master update, the split sibling itself, as master, is
			// shown.
			if (SplitMasterBehaviour != SplitMasterBehaviour.None && SplitMasterBehaviour != SplitMasterBehaviour.DoMasterUpdate) {
				var splitSibling = sibling as ISplitMaster;
				if (splitSibling != null && splitSibling.CanBeMaster) {
					newController = (UIViewController)splitSibling;
				}
			}

			// Reselecting the current tab only pops a navigation controller back to its root.
			if (newController == shownController) {
				var newSplitMaster = newController as UINavigationController;
				if(newSplitMaster != null)
					newSplitMaster.PopToRootViewController(true);
				return;
			}

			// With indicators on, a sibling header handles the change through its own tab index.
			if(IndicatorsEnabled == true && sibling is IAMSiblingNavigation<UIViewController>) {
				((IAMSiblingNavigation<UIViewController>)sibling).MoveTo(index);
			} else {
				if (sibling != null)
					PushSibling (sibling);

				if (hasBounced) {
					newController.View.Frame = new RectangleF ((float)View.Bounds.X, (float)View.Bounds.Y, (float)View.Bounds.Width, (float)View.Bounds.Height - (float)TabbarHeight);
					View.InsertSubviewAbove (newController.View, null);
				} else
					PlaceChildViewController (newController);
			}

			CurrentActiveViewController = newController;
			item.Controller = newController;
			Selected = item;
		}

		/// <summary>
		/// The menu behind the more tab: a list of the children that have no tab of their own.
		/// </summary>
		ApplicationItem MakeMoreMenuItem ()
		{
			return new ApplicationItem (Guid.NewGuid (), "...", ApplicationItem.Id) {
				Widget = "Menu",
				WidgetId = "2",
				Parent = ApplicationItem,
				Children = Children.Skip (4).ToList ()
			};
		}

		public override void SetChildViewController (UIViewController controller)
		{
			var hasBounced = CurrentActiveViewController != null;

			if (UsesSiblingNavigation == false) {
				var ctlr = CurrentActiveViewController;
				if (ctlr == controller)
					return;

				if (ctlr != null)
					ctlr.RemoveFromParentViewController ();

				PlaceChildViewController (controller);
			} else if (selected != null) {
				BaseSubViewController child;
				if (hasBounced) {
					var ctrl = CurrentActiveViewController;
					child = PopSibling (-1) as BaseSubViewController;

					controller = ctrl;
				} else {
					child = PopSibling (SplitMasterBehaviour == SplitMasterBehaviour.DoMasterUpdate? 0: -1) as BaseSubViewController;
				}

				if (child != null && child.CurrentActiveViewController is IAMSiblingSelected) {
					var ctrl2 = (IAMSiblingSelected)child.CurrentActiveViewController;

					ctrl2.OnSwitch ();
				}

				if (child != null)
					PushSibling (child);

				if (hasBounced) {
					controller.View.Frame = new RectangleF ((float)View.Bounds.X, (float)View.Bounds.Y, (float)View.Bounds.Width, (float)View.Bounds.Height - (float)TabbarHeight);
					View.InsertSubviewAbove (controller.View, null);
				} else
					PlaceChildViewController (controller);
			} else {
				if (controller == MoreMenu) {
					PlaceChildViewController (controller);
				} else {
					var ctrl = CurrentActiveViewController;
					if (ctrl == controller)
						return;

					if (ctrl != null)
						ctrl.RemoveFromParentViewController ();
					
					PlaceChildViewController (controller);
				}
			}
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// The infinity bar is 1.3 times 44, which is 57.2 points. Indicators override either
			// height to 90.
			TabbarHeight = 44.0f * (IsInfinity? 1.3f: 1.0f);
			if (this.IndicatorsEnabled == true)
			{
				TabbarHeight = 90.0f;
			}

			// Infinity shows the grandchildren of the first child, unless there are no children.
			var children = ApplicationItem.Children ?? new List<ApplicationItem> ();
			Children = !IsInfinity || children.Count == 0? children: children[0].Children ?? new List<ApplicationItem> ();

			settings = settings ?? new MenuLayoutData ();
		}

		public virtual void InitializeItems()
		{
			base.ViewDidLoad ();
			
			// Up to five tabs in TABBAR mode are 64 points wide; otherwise the bar is shared out
			// evenly, leaving the 5-point padding on the left.
			// With a more tab, four tabs and the more tab share the bar.
			var hasMore = !IsInfinity && Children.Count > 5;
			var count = hasMore? 5: Children.Count;
			var tabWidth = !IsInfinity && count <= 5? 64.0f: (float)(tabbar.Frame.Size.Width - 5.0f - (count - 1) * tabSpacing) / Math.Max (count, 1);
			var tabSize = new CGSize (tabWidth, tabbar.Frame.Size.Height);
			var theme = ApplicationItem.Style ?? Theme;

			Children.Take (hasMore? 4: Children.Count).ToList ().ForEach(child => {
				// The tab title is picked from the non-"#empty#" texts, preferring the tab bar title.
				// A single space is used when both are empty.
				var segmentText = new [] {
					child ["MenuTabbarTitle"],
					child.Caption
				}.Where ((x) => !string.IsNullOrEmpty (x) && x != "#empty#").FirstOrDefault () ?? " ";

				var dws = new DWTabbarItem (theme, new CGRect (CGPoint.Empty, tabSize), showIcons? child.Image: null, segmentText, false, showTitles, UIFont.SystemFontOfSize (13.0f), showIcons) {
					AppItem = child,
					OnClick = SelectItem
				};

				if (showTitles) {
					dws.TextColor = (!IsInfinity ? UIColor.Blue : UIColor.White).ToHexString (false);
				}

				dws.Frame = new CGRect (5.0f + tabItemCount * (tabWidth + tabSpacing), 0, tabWidth, tabbar.Frame.Size.Height);
				tabbar.AddSubview (dws);

				// Tags follow creation order, starting from the current tabItemCount.
				dws.Tag = tabItemCount++;
				Tabs.Add (dws);
				((DWTabbar)tabbar).BarItems.Add (dws);
				TabbarItems [child.Name ?? segmentText] = dws;
				TabbarItems [segmentText] = dws;
				return;
			});

			// More than five children adds a more tab one fifth of the bar wide.
			if (hasMore) {
				MoreTab = new DWTabbarItem (theme, new CGRect (0, 0, (float)tabbar.Frame.Size.Width/5, (float)tabbar.Frame.Size.Height), null, "...", false, true) {
					Frame = new RectangleF ((float)tabbar.Frame.Size.Width * 4/5, 0, (float)tabbar.Frame.Size.Width/5, (float)tabbar.Frame.Size.Height),
					OnClick = SelectItem
				};

				tabbar.AddSubview (MoreTab);
			}
			
			if (Tabs.Count == 0)
				return;
			Tabs [0].IsSelected = true;
			Selected = Tabs[0];
			// The first tab's page is shown from the start.
			SelectItem (Tabs [0]);
			
			tabbar.BackgroundColor = View.BackgroundColor ?? UIColor.White;
		}

		protected override void ViewDidStart ()
		{
			base.ViewDidStart ();
			
			// Tabs being non-null marks the bar as already built, so it is not built a second
			// time.
			if (Tabs != null) {
				return;
			}
			
			tabbar = new DWTabbar (Orientation.horizontal);
			// Up to five tabs in TABBAR mode are centred at 64 points each plus 10-point gaps. For
			// example, 3 tabs give 212 points. Otherwise the bar spans the full width.
			tabbar.Frame = new RectangleF ((Children.Count > 5 || IsInfinity ? 0.0f : (float)(View.Bounds.Width - ((Children.Count * 64.0f) + ((Children.Count - 1) * 10.0f))) / 2.0f), (float)(View.Bounds.Height - TabbarHeight), !IsInfinity && Children.Count <= 5 ? (Children.Count * 64.0f) + ((Children.Count - 1) * 10.0f) : (float)View.Bounds.Width, (float)TabbarHeight);
			tabSpacing = Children.Count > 5 ? (!IsInfinity ? 10.0f : 20.0f) : 10.0f;
			tabbar.Padding = new DWPadding { Top = 0.0f, Left = 5.0f, Right = 0.0f, Bottom = 5.0f };
			Tabs = new List<DWTabbarItem> ();
			bool displayTitle;
			this.showTitles = bool.TryParse (ApplicationItem ["displayTitle"], out displayTitle) ? displayTitle : !IsInfinity;

			View.AddSubview (tabbar);

			InitializeItems ();
		}
		
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear(animated);

			Debug.TraceFormat("{0}: page '{1}' shown", GetType().Name, ApplicationItem.Caption);

			if (this.CurrentActiveViewController is WidgetBase)
				WidgetBase.CurrentPage = (WidgetBase)this.CurrentActiveViewController;
		}

		public override void ApplyTheme ()
		{
			base.ApplyTheme ();

			// A zero bar height means ViewDidLoad has not run, so there is nothing to theme.
			if (TabbarHeight == 0.0f) {
				return;
			}

			DWTabbarItem[] tabs = Tabs != null ? Tabs.ToArray () : null;
			if (tabs != null) {
				foreach (DWTabbarItem dwTabBarItem in tabs) {
					dwTabBarItem.ApplyTheme ();
				}
			}

			var shown = CurrentActiveViewController as WidgetBase;
			if (tabs == null || selected == null || shown == null || shown.ApplicationItem == null)
				return;

			DWTabbarItem index = null;
			foreach (DWTabbarItem dwTabBarItem in tabs) {
				// Reselects the tab that matches the visible controller so selection follows the
				// theme change.
				if (dwTabBarItem.AppItem != null && dwTabBarItem.AppItem.Id == shown.ApplicationItem.Id) {
					index = dwTabBarItem;
					break;
				}
			}

			if (index != null)
				SelectItem (index);
		}

		/// <summary>
		/// A new screen of the type, set up by the action, is pushed in the page's navigation.
		/// </summary>
		internal T PushController<T> (Action<T> setup) where T : UIViewController, new()
		{
			var controller = new T ();
			if (setup != null)
				setup (controller);
			NavigationController.PushViewController (controller, true);
			return controller;
		}

		/// <summary>
		/// The camera's layout is shown over the page; a device without a camera shows it without
		/// a picture.
		/// </summary>
		internal void PushCameraLayout (CameraLayout layout)
		{
			if (layout.OnInitialize != null)
				layout.OnInitialize (layout);
			PushController<CameraLayoutController> (c => c.Layout = layout);
		}

		/// <summary>
		/// The navigation that shows the tab's screens (the tabs share the page's navigation).
		/// </summary>
		internal T ActivePage<T> (int tabIndex = 0) where T : UINavigationController
		{
			return NavigationController as T;
		}

		/// <summary>
		/// The tab whose screen is of the type becomes the selected one.
		/// </summary>
		internal void SetActivePage<T> () where T : UIViewController
		{
			var tab = Tabs == null ? null : Tabs.FirstOrDefault (t => t.AppItem != null && t.AppItem.LoadViewController (NavigationController) is T);
			if (tab != null)
				SelectItem (tab);
		}

		/// <summary>
		/// The tabs by their item's name and by their title.
		/// </summary>
		internal Dictionary<string, DWTabbarItem> TabbarItems { get; } = new Dictionary<string, DWTabbarItem> ();

		/// <summary>
		/// The screen of the tab selected.
		/// </summary>
		internal UIViewController SelectedViewController {
			get { return CurrentActiveViewController; }
		}

		/// <summary>
		/// The bar of the tabs.
		/// </summary>
		internal override UIView WidgetView {
			get { return (UIView)tabbar ?? View; }
		}

		/// <summary>
		/// The tab that shows the controller (as its item or its screen); null when none does.
		/// </summary>
		internal DWTabbarItem TabFor (UIViewController controller)
		{
			return Tabs == null ? null : Tabs.FirstOrDefault (tab => tab.Item == controller || tab.Controller == controller);
		}
	}
}
