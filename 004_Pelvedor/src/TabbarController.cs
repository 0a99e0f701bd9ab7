using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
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

		DWTabbarItem selected;

		public override ApplicationItem ApplicationItem {
			set {
				base.ApplicationItem = value;

				settings = new MenuLayoutData (Settings);
				// Icons are shown when at least one child has a tab bar icon.
				showIcons = Children.Count ((x) => x.MenuTabbarIconId != null) > 0;
			}
		}

		public DWTabbarItem Selected {
			set {
				selected = value;
				// The setter needs a non-null value, because it marks the item selected.
				selected.Selected = true;
			}
		}

		protected override void PlaceChildViewController (UIViewController ctrl)
		{
			// The child fills the area above the bar. For example, a 568-point area with a
			// 44-point bar leaves 524 points for content.
			ctrl.View.Frame = new RectangleF ((float)ChildRectangle.X, (float)ChildRectangle.Y, (float)ChildRectangle.Width, (float)ChildRectangle.Height - (float)TabbarHeight);
			ctrl.View.AutoresizingMask = UIViewAutoresizing.FlexibleMargins | UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight;
			ctrl.View.ClipsToBounds = true;
			View.InsertSubviewAbove (ctrl.View, (UIView)null);
			AddChildViewController (ctrl);

			//set after children are added
			int tag = 0;
			this.tabItemCount = 0;
			// Scans at most the first five tab views backwards. It selects the one tagged 0 and
			// records its position.
			for (int i = Math.Min (this.tabbar.Subviews.Length, 5) - 1; i >= 0; --i) {
				if (this.tabbar.Subviews[i].Tag == 0) {
					((DWTabbarItem)tabbar.Subviews [i]).SetSelected (true);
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
				DWObjectTable.PopViewController (this);
				DWObjectTable.LoadData (MoreMenu.ApplicationItem, (List<long?>)null);
				return;
			}

			var index = Tabs.IndexOf (item);
			tabItemCount = index;

			var sibling = PopSibling (SplitMasterBehaviour == SplitMasterBehaviour.DoMasterUpdate? 0: -1) as BaseSubViewController;
			if (sibling != null && sibling.PelvedorUIViewController is IAMSiblingSelected) {
				var ctrl = (IAMSiblingSelected)sibling.PelvedorUIViewController;

				ctrl.OnSwitch ();
			}

			// Tab 0 with a controller already showing reuses that controller instead of creating a
			// new one.
			var hasBounced = index == 0 && PelvedorUIViewController != null;
			var newController = hasBounced? PelvedorUIViewController: Children[index].GetController ();

			// In split mode other than master update, the split sibling's master delegate is
			// shown.
			if (SplitMasterBehaviour != SplitMasterBehaviour.None && SplitMasterBehaviour != SplitMasterBehaviour.DoMasterUpdate) {
				var splitSibling = sibling as IAMSplitMaster;
				if (splitSibling != null) {
					newController = (UIViewController)splitSibling.Master.Delegate;
				}
			}

			// Reselecting the current tab only pops a split controller back to its root.
			if (newController == PelvedorUIViewController) {
				var newSplitMaster = newController as Pelvedor.SplitController;
				if(newSplitMaster != null)
					newSplitMaster.PopToRootViewController((bool?)null);
				return;
			}

			if(settings != null)
				settings.ResetLayouts();

			// With indicators on, a sibling header handles the change through its own tab index.
			if(ApplicationItem.IndicatorsEnabled == true && sibling is IAMSiblingNavigation<UIViewController>) {
				((IAMSiblingNavigation<UIViewController>)sibling).SetActiveTabIndex(index);
			} else {
				if (sibling != null)
					PushSibling (sibling);

				if (hasBounced) {
					newController.View.Frame = new RectangleF ((float)ChildRectangle.X, (float)ChildRectangle.Y, (float)ChildRectangle.Width, (float)ChildRectangle.Height);
					View.InsertSubviewAbove (newController.View, (UIView)null);
				} else
					PlaceChildViewController (newController);
			}
		}

		public override void SetChildViewController (UIViewController controller)
		{
			var hasBounced = PelvedorUIViewController != null;

			if (ApplicationItem.UsesSiblingNavigation == false) {
				var ctlr = PelvedorUIViewController;
				if (ctlr == controller)
					return;

				if (ctlr != null)
					ctlr.Self ().RemoveFromParentViewController ();

				PlaceChildViewController (controller);
			} else if (selected != null) {
				BaseSubViewController child;
				if (hasBounced) {
					var ctrl = PelvedorUIViewController;
					child = PopSibling (-1) as BaseSubViewController;

					controller = ctrl;
				} else {
					child = PopSibling (SplitMasterBehaviour == SplitMasterBehaviour.DoMasterUpdate? 0: -1) as BaseSubViewController;
				}

				if (child != null && child.PelvedorUIViewController is IAMSiblingSelected) {
					var ctrl2 = (IAMSiblingSelected)child.PelvedorUIViewController;

					ctrl2.OnSwitch ();
				}

				if (child != null)
					PushSibling (child);

				if (hasBounced) {
					controller.View.Frame = new RectangleF ((float)ChildRectangle.X, (float)ChildRectangle.Y, (float)ChildRectangle.Width, (float)ChildRectangle.Height);
					View.InsertSubviewAbove (controller.View, (UIView)null);
				} else
					PlaceChildViewController (controller);
			} else {
				if (controller == MoreMenu) {
					PlaceChildViewController (controller);
				} else {
					var ctrl = PelvedorUIViewController;
					if (ctrl == controller)
						return;

					if (ctrl != null)
						ctrl.Self ().RemoveFromParentViewController ();
					
					PlaceChildViewController (controller);
				}
			}
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// The infinity bar is 1.3 times 44, which is 57.2 points. Indicators override either
			// height to 90.
			TabbarHeight = 44.0f * (WidgetId == WidgetId.MENU_INFINITY? 1.3f: 1.0f);
			if (this.ApplicationItem.IndicatorsEnabled == true)
			{
				TabbarHeight = 90.0f;
			}

			// Infinity shows the grandchildren of the first child, unless there are no children.
			Children = this.WidgetId != WidgetId.MENU_INFINITY || ApplicationItem.Children.Count == 0? ApplicationItem.Children: ApplicationItem.Children[0].Children;

			settings = settings ?? new MenuLayoutData (Settings);
			settings.ResetLayouts ();
			settings.TabBarEnabled = true;

			foreach (var child in Children) {
				settings.SetLayoutWidthForChild (child);
			}
		}

		public virtual void InitializeItems()
		{
			base.ViewDidLoad ();
			
			Children.ForEach(child => {
				// The tab title is picked from the non-"#empty#" texts, preferring dynamic font. A
				// single space is used when both are empty.
				var segmentText = new [] {
					new StringAttributes (child.MenuTabbarTitle, Settings, HasDynamicFontTitle),
					new StringAttributes (child.MenuTitle, Settings, HasDynamicFontTitle)
				}.Where ((x) => x.Text != "#empty#").OrderByDescending ((x) => x.DynamicFont).FirstOrDefault () ?? new StringAttributes (" ", Settings, HasDynamicFontTitle);

				var dws = new DWTabbarItem (child, true, new RectangleF ((PointF)PointF.Empty, (SizeF)tabbar.Frame.Size), null as Action<DWTabbarItem>, settings) {
					TitleLabel = {
						Font = Settings.ApplyAppearancesCustomFont (segmentText.Font ?? (segmentText.DynamicFont? UIFont.FromDescriptor (UIFont.PreferredBody.FontDescriptor.CreateWithTraits (UIFontDescriptorSymbolicTraits.Bold), 13f * segmentText.Multiplier): UIFont.SystemFontOfSize (13.0f * segmentText.Multiplier)))
					}
				};

				if (showTitles) {
					dws.Text = segmentText.Text;
					dws.TextColor = (WidgetId == WidgetId.TABBAR ? UIColor.Blue : UIColor.White);
					// The icon is laid out under a text-free layout with a nonzero width, at least
					// 10. The real layout is restored afterwards.
					var backupLayoutData = Settings.Layouts.GetLayout(child) ?? new MenuLayoutData(Settings, width:1);
					var width = backupLayoutData.TextLayout.Dimension.Width == 0? 10: backupLayoutData.TextLayout.Dimension.Width;
					var textlessLayoutData = new MenuLayoutData (Settings, width:width);
					Settings.Layouts.SetLayout (child, textlessLayoutData);
					dws.Layout (true);

					dws.MakeImageView (true, tabbar);
					Settings.Layouts.SetLayout (child, backupLayoutData);
					dws.Layout ();
				} else {
					dws.Layout (true);
					dws.MakeImageView (true, tabbar);
				}

				dws.Settings = Settings;
				dws.Initialize (false, false);
				tabbar.AddSubview (dws);

				// Tags follow creation order, starting from the current tabItemCount.
				dws.Tag = tabItemCount++;
				Tabs.Add (dws);
				return;
			});

			// More than five children adds a more tab one fifth of the bar wide.
			if (WidgetId != WidgetId.MENU_INFINITY && Children.Count > 5) {
				MoreTab = new DWTabbarItem (null, Settings, HasDynamicFontTitle) {
					Frame = new RectangleF ((PointF)PointF.Empty, new SizeF ((float)tabbar.Frame.Size.Width/5, (float)tabbar.Frame.Size.Height)),
					Background = settings.BackgroundImage
				};
				MoreTab.MakeIcon ("...").WithSizes ((float)tabbar.Frame.Size.Width/10, (float)(tabbar.Bounds.Height - (showTitles ? 9.33f : 0.0f)));
				MoreTab.Layout (true);

				tabbar.AddSubview (MoreTab);
			}
			
			// Tabs must not be empty here, or indexing throws.
			Tabs [0].Selected = true;
			Selected = Tabs[0];
			
			tabbar.BackgroundColor = settings.BackgroundColor;
		}

		protected override void ViewDidStart ()
		{
			base.ViewDidStart ();
			
			// Tabs being non-null marks the bar as already built, so it is not built a second
			// time.
			if (Tabs != null) {
				return;
			}
			
			tabbar = new DWLinearLayout ();
			// Up to five tabs in TABBAR mode are centred at 64 points each plus 10-point gaps. For
			// example, 3 tabs give 212 points. Otherwise the bar spans the full width.
			tabbar.Frame = new RectangleF ((Children.Count > 5 ? 0.0f : (float)(View.Bounds.Width - ((Children.Count * 64.0f) + ((Children.Count - 1) * 10.0f))) / 2.0f), (float)(View.Bounds.Height - TabbarHeight), WidgetId == WidgetId.TABBAR && Children.Count <= 5 ? (Children.Count * 64.0f) + ((Children.Count - 1) * 10.0f) : (float)View.Bounds.Width, (float)TabbarHeight);
			tabbar.Spacing = Children.Count > 5 ? (WidgetId == WidgetId.TABBAR ? 10.0f : 20.0f) : 10.0f;
			tabbar.Padding = new TLRBEdgeInsets (0.0f, 5.0f, 0.0f, 5.0f);
			tabbar.Decal = true;
			Tabs = new List<DWTabbarItem> ();
			this.showTitles = Settings.ValueForName ("displayTitle", WidgetId != WidgetId.MENU_INFINITY);

			View.AddSubview (tabbar);

			InitializeItems ();
		}
		
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear(animated);

			AMItem.RenderEntryPoint(GetType().Name, ApplicationItem.MenuTitle, "Page", ApplicationItem, null, null);

			if (this.PelvedorUIViewController != null)
				Session.CurrentPelvedorUIViewController = this.PelvedorUIViewController;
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
					dwTabBarItem.UpdateColors ();
				}
			}

			if (tabs == null || selected == null || (Tabbar == null || Tabbar.PelvedorUIViewController == null))
				return;

			DWTabbarItem index = null;
			foreach (DWTabbarItem dwTabBarItem in tabs) {
				// Reselects the tab that matches the visible controller so selection follows the
				// theme change.
				if (dwTabBarItem.ApplicationItem.IsPrototypeEquivalent (Tabbar.PelvedorUIViewController)) {
					index = dwTabBarItem;
					break;
				}
			}

			if (index != null)
				SelectItem (index);
		}
	}
}
