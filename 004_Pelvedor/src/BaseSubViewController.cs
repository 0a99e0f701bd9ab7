/*
 * Hosts child screens for application items. ActivateSubViewController picks or reuses a
 * controller for an item, binds it to that item, and then either presents it modally or embeds its
 * view in this screen's view. SubViewControllers keeps a stack of controllers for each item, and
 * the active item decides which stack CurrentActiveViewController reads from and appends to. On a
 * memory warning while the view is on screen, the stacks of all items other than the active one
 * are released. Static helpers send navigation and refresh requests to a BaseSubViewController
 * when the given controller is one, and otherwise hand the item to the application context.
 */
using System;
using Foundation;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using CoreGraphics;
using MediaPlayer;
using Pelvedor.DataModel;
using Pelvedor.Widgets.DataList;
using Pelvedor.Widgets.PelveDorCMS;

namespace Pelvedor
{
    /// <summary>
    /// The attribute keeps every member through linking, so members reached only through the listed
    /// interfaces or by the runtime stay in the build.
    /// </summary>
    [Preserve(AllMembers=true)]
    class BaseSubViewController : WidgetBase, IAMHostChildWidget, IAMNextPrevious, IAMUpdateable, ISupportsLiveUpdate
    {
        /// <summary>
        /// ViewDidAppear clears this flag, and ViewDidLoad reads the list content only while it is
        /// set.
        /// </summary>
        bool isFirstTimeLoad;

        /// <summary>
        /// The hosted item's data as a list of CMSListContent; null when that data is of another
        /// type or there is no item.
        /// </summary>
        ReadOnlyCollection<CMSListContent> collection;
        protected bool isSplitMaster;
		
        /// <summary>
        /// For each item, the controllers made to show it, in the order they were stored. The last
        /// entry is the one CurrentActiveViewController returns. Keys are ApplicationItem
        /// instances, so lookups use that type's equality.
        /// </summary>
        protected Dictionary<ApplicationItem, List<UIViewController>> SubViewControllers;

        UIBarButtonItem[] myOriginalButtons;

        /// <summary>
        /// Decides which list in SubViewControllers the current controller comes from.
        /// CleanForMemoryWarning keeps only this item's entry.
        /// </summary>
        ApplicationItem activeItem;
        internal ApplicationItem ActiveItem
        {
            set { activeItem = value; }
        }

        /// <summary>
        /// The getter returns the top of the active item's stack, or null when there is no active
        /// item or no stack. The setter appends a controller at most once per item and creates the
        /// list on first use. A null value, or a missing active item, leaves the map unchanged.
        /// Setting therefore adds to the stack and does not replace earlier controllers.
        /// </summary>
        virtual internal UIViewController CurrentActiveViewController
        {
            get
            {
                List<UIViewController> controllers;
                if (activeItem != null && SubViewControllers.TryGetValue(activeItem, out controllers))
                    return controllers.LastOrDefault();
                return null;
            }
            set {
                if ((activeItem != null) && value != null)
                {

                    if (SubViewControllers.ContainsKey(activeItem))
                    {
                        if (SubViewControllers[activeItem].Contains(value) == false)
                        {
                            this.SubViewControllers[activeItem].Add(value);
                        }
                    }
                    else
                    {
                        this.SubViewControllers[activeItem] = new List<UIViewController> { value };
                    }
                }
            }
        }

        internal List<UIViewController> CurrentActiveViewControllers
        {
            get
            {
                // Takes the stack of the first list item (one with children) found. Dictionary
                // order is not defined, so with several list items any one of them may be
                // returned; with none the result is null.
                return (from c in SubViewControllers
                        where c.Key.Children != null && c.Key.Children.Count > 0
                        select c.Value).FirstOrDefault();
            }
        }

        /// <summary>
        /// Empty here; a subclass may override it.
        /// </summary>
        public virtual void SetChildViewController(UIViewController controller)
        {
        }

        private UIView activeView;
        internal UIView ActiveView
        {
            set { activeView = value; }
        }

        /// <summary>
        /// Exposes the controller stack of an item with children as the collection next/previous
        /// code indexes into; null when no item in the map has children.
        /// </summary>
        public virtual System.Collections.IList CurrentCollection
        {
            get
            {
                return CurrentActiveViewControllers;
            }
        }

        /// <summary>
        /// The active item's data object, or null when no item is active.
        /// </summary>
        public object CurrentItem
        {
            get
            {
                return (activeItem != null) ? activeItem.DataObject : null;
            }
        }

        /// <summary>
        /// Empty here; a subclass may override it to show another item in place.
        /// </summary>
        public virtual void UpdateFromApplicationItem(ApplicationItem newItem)
        {
        }

        /// <summary>
        /// True on a phone, false on a tablet.
        /// </summary>
        protected bool isPhone
        {
            get { return UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Phone; }
        }

        /// <summary>
        /// Whether a child can be gone back from: the screen is shown in a navigation controller.
        /// </summary>
        internal virtual bool AllowBackNavigation
        {
            get { return this.NavigationController != null; }
        }

        /// <summary>
        /// Both constructors create the empty map, which CurrentActiveViewController and
        /// ActivateSubViewController use without a null check.
        /// </summary>
        public BaseSubViewController () : base()
        {
            this.SubViewControllers = new Dictionary<ApplicationItem, List<UIViewController>>();
        }

        /// <summary>
        /// Used when the object is created from a native handle; it needs the same empty map.
        /// </summary>
        public BaseSubViewController(IntPtr ptr) : base(ptr)
        {
            this.SubViewControllers = new Dictionary<ApplicationItem, List<UIViewController>>();
        }

        #region -   View lifecycle  -

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Flexible size and margins let the view follow its container's bounds when it rotates
            // or resizes.
            this.View.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions | UIViewAutoresizing.FlexibleMargins;

            if (isFirstTimeLoad)
            {
                // The as-cast gives null when the item's data is not a read-only list of
                // CMSListContent.
                collection = (this.ApplicationItem != null) ? this.ApplicationItem.DataObject as ReadOnlyCollection<CMSListContent> : null;
            }
            // Each load starts as not being a split master; InitBackground in
            // SiblingNavigationViewController reads this flag.
            this.isSplitMaster = false;
        }


        public override void ViewDidAppear (bool animated)
        {
            base.ViewDidAppear (animated);
            
            if (isFirstTimeLoad)
            {
                isFirstTimeLoad = false;
            }
        }

        /// <summary>
        /// Releases the controllers of every item except the active one, in two passes. First,
        /// UIManager cleans up each controller of those items; then their keys are removed.
        /// Example: items A (active), B and C: the controllers of B and C are cleaned, and only A
        /// stays in the map.
        /// </summary>
        virtual protected void CleanForMemoryWarning()
        {
            Console.WriteLine("BASESUBVIEWCONTROLLER: CleanForMemoryWarning");
            
            if (this.SubViewControllers != null)
            {
                foreach (var item in this.SubViewControllers)
                {
                    if (item.Key != activeItem)
                    {
                        if (item.Value != null)
                        {
                            foreach (var ctrl in item.Value)
                            {
                                UIManager.CleanupViewController(ctrl);
                            }
                        }
                    }
                }
                
                var dictToRemove = from s in this.SubViewControllers
                                    where s.Key != activeItem
                                    select s.Key;
                // ToList copies the keys first, because removing entries while the query still
                // enumerates the dictionary would make the enumeration fail.
                foreach (var item in dictToRemove.ToList())
                {
                    this.SubViewControllers.Remove(item);
                }
            }
        }
        
        override public void DidReceiveMemoryWarning()
        {
            Console.WriteLine("BASESUBVIEWCONTROLLER: DidReceiveMemoryWarning");
            // A view without a superview is off screen, so the whole screen is cleaned up and the
            // base handler is skipped. Otherwise only inactive stacks are dropped before the base
            // handler runs.
            if (this.View.Superview == null)
            {
                Console.WriteLine("CleanUp");
                this.CleanUp();
                return;
            }

            CleanForMemoryWarning();

            base.DidReceiveMemoryWarning();
        }

        #endregion
        
        /// <summary>
        /// A subclass may change how a child is placed; by default its view goes into this screen's
        /// view.
        /// </summary>
        virtual protected void PlaceChildViewController(UIViewController ctrl)
        {
            InternalPlaceChildViewController(ctrl);
        }

        protected void InternalPlaceChildViewController(UIViewController ctrl)
        {
            // Guid.Empty stands for "no item" on either side. Two missing items compare equal, so
            // that case is treated like being on the top-level item.
            var topLevelItem = this.ApplicationItem;
            // Walks up to the root of the item tree.
            while (topLevelItem != null && topLevelItem.Parent != null)
                topLevelItem = topLevelItem.Parent;
            var activeItemId = (topLevelItem != null) ? topLevelItem.Id : Guid.Empty;
            var viewItemId = (this.ApplicationItem != null) ? this.ApplicationItem.Id : Guid.Empty;
            // On the top-level screen without back navigation, the child goes behind all existing
            // subviews at index 0; otherwise it is added on top. Example: the root item is shown
            // and there is no navigation controller, so InsertSubview is called with index 0.
            if ((activeItemId == viewItemId) && (AllowBackNavigation == false))
                this.View.InsertSubview(ctrl.View, 0);
            else 
                this.View.AddSubview(ctrl.View);
        }

        /// <summary>
        /// How this menu treats a split master beside it when it switches pages.
        /// </summary>
        internal SplitMasterBehaviour SplitMasterBehaviour { get; set; }

        /// <summary>
        /// The page at the given offset from this one in the navigation stack (-1: the page
        /// below it, 0: this page); null when there is none.
        /// </summary>
        protected UIViewController PopSibling(int offset)
        {
            var navigation = this.NavigationController;
            if (navigation == null)
                return null;
            var stack = navigation.ViewControllers;
            // IndexOf gives -1 when this controller is not in the stack. Example: stack [A, B,
            // this] with offset -1 gives position 1, which is B. If this controller were missing,
            // offset 0 gives -1 and null, while offset 1 gives A.
            var position = Array.IndexOf(stack, this) + offset;
            return (position >= 0 && position < stack.Length) ? stack[position] : null;
        }

        /// <summary>
        /// Brings a sibling taken with PopSibling back on show: its view goes to the front of the
        /// view it is shown in.
        /// </summary>
        protected void PushSibling(UIViewController sibling)
        {
            // Checking IsViewLoaded first means this call does not force the sibling's view to
            // load.
            if (sibling != null && sibling.IsViewLoaded && sibling.View.Superview != null)
                sibling.View.Superview.BringSubviewToFront(sibling.View);
        }

        #region navigation helpers

        /// <summary>
        /// actived sub view controller. New subviewcontroller if needed.
        /// </summary>
        /// <param name="appItem">Application item.</param>
        internal void ActivateSubViewController(ApplicationItem appItem, bool multiTask)
        {
            // A detail that belongs to a collection is shown through its collection's master item.
            // The new item replaces the requested one for every later step, including the user
            // check and the stack lookup.
            if (appItem.Type == ApplicationItemType.CMSDetail)
            {
                CMSDetailContent detail = appItem.DataObject as CMSDetailContent;
                if (detail != null)
                {
                    if (detail.IsCollectionDetail())
                    {
                        appItem = new ApplicationItem(detail.CollectionMasterId);
                    }
                }
            }

            // An item not open to the current user is ignored without a message.
            if ((appItem.ContainsUserId(ApplicationUser.CurrentApplicationUser.Identifier) == false))
                return;
            
            AMLogger.LogWidget(appItem);

            UIViewController ctrl = null;
            // A stored controller is reused only when the item's stack holds exactly one. With
            // none, or with several, a new controller is built below and appended.
            if (this.SubViewControllers.ContainsKey(appItem))
            {
                if (this.SubViewControllers[appItem].Count == 1)
                {
                    ctrl = this.SubViewControllers[appItem][0];
                    this.activeItem = appItem;
                    // A reused controller is placed again without being rebound, presented or
                    // rotated.
                    this.PlaceChildViewController(ctrl);
                    return;
                }
            }

            // Chooses the controller by item type. A case that leaves ctrl null skips everything
            // after the switch. Examples: a link, a default item whose widget gives no controller,
            // a CMS detail without detail content, or a phone photo gallery while this screen has
            // no item.
            switch (appItem.Type)
            {
                case ApplicationItemType.CMSDetail:
                    CMSDetailContent detailContent = appItem.DataObject as CMSDetailContent;
                    if (detailContent != null)
                    {
                        // First throws when the detail has no content items. Only the first
                        // content item's type decides the controller.
                        var item = detailContent.ContentItems.First();
                        switch (item.ContentType)
                        {
                            case CMSContentType.Image:
                                ctrl = new CMSDetailPhotoViewController();
                                break;
                            case CMSContentType.Link:
                                // GoToLink opens the link outside this screen and returns null, so
                                // no controller follows.
                                ctrl = GoToLink(appItem);
                                break;
                            case CMSContentType.File:
                                ctrl = new WebViewController();
                                break;
                            case CMSContentType.YouTube:
                                ctrl = new VideoDetailViewController();
                                break;
                            default:
                                ctrl = new CMSDetailViewController(item, detailContent.ContentItems);
                            break;
                        }
                    }
                    break;

                case ApplicationItemType.CMSList:
                    if (this.isPhone)
                    {
                        ctrl = new CMSListController();
                    }
                    else
                    {
                        ctrl = new CMSListController();
                    }
                    break;

                case ApplicationItemType.DismissControllerAction:
                    // Dismisses through UIKit and returns before any controller is stored or
                    // activeItem changes.
                    this.DismissViewController(true, null);
                    return;
					
                case ApplicationItemType.Link:
                    GoToLink(appItem);
                    break;

                case ApplicationItemType.YouTube:
                    ctrl = new VideoDetailViewController();
                    break;

                case ApplicationItemType.Map:
					// A map that is already the parent of the current controller is not opened a
					// second time.
					if (ActionController.CurrentController.ParentViewController is MapViewController) 
					{
						return; 
					}
                    ctrl = new MapViewController();
                    break;

                case ApplicationItemType.Photogallery:
                    // On phone the gallery is an inline overview of this screen's own list
                    // content, not of the requested item's. On tablet it is a photo detail
                    // controller.
                    if (this.isPhone)
                    {
                        CMSList_InlineOverview overview = new CMSList_InlineOverview();
                        if (this.ApplicationItem != null)
                        {
                            var cmsListContent = this.ApplicationItem.DataObject as ReadOnlyCollection<CMSListContent>;
                            if (cmsListContent != null)
                            {
                                overview.collection = cmsListContent;
                            }

                            ctrl = overview;
                        }
                    }
                    else
                    {
                        ctrl = new CMSDetailPhotoViewController();
                    }
                    break;
                case ApplicationItemType.NewsInfo: 
                    {
                        // Expects NewsInfoContent as the data object; the as-cast gives null for
                        // any other type.
                        var content = appItem.DataObject as NewsInfoContent;
                        ctrl = new InformationViewController(content.Content);
                        break;
                    }
                case ApplicationItemType.Html:
                    {
                        ctrl = new WebViewController();
                        break;
                    }
                default:
                    // The controller is the one the item's widget is registered with.
                    ctrl = appItem.LoadViewController();
                    if (ctrl == null)
                        Console.WriteLine("BaseSubViewController.ActivateSubviewController: ApplicationItemType.{0} area not handled", appItem.Type);
                    break;
            }

            // A controller made here for the item's type shows that item, set up as its widget's
            // controller is.
            var widget = ctrl as WidgetBase;
            // Only widgets without an item are bound, so a controller from LoadViewController that
            // already carries an item keeps it. PreInitialize runs with the widget's type before
            // the binding.
            if (widget != null && widget.ApplicationItem == null)
            {
                appItem.PreInitialize(widget.GetType());
                widget.BindApplicationItem(appItem, false);
            }

            if (ctrl != null)
            {
                // UIKit does not adjust the child's scroll-view insets for bars.
                ctrl.AutomaticallyAdjustsScrollViewInsets = false;
                // The item becomes active before the setter below runs, because that setter stores
                // the controller in the active item's stack.
                this.activeItem = appItem;
                this.CurrentActiveViewController = ctrl;

                // Without multitasking and without a navigation controller, the child is presented
                // modally; otherwise it is embedded through PlaceChildViewController.
                if ((multiTask == false) && (AllowBackNavigation == false))
                    this.PresentViewController(ctrl, true, delegate { });
                else
                {
                    if (ctrl is CMSDetailViewController)
                    {
                        Console.WriteLine("ctrl is CMSDetailViewController:");
                        // A detail controller is only embedded when the requested item is still
                        // the active one, so a late activation for another item is not shown.
                        if (this.activeItem == appItem)
                            this.PlaceChildViewController(ctrl);
                    }
                    else
                        this.PlaceChildViewController(ctrl);
                }


                // When the multiview controller is the current one, it is told whether the device
                // is in landscape so it can lay out its sub view. Face-up, face-down and unknown
                // orientations take the portrait branch.
                if (UIDevice.CurrentDevice.Orientation == UIDeviceOrientation.LandscapeLeft || UIDevice.CurrentDevice.Orientation == UIDeviceOrientation.LandscapeRight)
                {
                    if (ActionController.CurrentController is MultiviewViewController)
                    {
                        (ActionController.CurrentController as MultiviewViewController).RotateSubView(true);
                    }
                }
                else
                {
                    if (ActionController.CurrentController is MultiviewViewController)
                    {
                        (ActionController.CurrentController as MultiviewViewController).RotateSubView(false);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the request to the instance NavigateTo for a BaseSubViewController; any other
        /// controller has the item handled by the application context.
        /// </summary>
        internal static void NavigateTo(UIViewController controller, ApplicationItem item, bool animated)
        {
            var self = controller as BaseSubViewController;
            if (self != null)
            {
            	self.NavigateTo(item, animated);
			}
			else
			{
				Console.WriteLine("navigate to");
				ApplicationContext.NavigateOrPushItem(item);
			}
        }

        virtual internal void NavigateTo(ApplicationItem item, bool animated)
        {
            List<UIViewController> controllers;
            var ctrl = (activeItem != null && this.SubViewControllers.TryGetValue(activeItem, out controllers)) ? controllers.LastOrDefault() : null;
            // A movie player on top of the active stack is paused before this screen navigates
            // away.
            if (ctrl is MPMoviePlayerViewController)
            {
                var mPlayerCtrl = ctrl as MPMoviePlayerViewController;
                mPlayerCtrl.MoviePlayer.Pause();
            }

            // When the user can no longer see the target, the nearest parent the user may see is
            // taken instead; without one this screen is closed.
            if (item != null && !item.Visible)
            {
                while (item != null && !item.Visible)
                    item = item.Parent;

                if (item == null)
                {
                    UIManager.Pop(this, animated);
                    return;
                }
            }

            // Pushes the target, or its nearest visible parent, onto this screen's navigation.
            if (item != null)
            {
                UIManager.PushViewControllerDW(
                    this,
                    item,
                    animated
                );
            }
        } 

        /// <summary>
        /// For a BaseSubViewController the item is popped through UIManager; any other controller
        /// has the item navigated to instead.
        /// </summary>
        internal static void PopChild(UIViewController controller, ApplicationItem item, bool animated)
        {
            var self = controller as BaseSubViewController;
            if (self != null)
        	{
            	UIManager.Pop(item);
			}
			else
			{
				ApplicationContext.NavigateOrPushItem(item);
			}
        }

        /// <summary>
        /// Replaces the controller shown for an item with a new one. isPhone is passed as
        /// multiTask, so on phone the new controller is embedded. On tablet it is presented modally
        /// unless a navigation controller allows back navigation.
        /// </summary>
        internal static void RefreshChild(UIViewController controller, ApplicationItem item)
        {
            var self = controller as BaseSubViewController;
            if (self != null)
        	{
                List<UIViewController> controllerList;
                // Removes and disposes only the top controller of the item's stack, and takes it out
                // of the list.
                self.SubViewControllers.TryGetValue(item, out controllerList);
                // TryGetValue leaves the list null when the item has no stack, so only the
                // activation below runs.
                if (controllerList != null)
                {
                    UIViewController childController = controllerList.LastOrDefault();
                    if (childController != null)
                    {
                        controllerList.Remove(childController);
                        childController.View.RemoveFromSuperview();
                        childController.Dispose();
                        childController = null;
                    }
                }
                
                // The item is shown again with a new controller.
                self.ActivateSubViewController(item, self.isPhone);
			}
			else
			{
				ApplicationContext.NavigateOrPushItem(item);
			}
        }

        #endregion

        #region ISupportsLiveUpdate Members

        /// <summary>
        /// A live update activates the target again, with isPhone as multiTask as in RefreshChild.
        /// When the target's stack holds exactly one controller, that controller is placed again
        /// rather than rebuilt.
        /// </summary>
        public void PerformUpdate(ApplicationItem target, PropertyBag changes)
        {
            this.ActivateSubViewController(target, isPhone);
        }

        #endregion

        #region IAMNextPrevious navigation

        /// <summary>
        /// The explicit event accessors store handlers here, and Initialize raises the event once
        /// per call.
        /// </summary>
        EventHandler didFinishFetchingItems;

        event EventHandler IAMNextPrevious.DidFinishFetchingItems
        {
            add { didFinishFetchingItems += value; }
            remove { didFinishFetchingItems -= value; }
        }

        /// <summary>
        /// The hosted item becomes the active one; its neighbours are the children beside it.
        /// </summary>
        void IAMNextPrevious.Initialize(ApplicationItem item)
        {
            // A null item keeps the current active item, but listeners are still told that
            // fetching has finished.
            if (item != null)
                activeItem = item;
            // The delegate is copied, so a handler removed between the check and the call cannot
            // make it null.
            var handler = didFinishFetchingItems;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        ApplicationItem IAMNextPrevious.Next
        {
            get { return SiblingOfActiveItem(1); }
        }

        ApplicationItem IAMNextPrevious.Previous
        {
            get { return SiblingOfActiveItem(-1); }
        }

        /// <summary>
        /// Finds the active item among the hosted item's children and steps from there. The result
        /// is null when there are no children, when the active item is not among them, or when the
        /// step leaves the list. Example: children [A, B, C] with B active and step 1 give C; with
        /// C active, 2 + 1 = 3 is not below 3, so null.
        /// </summary>
        ApplicationItem SiblingOfActiveItem(int step)
        {
            var siblings = ApplicationItem != null ? ApplicationItem.Children : null;
            int at = siblings != null && activeItem != null ? siblings.IndexOf(activeItem) : -1;
            if (at < 0 || at + step < 0 || at + step >= siblings.Count)
                return null;
            return siblings[at + step];
        }

        #endregion

        /// <summary>
        /// Opens the item's link (its Url) in the app of the device that opens it, the browser for
        /// a web page; a link nothing opens is reported. The link has no screen here, so the result
        /// is null.
        /// </summary>
        UIViewController GoToLink(ApplicationItem appItem)
        {
            // The URL comes from the item's indexer under the URL scheme widget's property; any
            // text left after a failed open is only shown in the warning.
            var url = appItem[URLSchemeWidget.UrlProperty];
            if (!IOSOpenUrl.Open(url))
                UserMessage.ShowWarning(@"Pelvedor", @"'" + url + @"' cannot be opened.");
            return null;
        }
    }
}
