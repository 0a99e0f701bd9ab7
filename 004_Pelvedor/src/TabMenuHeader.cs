/*
 * A menu page that shows a scrolling row of tab labels, one per child, above the page of the
 * selected child. ViewDidStart fills sortedChildren through UpdateFromApplicationItem and builds
 * the label row in Setup. When the first child is the infinity menu it also makes an animation
 * controller, and it then shows the first child through ApplyIndex. Child pages come from
 * GetTabForIndex, which keeps them in SubViewControllers. ApplyIndex swaps the shown view, sets
 * ActiveItem and CurrentActiveViewController, and writes the index into siblingTabState for its
 * listeners. NavigateTo switches to the child that matches an item; otherwise it hands the
 * navigation to the parent or opens a matching grandchild. The previous, next and jumpTo pages are
 * dropped on a memory warning and filled again by InitialLoad or ReloadPreviousNext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Passes the selected tab index to listeners. Every set of TabIndex raises TabChanged, even
	/// when the value is unchanged, and the index has no getter.
	/// </summary>
	public class SiblingTabState
	{
		public int TabIndex {
			set {
				index = value;
				if (tabChanged != null)
					tabChanged (value);
			}
		}

		int index;

		Action<int> tabChanged;

		public event Action<int> TabChanged {
			add { tabChanged += value; }
			remove { tabChanged -= value; }
		}
	}

	[Widget ("Menu", 4, "buttongroepheader")]
	[Widget ("Lijst", 2, "ButtonGroupHeader")]
	[PelvedorID ("33474226-2310-42d6-8e25-3e5ac8e5362a", "Lijst met tabheader")]
	class TabMenuHeader : BaseSubViewController, IAMSiblingNavigation<UIViewController>, ISplitMaster, IAMSiblingSelected
	{
		/// <summary>
		/// Stays 0 unless Setup builds the label row; child pages are placed below this height.
		/// </summary>
		public nfloat TabHeight {
			get; private set;
		}

		LabelTabScrollView segmentContainer;

		/// <summary>
		/// Tab positions are positions in this list. Its order is that of Children; nothing here
		/// sorts it.
		/// </summary>
		List<ApplicationItem> sortedChildren;

		/// <summary>
		/// Display 3 of the menu widget is the infinity menu, whose pages are swiped.
		/// </summary>
		const int MenuInfinity = 3;

		TabMenuInfinityController animationController;

		UIView animationRoot;

		/// <summary>
		/// The first read stores the list that sortedChildren holds at that moment; a later
		/// UpdateFromApplicationItem makes a new list that this field keeps no reference to.
		/// </summary>
		IList _currentCollection;

		SiblingTabState siblingTabState = new SiblingTabState ();

		/// <summary>
		/// A navigation waiting for this menu: the item and the ids on its path.
		/// </summary>
		Tuple<ApplicationItem, Guid?[]> NavigationApplicationItem;

		DWBusyView busyView;

		UIViewController next;

		UIViewController previous;

		UIViewController jumpTo;

		/// <summary>
		/// Set after a memory warning, so InitialLoad knows the neighbouring pages must be found
		/// again.
		/// </summary>
		bool didCleanPreviousNextForMemoryWarning;

		public TabMenuHeader ()
		{
		}

		public TabMenuHeader (IntPtr ptr) :
		base (ptr)
		{
		}

		bool ISplitMaster.IsMaster {
			set {
		
			}
		}

		bool ISplitMaster.CanBeMaster {
			get {
				return true;
			}
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			View.BackgroundColor = UIColor.White;
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			if (CurrentActiveViewController is WidgetBase)
				WidgetBase.CurrentPage = (WidgetBase)CurrentActiveViewController;
		}

		public override IList CurrentCollection {
			get {
				if (ApplicationItem == null)
					return null;
				// Stays null while the item is null, and is filled only on the first read after
				// that.
				if (_currentCollection == null) {
					_currentCollection = sortedChildren;
				}

				return _currentCollection;
			}
		}

		/// <summary>
		/// True when the item's first child is a menu with display 3.
		/// </summary>
		protected bool HasAnimation {
			get {
				return (ChildWidgetIdOf (ApplicationItem) == MenuInfinity);
			}
		}

		protected void LoadFirstWidgetIfNeeded()
		{
			// Builds the id path with the item's own id first. For example, stored ids {a, b} for
			// item x give {x, a, b}. The pending navigation is then cleared, so it runs only once.
			var path = NavigationApplicationItem;
			if (path == null)
				return;

			var id = path.Item1.Id;
			var path2 = new Guid?[] {
				id
			};

			if (path.Item2 != null)
				path2 = new Guid?[path.Item2.Length + 1];
			if (path.Item2 != null)
				Array.Copy (path.Item2, 0, path2, 1, path.Item2.Length);
			path2 [0] = id;
			path = Tuple.Create (path.Item1, path2.ToArray ());

			NavigationApplicationItem = null;

			if (View.Window == null) {
				UIManager.NavigateTo (path.Item1.Id);
			} else
				UIManager.NavigateTo (path.Item1.Id);


		}

		protected override void ViewDidStart ()
		{
			base.ViewDidStart ();
			
			UpdateFromApplicationItem (ApplicationItem);
			Setup ();

			// The animation controller needs TabHeight and segmentContainer from Setup, so it is
			// made after Setup.
			if (this.HasAnimation) {
				this.MakeAnimationController ();
			}

			// The first child's page is shown from the start.
			if (sortedChildren.Count > 0)
				ApplyIndex (0, GetTabForIndex (0));
		}

		void MakeAnimationController ()
		{
			// Covers the area below the label row.
			animationController = new TabMenuInfinityController (View, this, new CGRect (0, TabHeight, View.Bounds.Width, View.Bounds.Height - TabHeight)) {
				MenuItemCount = Children.Count
			};
			animationController.AddChildViewControllers (ChildViewControllers);
			animationController.AddChildRootView (CurrentActiveViewController != null ? CurrentActiveViewController.View : null);

			animationRoot = animationController.RootView;
			animationRoot.Frame = View.Bounds;
			// Placed below the label row so the labels stay on top.
			View.InsertSubviewBelow (animationRoot, segmentContainer);

			// A swipe in the animation controller is handled like a tap on a label.
			animationController.SwitchedChild += SelectedSegmentChanged;
		}

		#region implemented abstract members of BaseSubViewController

		public override void UpdateFromApplicationItem (ApplicationItem newItem)
		{
			IList<ApplicationItem> children = null;

			// A pending navigation is only considered on the first call. When the last id on its
			// path is a child's id, that child becomes the only tab. For example, ids {p, c2}
			// leave just the child c2.
			if (sortedChildren == null) {
				var path = NavigationApplicationItem;
				if (path != null && path.Item2 != null) {
					var models = path.Item2;
					foreach (var c in Children) {
						if (c.Id == models.Last ()) {
							children = new ReadOnlyCollection<ApplicationItem> (new ApplicationItem[] {
								c
							});
							break;
						}
					}
				}

				if (children == null)
					children = Children;
			} else {
				children = sortedChildren;
			}

			// A copy, so later changes to the item's child list do not change the tabs.
			sortedChildren = new List<ApplicationItem> (children);
			base.UpdateFromApplicationItem (newItem);
		}

		public override void SetChildViewController (UIViewController controller)
		{
			var appItem = this.ApplicationItem;
			// The first page of an infinity menu goes into the animation controller instead of the
			// normal placement.
			if (animationController != null && ChildWidgetIdOf (appItem) == MenuInfinity && animationController.ChildViewControllers.Length == 0) {
				animationController.AddChildViewController (controller);
				animationController.AddChildRootView (controller.View);
			} else {
				base.SetChildViewController (controller);

				// Finds the tab whose cached pages include the controller and selects its label;
				// -1 means none, and the selection is left as it was.
				var childControllerIndex = sortedChildren == null ? -1 : sortedChildren.FindIndex (c => SubViewControllers.ContainsKey (c) && SubViewControllers [c].Contains (controller));
				if (segmentContainer != null && childControllerIndex >= 0)
					segmentContainer.SelectedIndex = childControllerIndex;
			}
		}

		void Setup ()
		{
			// A single child gets no label row, so TabHeight stays 0 and Index, Count and the
			// animation helpers have no row to read.
			if (sortedChildren.Count > 1) {
				var tabbar = ParentViewController as TabbarController;
				// Indicators come from this item, or from the parent tab bar's item when this item
				// is null; with indicators the row is 90 points high, otherwise 44.
				bool indicator = (this.ApplicationItem != null)? IndicatorsEnabledOf (this.ApplicationItem): tabbar != null && IndicatorsEnabledOf (tabbar.ApplicationItem);
				var style = this.ApplicationItem != null ? this.ApplicationItem.Style : null;
				segmentContainer = new LabelTabScrollView (new CGRect (0, 0, View.Bounds.Width, indicator ? 90.0f : 44.0f), null, 0, LabelTabStyle.Lines) {
					BackgroundColor = (style != null ? style.NavigationBarTintColor : null) ?? UIColor.White
				};
				for (int i = 0; i < sortedChildren.Count; i++)
					segmentContainer.InsertSegment (sortedChildren [i].Caption, -1, i);

				segmentContainer.ValueChanged += SelectedSegmentChanged;
				View.AddSubview (segmentContainer);

				TabHeight = segmentContainer.Frame.Height;
			}
		}

		/// <summary>
		/// Moves up the tree: a parent tab bar marks the same position as its selected tab, and a
		/// parent TabMenuHeader repeats this with the same index.
		/// </summary>
		public void SetActiveTabIndex (int index)
		{
			if (segmentContainer == null)
				return;
			
			segmentContainer.SelectedIndex = index;

			SelectIndex (index);

			if (this.ParentViewController != null) {
				if (this.ParentViewController is TabbarController) {
					var parent = this.ParentViewController as TabbarController;
					parent.SelectedTab = index;
				} else if (this.ParentViewController is TabMenuHeader) {
					var parent = this.ParentViewController as TabMenuHeader;

					parent.SetActiveTabIndex (index);
				} else {
					Debug.Warning ("The tabmenuheader is either not added as a child to another widget, either that is not a menu of any sort.");
				}
			} else {
				Debug.Log ("The tabmenuheader is not added to the tree.");
			}
		}

		/// <summary>
		/// Called when a parent switches tabs, so the shared index matches the label selected here.
		/// </summary>
		public void OnSwitch ()
		{
			if (segmentContainer == null)
				return;
			
			SelectIndex (segmentContainer.SelectedIndex);
		}

		void SelectedSegmentChanged (object sender, EventArgs e)
		{
			var selectedIndex = segmentContainer.SelectedIndex;

			// -1 means no label is selected, and then nothing happens.
			if (selectedIndex > -1) {
				var g = GetTabForIndex (selectedIndex);

				var visibleViewController = CurrentActiveViewController;
				// The page is swapped only when it differs, but the sibling state is refreshed
				// either way.
				if (g != visibleViewController) {
						ApplyIndex (selectedIndex, g);
				}

				SelectIndex (segmentContainer.SelectedIndex);
			}
		}

		void SelectIndex (int index)
		{
			// A child TabMenuHeader updates its state before this one; nothing happens while no
			// page is shown.
			if (CurrentActiveViewController != null) {
				var childHeader = CurrentActiveViewController as TabMenuHeader;
				if (childHeader != null)
					childHeader.UpdateSiblingTabState ();
				UpdateSiblingTabState ();
			}
		}

		[Foundation.Export ("UpdateSiblingTabState")]
		void UpdateSiblingTabState ()
		{
			// Without a label row, the index 0 is published.
			siblingTabState.TabIndex = segmentContainer == null ? 0 : segmentContainer.SelectedIndex;
		}

		/// <summary>
		/// Enables only the segment at the index, disables all the others, and then selects it.
		/// </summary>
		void ActivateSegment (int index)
		{
			// set the proper constraints for a buggy UISegmentContainer
			for(int i = 0; i < this.segmentContainer.SegmentCount ; i++) {
				if (i == index)
					segmentContainer.SetEnabled (true, (uint)i);
				else
					segmentContainer.SetEnabled (false, (uint)i);
			}

			segmentContainer.SelectedIndex = index;
		}

		/// <summary>
		/// Looks first at direct children, then hands the navigation to the parent, and finally
		/// looks among the item's own children.
		/// </summary>
		internal override void NavigateTo (ApplicationItem item, bool animated)
		{
			object itemCollection = item;

			for (int i = 0; i < Children.Count; i++) {
				var child = Children[i];
				if (IsPrototypeEquivalent (child, itemCollection)) {

					ActivateSegmentForAnimation (i);
					siblingTabState.TabIndex = i;

					var controller = GetTabForIndex (i);

					// An empty Models array counts as none; only when ids exist is the page
					// refreshed for the item.
					var models = ModelsOf (item) == null || ModelsOf (item).Length == 0? null : ModelsOf (item);
					if (models != null)
						RefreshChild (controller, item);

					// When the page is already shown, a split master page is made master with a
					// master update requested, and no tab switch happens.
					if(controller == CurrentActiveViewController){
						var parentSplitMaster = CurrentActiveViewController as ISplitMaster;
						if (parentSplitMaster != null) {
							SplitMasterBehaviour = SplitMasterBehaviour.DoMasterUpdate;
							parentSplitMaster.IsMaster = true;
						}
						
						return;
					}

					ApplyIndex (i, controller, animated, item);

					return;
				}
			}

			// The item is not a direct child, so the shown page is removed and the parent is asked
			// to navigate without animation.
			if (ParentViewController is BaseSubViewController) {
				PopChild (CurrentActiveViewController, item, animated);

				(ParentViewController as BaseSubViewController).NavigateTo (item, false);
			}

			// Except for the infinity display, a child of the item with the same Id is looked for.
			// With a model id, that child opens for that id; otherwise a grandchild with that Id
			// opens with the child's id. For the infinity display, the navigation is stored for
			// LoadFirstWidgetIfNeeded.
			if (ChildWidgetIdOf (item) != MenuInfinity) {
				Guid? itemId = null;

				if (ModelsOf (item) != null && ModelsOf (item).Length > 0)
					itemId = ModelsOf (item).First ();

				Tuple<ApplicationItem, Guid?[]> path = null;

				foreach (var ii in item.Children ?? new List<ApplicationItem> ()) {
					if (IsPrototypeEquivalent (ii, itemCollection)) {
						if (itemId != null) {
							path = Tuple.Create (ii, new Guid?[] {
								itemId
							});

							break;
						}

						foreach (var iii in ii.Children ?? new List<ApplicationItem> ()) {
							if (IsPrototypeEquivalent (iii, itemCollection)) {
								path = Tuple.Create (iii, new Guid?[] {
									ii.Id
								});

								break;
							}
						}
					}
				}

				if (path != null)
					BeginInvokeOnMainThread (() => ShowChild (path.Item1, animated));
			} else
				NavigationApplicationItem = Tuple.Create (item, (Guid?[])null);
		}

		void ActivateSegmentForAnimation (int index)
		{
			// The label row must exist here. A jump of more than one tab (0 to 3) runs
			// SelectedSegmentChanged, which reads the label selected now; a step of one (0 to 1)
			// only moves the selected label.
			if (Math.Abs (index - segmentContainer.SelectedIndex) > 1) {
				SelectedSegmentChanged (this, EventArgs.Empty);
			} else {
				segmentContainer.SelectedIndex = index;
			}
		}

		internal static void RefreshChild (UIViewController controller, ApplicationItem item)
		{
			if (controller == null)
				return;

			var oldPage = controller as WidgetBase;
			if (oldPage != null && oldPage.ApplicationItem != null && item != null) {
				var olditem = oldPage.ApplicationItem;
				// The page already shows an item with this Id, so it is left as it is.
				if (olditem.Id == item.Id)
					return;
			}

			BaseSubViewController.RefreshChild (controller, item);
		}

		void RemoveBusyView ()
		{
			// Needs a busy view to be shown; it is then dropped.
			busyView.RemoveFromSuperview ();
			busyView = null;
		}

		#endregion

		protected override void PlaceChildViewController (UIViewController activeViewController)
		{
			var appItem = this.ApplicationItem;
			if (animationController != null && ChildWidgetIdOf (appItem) == MenuInfinity && animationController.ChildViewControllers.Length == 0) {
				animationController.AddChildViewController (activeViewController);
				animationController.AddChildRootView (activeViewController.View);
			} else {
				base.PlaceChildViewController (activeViewController);

				// The sibling is made master. For display 49 with navigation for split it is
				// turned back off. The shown page's item is then passed to it on the main thread.
				var sibling = PopSibling (-1);
				var ctrl = sibling as ISplitMaster;
				if (ctrl != null) {
					ctrl.IsMaster = true;
					if (ChildWidgetIdOf (appItem).HasValue)
					{
						if (ChildWidgetIdOf (appItem).GetValueOrDefault () == 49) {
							if (UsesNavigationForSplit) {
								ctrl.IsMaster = false;
							}
						}
					}

					var page = activeViewController as WidgetBase;
					var data = page != null ? page.ApplicationItem : null;
					UpdateSiblingTabState ();

					if (data != null) {
						BeginInvokeOnMainThread (() => BaseSubViewController.NavigateTo (sibling, data, false));
					}
				}

				if (HasAnimation) {
					UpdateSiblingTabState ();
				}
			}
		}

		/// <summary>
		/// Event handlers are detached only when disposing; the animation root view is removed in
		/// both cases.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);

			if (disposing) {
				if(animationController != null)
					animationController.SwitchedChild -= SelectedSegmentChanged;

				if (this.segmentContainer != null) {
					this.segmentContainer.ValueChanged -= SelectedSegmentChanged;
				}
			}

			if (animationRoot != null) {
				animationRoot.RemoveFromSuperview ();
				animationRoot.Dispose ();
				animationRoot = null;
			}
			
			segmentContainer = null;
		}

		protected override void CleanForMemoryWarning ()
		{
			base.CleanForMemoryWarning ();
			// The neighbouring pages are released to free memory.
			InternalSetPrevious (null);
			InternalSetNext (null);
			didCleanPreviousNextForMemoryWarning = true;
		}

		/// <summary>
		/// Acts only after a memory warning and sets the fields directly, without adding the pages
		/// as children. For index 0 of 3 tabs: previous is null, next is tab 1, jumpTo is tab 0.
		/// </summary>
		public void InitialLoad ()
		{
			if (didCleanPreviousNextForMemoryWarning) {
				var index = Index;
				previous = index > 0? GetTabForIndex (index - 1): null;
				next = index + 1 >= Count? null: GetTabForIndex (index + 1);
				jumpTo = GetTabForIndex (0);
			}
		}

		public void ReloadPreviousNext ()
		{
			// Index and Count read the label row, so it must exist.
			var index = Index;
			previous = index > 0? GetTabForIndex (index - 1): null;
			next = index + 1 >= Count? null: GetTabForIndex (index + 1);
			jumpTo = GetTabForIndex (0);
			DisposePreviousNext ();
			InternalSetNext (next);
			InternalSetPrevious (previous);
		}

		void InternalSetPrevious (UIViewController value)
		{
			if (previous != value) {
				// The old page is detached only when its view has subviews; the new one is added
				// as a child.
				if (previous != null && previous.View.Subviews.Length > 0)
					previous.RemoveFromParentViewController ();

				previous = value;

				if (value != null)
					AddChildViewController (value);
			}
		}

		void InternalSetNext (UIViewController value)
		{
			if (next != value) {
				if (next != null && next.View.Subviews.Length > 0)
					next.RemoveFromParentViewController ();

				next = value;

				if (value != null)
					AddChildViewController (value);
			}
		}

		public UIViewController CurrentView {
			get { return CurrentActiveViewController; }
			// Null is ignored. For display 49, the value is added as a child only when the page
			// uses navigation for split. This does not change CurrentActiveViewController.
			set {
				if (value != null) {
					Debug.Log ("****************************" + ChildWidgetIdOf (ApplicationItem));
					if (ChildWidgetIdOf (ApplicationItem) == 49) {
						if(UsesNavigationForSplit)
						AddChildViewController (value);
					} else
					AddChildViewController (value);
				}
			}
		}

		public int Index {
			get { return segmentContainer.SelectedIndex; }
		}

		public int Count {
			get { return segmentContainer.SegmentCount; }
		}

		/// <summary>
		/// Animated removes only the view; otherwise the controller is detached from its parent and
		/// its view is left where it is.
		/// </summary>
		internal static void PopChild (UIViewController controller, ApplicationItem item, bool animated)
		{
			if (controller != null) {
				if (animated) {
					controller.View.RemoveFromSuperview ();
				} else {
					controller.RemoveFromParentViewController ();
				}
			}
		}

		/// <summary>
		/// Returns a new empty list when there are no children; the list is not sorted.
		/// </summary>
		List<ApplicationItem> Children {
			get { return ApplicationItem != null && ApplicationItem.Children != null? ApplicationItem.Children: new List<ApplicationItem> (); }
		}

		/// <summary>
		/// The display of the menu that is the item's first child, when that child is a menu;
		/// null otherwise.
		/// </summary>
		static int? ChildWidgetIdOf (ApplicationItem item)
		{
			// Only the first child counts. For example, Widget "Menu" with WidgetId "3" gives 3,
			// and WidgetId "x" gives null.
			var child = item != null && item.Children != null? item.Children.FirstOrDefault (): null;
			int id;
			return child != null && child.Widget == "Menu" && int.TryParse (child.WidgetId, out id)? id: null;
		}

		static bool IndicatorsEnabledOf (ApplicationItem item)
		{
			// Matches "true" in any letter case.
			return item != null && string.Equals (item ["IndicatorsEnabled"], "true", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The ids on the path an item is opened for, as navigation passes them in its
		/// "Models" argument; null when there are none.
		/// </summary>
		static Guid?[] ModelsOf (ApplicationItem item)
		{
			object models = null;
			if (item != null && item.Arguments != null)
				item.Arguments.TryGetValue ("Models", out models);
			// Anything that is not a Guid?[] gives null.
			return models as Guid?[];
		}

		static bool IsPrototypeEquivalent (ApplicationItem item, object other)
		{
			var otherItem = other as ApplicationItem;
			// Items match by Id alone.
			return item != null && otherItem != null && item.Id == otherItem.Id;
		}

		/// <summary>
		/// Whether the app lists this page in its "UseNavigationForSplitFromPages" setting (page
		/// ids separated by commas, on the app's root item).
		/// </summary>
		bool UsesNavigationForSplit {
			get {
				var root = ApplicationItem;
				// Walks up to the root item; the list is split on commas and trimmed, so "a, b"
				// matches the ids a and b.
				while (root != null && root.Parent != null)
					root = root.Parent;
				var pages = root != null? root ["UseNavigationForSplitFromPages"]: null;
				return pages != null && ApplicationItem != null && pages.Split (',').Any (x => x.Trim () == ApplicationItem.Id.ToString ());
			}
		}

		/// <summary>
		/// The page of the child at the given position, made on first use and kept; null when
		/// the position is out of range or the child has no page.
		/// </summary>
		public UIViewController GetTabForIndex (int index)
		{
			if (sortedChildren == null || index < 0 || index >= sortedChildren.Count)
				return null;
			var item = sortedChildren [index];
			List<UIViewController> controllers;
			// Returns the last page cached for the item. A failed load is not cached, so it is
			// tried again on the next call.
			if (SubViewControllers.TryGetValue (item, out controllers) && controllers.Count > 0)
				return controllers.Last ();
			var controller = item.LoadViewController (NavigationController);
			if (controller != null)
				SubViewControllers [item] = new List<UIViewController> { controller };
			return controller;
		}

		/// <summary>
		/// Returns false for a position out of range; otherwise it selects the label and shows the
		/// page.
		/// </summary>
		public bool MoveTo (int index)
		{
			if (sortedChildren == null || index < 0 || index >= sortedChildren.Count)
				return false;
			if (segmentContainer != null)
				segmentContainer.SelectedIndex = index;
			ApplyIndex (index, GetTabForIndex (index));
			return true;
		}

		/// <summary>
		/// Shows the page of the child at the given position under the header, in place of the
		/// page shown before.
		/// </summary>
		void ApplyIndex (int index, UIViewController controller, bool animated = false, ApplicationItem item = null)
		{
			// A missing page is ignored as well.
			if (controller == null || index < 0 || index >= sortedChildren.Count)
				return;
			var shown = CurrentActiveViewController;
			// Only the old page's view is removed, and only when it is loaded; the controller
			// stays a child.
			if (shown != null && shown != controller && shown.IsViewLoaded)
				shown.View.RemoveFromSuperview ();

			ActiveItem = sortedChildren [index];
			// For example, a 320x568 view with TabHeight 44 gives the frame (0, 44, 320, 524).
			controller.View.Frame = new CGRect (0, TabHeight, View.Bounds.Width, View.Bounds.Height - TabHeight);
			PlaceChildViewController (controller);
			// Added as a child only when it is not one already.
			if (controller.ParentViewController != this)
				AddChildViewController (controller);
			CurrentActiveViewController = controller;
			siblingTabState.TabIndex = index;
		}

		/// <summary>
		/// Disposes all three neighbouring pages, but the fields keep their references.
		/// </summary>
		void DisposePreviousNext ()
		{
			var members = previous;
			if (members != null)
				members.Dispose ();

			members = next;
			if (members != null)
				members.Dispose ();

			members = jumpTo;
			if (members != null)
				members.Dispose ();
		}
	}
}
