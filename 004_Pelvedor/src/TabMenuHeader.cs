using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Foundation;
using Pelvedor.New;
using Pelvedor.ViewControllers;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Holds the selected sibling tab and tells subscribers when it is set. Assigning raises
	/// TabChanged even when the value is unchanged, so listeners must tolerate repeats.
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
	class TabMenuHeader : BaseSubViewController, IAMSiblingNavigation<UIViewController>, ISplitMaster
	{
		public nfloat TabHeight {
			get; private set;
		}

		LabelTabScrollView segmentContainer;

		List<ApplicationItem> sortedChildren;

		AnimationNavigationController animationController;

		UIView animationRoot;

		IList _currentCollection;

		SiblingTabState siblingTabState;

		DWBusyView busyView;

		UIViewController next;

		UIViewController previous;

		UIViewController jumpTo;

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

			Session.CurrentPelvedorUIViewController = PelvedorUIViewController;
		}

		public override IList CurrentCollection {
			get {
				if (ApplicationItem == null)
					return null;
				if (_currentCollection == null) {
					_currentCollection = sortedChildren;
				}

				return _currentCollection;
			}
		}

		protected bool HasAnimation {
			get {
				return (ApplicationItem.ChildWidgetId == WidgetId.MENU_INFINITY);
			}
		}

		protected void LoadFirstWidgetIfNeeded()
		{
			var path = NavigationApplicationItem;
			if (path == null)
				return;

			var id = path.Item1.Id;
			var path2 = new long?[] {
				id
			};

			// The model path is rebuilt with the item's own id in front. For example, models {7,
			// 9} on item 3 become {3, 7, 9}.
			if (path.Models != null)
				path2 = new long?[path.Models.Length + 1];
			if (path.Models != null)
				Array.Copy (path.Models, 0, path2, 1, path.Models.Length);
			path2 [0] = id;
			path = Tuple.Create (path.Item1, path2.ToArray ());

			// Cleared before loading so the same pending navigation is not replayed a second time.
			NavigationApplicationItem = null;

			// Both branches load the same path, so the window state does not change what happens
			// here.
			if (View.Window == null) {
				DWObjectTable.Instance.LoadData (path);
			} else
				DWObjectTable.Instance.LoadData (path);


		}

		protected override void ViewDidStart ()
		{
			base.ViewDidStart ();
			
			if (this.HasAnimation) {
				this.MakeAnimationController ();
			}
		}

		void MakeAnimationController ()
		{
			animationController = new TabMenuInfinityController (View, ChildRectangle) {
				MenuItemCount = Children.Count
			};
			animationController.AddChildViewControllers (ChildViewControllers);
			animationController.AddChildRootView (PelvedorUIViewController);

			animationRoot = animationController.View;
			animationRoot.Frame = View.Bounds;
			View.InsertSubviewBelow (animationRoot, segmentContainer);

			animationController.SwitchedChild += SelectedSegmentChanged;
		}

		#region implemented abstract members of BaseSubViewController

		public override void UpdateFromApplicationItem (ApplicationItem newItem)
		{
			IList<ApplicationItem> children = null;

			// On the first update only, a pending navigation whose last model id matches a child
			// limits the children to that single child.
			if (sortedChildren == null) {
				var path = NavigationApplicationItem;
				if (path != null && path.Models != null) {
					var models = path.Models;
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

			base.UpdateFromApplicationItem (newItem, children);
		}

		public override void SetChildViewController (UIViewController controller)
		{
			var appItem = this.ApplicationItem;
			// In infinity mode the first child controller goes into the animation controller and
			// not the normal container. Later controllers take the base path.
			if (animationController != null && appItem.ChildWidgetId == WidgetId.MENU_INFINITY && animationController.ChildViewControllers.Length == 0) {
				animationController.AddChildViewController (controller);
				animationController.AddChildRootView (controller.View);
			} else {
				base.SetChildViewController (controller);

				if (segmentContainer != null)
					segmentContainer.SelectedIndex = childControllerIndex;
			}
		}

		void Setup ()
		{
			// The segmented header is only built when there are at least two children. With one
			// child, segmentContainer stays null and TabHeight stays zero.
			if (sortedChildren.Count > 1) {
				// Falls back to the tab bar's setting when this widget has no item of its own.
				bool indicator = (this.ApplicationItem != null)? this.ApplicationItem.IndicatorsEnabled: this.Tabbar.ApplicationItem.IndicatorsEnabled;
				segmentContainer = new LabelTabScrollView (sortedChildren.Select (x => x.Label).ToArray (), indicator) {
					BackgroundColor = Settings.get_color (this.ApplicationItem, Settings.get_SegmentedControlColors, Settings.NominalPages.SegmentedControlColorTabKeys, WidgetDefaults.segmentedControl, Settings.NominalPages.SegmentedControlColorKeys)
				};

				segmentContainer.SelectedSegmentChanged += SelectedSegmentChanged;
				View.AddSubview (segmentContainer);

				TabHeight = segmentContainer.SegmentHeight;
			}
		}

		public void SetActiveTabIndex (int index)
		{
			if (segmentContainer == null)
				return;
			
			segmentContainer.SelectedIndex = index;

			SelectIndex (index);

			// The selection is passed upward so an enclosing tab bar or header shows the same
			// index.
			if (this.Parent != null) {
				if (this.Parent is TabbarController) {
					var parent = this.Parent as TabbarController;
					parent.SelectedTab = index;
				} else if (this.Parent is TabMenuHeader) {
					var parent = this.Parent as TabMenuHeader;

					parent.SetActiveTabIndex (index);
				} else {
					Logger.Log ("The tabmenuheader is either not added as a child to another widget, either that is not a menu of any sort.", "WARNING");
				}
			} else {
				Logger.Log ("The tabmenuheader is not added to the tree.");
			}
		}

		public void OnSwitch ()
		{
			if (segmentContainer == null)
				return;
			
			SelectIndex (segmentContainer.SelectedIndex);
		}

		void SelectedSegmentChanged (object sender, EventArgs e)
		{
			var selectedIndex = segmentContainer.SelectedIndex;

			// SelectedIndex is -1 when nothing is selected. In that case nothing is switched.
			if (selectedIndex > -1) {
				var g = GetChildByIndex (selectedIndex);

				var visibleViewController = PelvedorUIViewController;
				// Applies the index only when the chosen child is not already on screen. This
				// avoids rebuilding the visible page.
				if (g != visibleViewController) {
						ApplyIndex (selectedIndex, g);
				}

				SelectIndex (segmentContainer.SelectedIndex);
			}
		}

		void SelectIndex (int index)
		{
			if (PelvedorUIViewController != null) {
				var tuple = Tuple.Create (sortedChildren [index], (long[])null, (SplitMasterBehaviour?)null);
				// The visible child is asked to sync its own sibling tab state before this header
				// updates its own.
				PelvedorUIViewController.PerformSelector ((NSString)"UpdateSiblingTabState", tuple, 0);
				UpdateSiblingTabState ();
			}
		}

		[Foundation.Export ("UpdateSiblingTabState")]
		void UpdateSiblingTabState ()
		{
			// With no segmented header there is only one page, so the index is 0.
			siblingTabState.TabIndex = segmentContainer == null ? 0 : segmentContainer.SelectedIndex;
		}

		void ActivateSegment (int index)
		{
			// set the proper constraints for a buggy UISegmentContainer
			for(int i = 0; i < this.segmentContainer.SegmentCount ; i++) {
				if (i == index)
					segmentContainer.SetEnabled (true, (uint)i);
				else
					segmentContainer.SetEnabled (false, (uint)i);
			}

			segmentContainer.SelectedSegment = (uint)index;
		}

		internal override void NavigateTo (ApplicationItem item, bool animated)
		{
			object itemCollection = item;

			for (int i = 0; i < Children.Count; i++) {
				var child = Children[i];
				// Tries to switch to a direct child matching the item first. Otherwise it hands
				// off to the parent navigation or searches two levels of grandchildren.
				if (child.IsPrototypeEquivalent (itemCollection)) {

					ActivateSegmentForAnimation (i);
					siblingTabState.TabIndex = i;

					var controller = GetChildByIndex (i);

					var models = item.Models == null || item.Models.Length == 0? null : item.Models;
					if (models != null)
						RefreshChild (controller, item);

					// The target is already visible, so a split master only gets a master update
					// and no controller is switched.
					if(controller == PelvedorUIViewController){
						var parentSplitMaster = PelvedorUIViewController as ISplitMaster;
						if (parentSplitMaster != null) {
							var path = Tuple.Create (item, models, (SplitMasterBehaviour?)SplitMasterBehaviour.DoMasterUpdate);
							PerformSelector ((NSString)"NavigateSplit:", path, 0.0);
						}
						
						return;
					}

					ApplyIndex (i, controller, animated, item);

					return;
				}
			}

			if (Parent is IAMNavigation) {
				PopChild (PelvedorUIViewController, item, animated);

				(Parent as IAMNavigation).NavigateTo (item, false);
			}

			if (item.ChildWidgetId != WidgetId.MENU_INFINITY) {
				long? itemId = null;

				if (item.Models != null && item.Models.Length > 0)
					itemId = item.Models.First ();

				Tuple<ApplicationItem, long?[]> path = null;

				foreach (var ii in item.Children) {
					if (ii.IsPrototypeEquivalent (itemCollection)) {
						// A model id on the item takes priority: the first matching child is used
						// with that id. Otherwise a matching grandchild is used with the child's
						// id as its model.
						if (itemId != null) {
							path = Tuple.Create (ii, new long?[] {
								itemId
							});

							break;
						}

						foreach (var iii in ii.Children) {
							if (iii.IsPrototypeEquivalent (itemCollection)) {
								path = Tuple.Create (iii, new long?[] {
									ii.Id
								});

								break;
							}
						}
					}
				}

				if (path != null)
					PerformSelector ((NSString)"NavigateChildItem:", path, 0.0);
			} else
				NavigationApplicationItem = Tuple.Create (item, (long?[])null);
		}

		void ActivateSegmentForAnimation (int index)
		{
			// A jump of more than one segment goes through the full change handler. A step to a
			// neighbour only moves the selection.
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

			var oldPath = controller.GetNavigationApplicationItem ();
			// A controller that already shows the same item is left untouched, which avoids a
			// reload.
			if (oldPath != null && item != null) {
				var olditem = oldPath.Item1;
				if (olditem.Id == item.Id)
					return;
			}

			ChildControllerRefreshHelper (controller, item);
		}

		void RemoveBusyView ()
		{
			busyView.RemoveFromSuperview ();
			busyView = null;
		}

		#endregion

		protected override void PlaceChildViewController (UIViewController activeViewController)
		{
			var appItem = this.ApplicationItem;
			if (animationController != null && appItem.ChildWidgetId == WidgetId.MENU_INFINITY && animationController.ChildViewControllers.Length == 0) {
				animationController.AddChildViewController (activeViewController);
				animationController.AddChildRootView (activeViewController.View);
			} else {
				base.PlaceChildViewController (activeViewController);

				// After placing the child, the preceding sibling becomes split master. On pages
				// listed for child widget 49 it is turned back into a normal page.
				var sibling = PopSibling (-1);
				var ctrl = sibling as IAMSplitMaster;
				if (ctrl != null) {
					ctrl.IsMaster = true;
					if (appItem.ChildWidgetId.HasValue)
					{
						if (appItem.ChildWidgetId.GetValueOrDefault () == 49) {
							if (this.Settings.AyyMacaw.UseNavigationForSplitFromPages.Contains(this.PageId)) {
								ctrl.IsMaster = false;
							}
						}
					}

					var data = activeViewController.GetNavigationApplicationItem ();
					UpdateSiblingTabState ();

					if (data != null) {
						sibling.PerformSelector ((Foundation.NSString)"NavigateSplit:", Tuple.Create (data.Item1, data.Item2, SplitMasterBehaviour), 0.0);
					}
				}

				if (WidgetId == WidgetId.SIMPLE_MENU_SWIPE) {
					UpdateSiblingTabState ();
				}
			}
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);

			if (disposing) {
				if(animationController != null)
					animationController.SwitchedChild -= SelectedSegmentChanged;

				if (this.segmentContainer != null) {
					this.segmentContainer.SelectedSegmentChanged -= SelectedSegmentChanged;
				}
			}

			// The animation root is removed on every dispose, including finalizer runs. Event
			// unhooking only happens when disposing.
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
			InternalSetPrevious (null);
			InternalSetNext (null);
			didCleanPreviousNextForMemoryWarning = true;
		}

		public void InitialLoad ()
		{
			// Only rebuilds the references after a memory warning cleared them. Unlike
			// ReloadPreviousNext, it does not reattach them as children.
			if (didCleanPreviousNextForMemoryWarning) {
				var index = Index;
				previous = index > 0? GetChildByIndex (index - 1): null;
				// next is null at the last segment. For example, index 4 of Count 5 has no next.
				next = index + 1 >= Count? null: GetChildByIndex (index + 1);
				jumpTo = GetChildByIndex (0);
			}
		}

		public void ReloadPreviousNext ()
		{
			var index = Index;
			previous = index > 0? GetChildByIndex (index - 1): null;
			next = index + 1 >= Count? null: GetChildByIndex (index + 1);
			jumpTo = GetChildByIndex (0);
			DisposePreviousNext ();
			InternalSetNext (next);
			InternalSetPrevious (previous);
		}

		void InternalSetPrevious (UIViewController value)
		{
			if (previous != value) {
				// A controller whose view has no subviews is not detached from its parent.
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
			set {
				if (value != null) {
					Logger.Log ("****************************" + ApplicationItem.ChildWidgetId);
					// For child widget 49, the controller is only added on pages listed in
					// UseNavigationForSplitFromPages.
					if (ApplicationItem.ChildWidgetId == 49) {
						if(Settings.AyyMacaw.UseNavigationForSplitFromPages.Contains(this.PageId))
						AddChildViewController (value);
					} else
					AddChildViewController (value);
				}
			}
		}

		public int Index {
			// Index and Count require the segmented header to exist. With fewer than two children
			// they throw.
			get { return (int)segmentContainer.SelectedIndex; }
		}

		public int Count {
			get { return (int)segmentContainer.SegmentCount; }
		}

		internal static void PopChild (UIViewController controller, ApplicationItem item, bool animated)
		{
			if (controller != null) {
				// Animated removal only takes the view out and keeps the controller attached,
				// presumably so a transition can run. Non-animated removal detaches the
				// controller.
				if (animated) {
					controller.View.RemoveFromSuperview ();
				} else {
					controller.Self ().RemoveFromParentViewController ();
				}
			}
		}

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
