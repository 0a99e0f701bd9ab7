using System;
using Foundation;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using CoreGraphics;
using MediaPlayer;

namespace Pelvedor
{
    /// <summary>
    /// All members are kept so that linking cannot strip ones that are only reached through
    /// reflection or bindings.
    /// </summary>
    [Preserve(AllMembers=true)]
    class BaseSubViewController : WidgetBase, IAMHostChildWidget, IAMNextPrevious, IAMUpdateable, ISupportsLiveUpdate
    {
        bool isFirstTimeLoad;

        ReadOnlyCollection<CMSListContent> collection;
        protected bool isSplitMaster;
		
        /// <summary>
        /// Each application item maps to a stack of child controllers, and the last entry is the
        /// one on show. Only the active item's entry survives a memory warning.
        /// </summary>
        protected Dictionary<ApplicationItem, List<UIViewController>> SubViewControllers;

        UIBarButtonItem[] myOriginalButtons;

        ApplicationItem activeItem;
        internal ApplicationItem ActiveItem
        {
            set { activeItem = value; }
        }

        virtual internal UIViewController CurrentActiveViewController
        {
            get
            {
                List<UIViewController> controllers;
                // Returns null when there is no active item or it has no controllers yet.
                if (activeItem != null && SubViewControllers.TryGetValue(activeItem, out controllers))
                    return controllers.LastOrDefault();
                return null;
            }
            // Appends the controller to the active item's stack once, so setting the same
            // controller twice adds no duplicate. Null values and a missing active item are
            // ignored.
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
                // Takes the stack of the first CMSList item found. Dictionary order is not
                // defined, so with several list items any one of them may be returned; with none
                // the result is null.
                return (from c in SubViewControllers
                        where c.Key.Type == ApplicationItemType.CMSList
                        select c.Value).FirstOrDefault();
            }
        }

        public virtual void SetChildViewController(UIViewController controller)
        {
        }

        private UIView activeView;
        internal UIView ActiveView
        {
            set { activeView = value; }
        }

        public virtual System.Collections.IList CurrentCollection
        {
            get
            {
                return CurrentActiveViewControllers;
            }
        }

        public object CurrentItem
        {
            get
            {
                return (activeItem != null) ? activeItem.Content : null;
            }
        }

        public virtual void UpdateFromApplicationItem(ApplicationItem newItem)
        {
        }

        public BaseSubViewController () : base()
        {
            this.SubViewControllers = new Dictionary<ApplicationItem, List<UIViewController>>();
        }

        public BaseSubViewController(IntPtr ptr) : base(ptr)
        {
            this.SubViewControllers = new Dictionary<ApplicationItem, List<UIViewController>>();
        }

        #region -   View lifecycle  -

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            this.View.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions | UIViewAutoresizing.FlexibleMargins;

            // isFirstTimeLoad is never set true in the code shown, so this branch and the reset in
            // ViewDidAppear only run if something else sets it.
            if (isFirstTimeLoad)
            {
                collection = (this.MyApp.CurrentApplicationItem.Type == ApplicationItemType.CMSList) ? ((CMSListContent)this.MyApp.CurrentApplicationItem.Content).CMSContent : null;
            }
            // A fresh load always starts as a non-split-master, and InitBackground reads this flag
            // later.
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
        /// Frees every child controller that does not belong to the active item, then drops their
        /// dictionary entries. Keys are collected with ToList first because removing entries while
        /// enumerating the dictionary would throw.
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
                                CleanChildController(ctrl);
                            }
                        }
                    }
                }
                
                var dictToRemove = from s in this.SubViewControllers
                                    where s.Key != activeItem
                                    select s.Key;
                foreach (var item in dictToRemove.ToList())
                {
                    this.SubViewControllers.Remove(item);
                }
            }
            var vc = this.MyApp.CurrentViewController;
            // The map screen keeps route data and a pin location in static state. They are reset
            // only when a map is on screen at warning time.
            if (vc is iPad_MapViewController)
            {
                VisitedRouteMatrixSingleton.Instance.CleanUp();
                iPad_MapViewController.MapPinLocationForDetail = new System.Drawing.PointF();
                
            }
        }
        
        override public void DidReceiveMemoryWarning()
        {
            Console.WriteLine("BASESUBVIEWCONTROLLER: DidReceiveMemoryWarning");
            // A view that is off screen is torn down completely instead of trimmed, and the base
            // warning handler is then skipped.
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
        
        virtual protected void PlaceChildViewController(UIViewController ctrl)
        {
            InternalPlaceChildViewController(ctrl);
        }

        protected void InternalPlaceChildViewController(UIViewController ctrl)
        {
            // -1 stands for "no item" on either side. Two missing items compare equal, so that
            // case is treated like being on the top-level item.
            var activeItemId = (this.MyApp.CurrentTopLevelApplicationItem != null) ? this.MyApp.CurrentTopLevelApplicationItem.ID : -1;
            var viewItemId = (this.MyApp.CurrentApplicationItem != null) ? this.MyApp.CurrentApplicationItem.ID : -1;
            // On a top-level item without back navigation, the child goes beneath the existing
            // subviews at index 0; otherwise it is stacked on top.
            if ((activeItemId == viewItemId) && (AllowBackNavigation == false))
                this.View.InsertSubview(ctrl.View, 0);
            else 
                this.View.AddSubview(ctrl.View);
        }

        #region navigation helpers

        /// <summary>
        /// actived sub view controller. New subviewcontroller if needed.
        /// </summary>
        /// <param name="appItem">Application item.</param>
        internal void ActivateSubViewController(ApplicationItem appItem, bool multiTask)
        {
            // A detail that belongs to a collection is shown through its collection master item
            // rather than through itself.
            if (appItem.Type == ApplicationItemType.CMSDetail)
            {
                CMSDetailContent detail = appItem.Content as CMSDetailContent;
                if (detail != null)
                {
                    if (detail.IsCollectionDetail())
                    {
                        appItem = new ApplicationItem(detail.CollectionMasterId);
                    }
                }
            }

            // Items not visible to the current user are silently ignored.
            if ((appItem.ContainsUserId(this.MyApp.CurrentUserId) == false))
                return;
            
            AMLogger.LogWidget(appItem);

            UIViewController ctrl = null;
            // A single cached controller is reused and placed again. Stacks of two or more fall
            // through and get a fresh controller.
            if (this.SubViewControllers.ContainsKey(appItem))
            {
                if (this.SubViewControllers[appItem].Count == 1)
                {
                    ctrl = this.SubViewControllers[appItem][0];
                    this.PlaceChildViewController(ctrl);
                    return;
                }
            }

            switch (appItem.Type)
            {
                case ApplicationItemType.CMSDetail:
                    CMSDetailContent detailContent = appItem.Content as CMSDetailContent;
                    if (detailContent != null)
                    {
                        // First() throws on a detail with no content items, and only the first
                        // item's type picks the controller.
                        var item = detailContent.ContentItems.First();
                        switch (item.ContentType)
                        {
                            case CMSContentType.Image:
                                ctrl = new iPad_PhotoController();
                                break;
                            case CMSContentType.Link:
                                ctrl = GoToLink(appItem);
                                break;
                            case CMSContentType.File:
                                ctrl = new WebViewController();
                                break;
                            case CMSContentType.YouTube:
                                ctrl = new VideoController();
                                break;
                            default:
                                ctrl = new Detail_Controller();
                            break;
                        }
                    }
                    break;

                case ApplicationItemType.CMSList:
                    if (this.isPhone)
                    {
                        ctrl = new CMSList_Controller();
                    }
                    else
                    {
                        ctrl = new iPad_CMSListController();
                    }
                    break;

                case ApplicationItemType.DismissControllerAction:
                    this.DismissViewController(true, null);
                    return;
					
                case ApplicationItemType.Link:
                    // The controller returned by GoToLink is dropped here, so ctrl stays null and
                    // nothing is placed or rotated.
                    GoToLink(appItem);
                    break;

                case ApplicationItemType.YouTube:
                    ctrl = new VideoController();
                    break;

                case ApplicationItemType.Map:
					// A map inside a map container is not opened again.
					if (MyApp.CurrentViewController.ParentViewController is iPad_MapViewController) 
					{
						return; 
					}
                    ctrl = new iPad_MapViewController();
                    break;

                case ApplicationItemType.Photogallery:
                    if (this.isPhone)
                    {
                        CMSList_InlineOverview overview = new CMSList_InlineOverview();
                        // Without a current application item no controller is made, so nothing is
                        // shown.
                        if (this.MyApp.CurrentApplicationItem != null)
                        {
                            var cmsListContent = this.MyApp.CurrentApplicationItem.Content as CMSListContent;
                            if (cmsListContent != null)
                            {
                                overview.collection = cmsListContent.CMSContent;
                            }

                            ctrl = overview;
                        }
                    }
                    else
                    {
                        ctrl = new iPad_PhotoController();
                    }
                    break;
                case ApplicationItemType.NewsInfo: 
                    {
                        var content = appItem.Content as NewsInfoContent;
                        // Throws a NullReferenceException if the content is not NewsInfoContent.
                        ctrl = new GFKController(content.Content);
                        break;
                    }
                case ApplicationItemType.Html:
                    {
                        ctrl = new WebViewController();
                        break;
                    }
                default:
                    Console.WriteLine("BaseSubViewController.ActivateSubviewController: ApplicationItemType.{0} area not handled", appItem.Type.ToString());
                    break;
            }

            if (ctrl != null)
            {
                // Insets are managed by BaseView's own docking, so UIKit must not adjust them as
                // well.
                ctrl.AutomaticallyAdjustsScrollViewInsets = false;

                // Without multitasking and back navigation the child is presented modally;
                // otherwise it is embedded as a subview.
                if ((multiTask == false) && (AllowBackNavigation == false))
                    this.PresentViewController(ctrl, true, delegate { });
                else
                {
                    if (ctrl is Detail_Controller)
                    {
                        Console.WriteLine("ctrl is Detail_Controller:");
                        // A detail controller is only embedded when the requested item is still
                        // the current one, so a late activation for another item is not shown.
                        if (this.MyApp.CurrentApplicationItem == appItem)
                            this.PlaceChildViewController(ctrl);
                    }
                    else
                        this.PlaceChildViewController(ctrl as UIViewController);
                }


                // Tells a multiview parent which layout to use after the child was placed. Any
                // non-landscape orientation, including face up or unknown, counts as portrait.
                if (this.MyApp.Orientation == UIDeviceOrientation.LandscapeLeft || this.MyApp.Orientation == UIDeviceOrientation.LandscapeRight)
                {
                    if (this.MyApp.CurrentViewController is MultiviewViewController)
                    {
                        (this.MyApp.CurrentViewController as MultiviewViewController).RotateSubView(true);
                    }
                }
                else
                {
                    if (this.MyApp.CurrentViewController is MultiviewViewController)
                    {
                        (this.MyApp.CurrentViewController as MultiviewViewController).RotateSubView(false);
                    }
                }
            }
        }

        /// <summary>
        /// Controllers that are not BaseSubViewController navigate through the global activity
        /// without a host view.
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
				MainActivate.CurrentInstance.NavigateToApplicationItemWithoutView(item);
			}
        }

        virtual internal void NavigateTo(ApplicationItem item, bool animated)
        {
            List<UIViewController> controllers;
            var ctrl = this.SubViewControllers.TryGetValue(this.MyApp.CurrentApplicationItem, out controllers) ? controllers.LastOrDefault() : null;
            // Pauses a playing movie before leaving the item so audio does not continue under the
            // next screen.
            if (ctrl is MPMoviePlayerViewController)
            {
                var mPlayerCtrl = ctrl as MPMoviePlayerViewController;
                mPlayerCtrl.MoviePlayer.Pause();
            }

            // When the user can no longer see the target, the method walks back to the last
            // controller in its chain that still has no next controller, makes that item current
            // and closes this screen.
            if (item.UserIDsChanged && !item.ContainsUserId(this.MyApp.CurrentUserId))
            {
                var currentController = this.MyApp.CurrentApplicationItem.GetCurrentController();
                ApplicationItemManager.SetBackNavigationItem(this.MyApp.CurrentApplicationItem);

                MainActivate.CurrentInstance.UseAnimations = animated;

                while (currentController.GetNextController() == null && currentController.GetPreviousController() != null)
                {
                    currentController = currentController.GetPreviousController();
                }

                this.MyApp.CurrentApplicationItem = currentController.Item;
                this.Close();
            }

            // The same check as above, now picking the first back-stack item the user may see.
            // Navigation is skipped when that lookup yields null.
            if (item.UserIDsChanged && !item.ContainsUserId(this.MyApp.CurrentUserId))
            {
                item = ApplicationItemManager.GetFirstMatchingApplicationItemInBackTraverse(item);
            }

            if (item != null)
            {
                this.MyApp.NavigateToApplicationItem(
                    item,
                    true,
                    animated
                );
            }
        } 

        internal static void PopChild(UIViewController controller, ApplicationItem item, bool animated)
        {
            var self = controller as BaseSubViewController;
            if (self != null)
        	{
            	self.PopChild(item, animated);
			}
			else
			{
				MainActivate.CurrentInstance.NavigateToApplicationItemWithoutView(item);
			}
        }

        internal static void RefreshChild(UIViewController controller, ApplicationItem item)
        {
            var self = controller as BaseSubViewController;
            if (self != null)
        	{
                List<UIViewController> controllerList;
                // Removes and disposes only the top controller of the item's stack. The disposed
                // controller is still in the list afterward.
                self.SubViewControllers.TryGetValue(item, out controllerList);
                if (controllerList != null)
                {
                    UIViewController childController = controllerList.LastOrDefault();
                    if (childController != null)
                    {
                        childController.View.RemoveFromSuperview();
                        childController.Dispose();
                        childController = null;
                    }
                }
                
                // Back behaviour navigates again to the current item; any other behaviour
                // re-navigates to the current item through the default path.
                var behavior = self.MyApp.RetrieveClientInformations(item).Behavior;
                if(behavior == NavigationBehavior.Back)
                    self.NavigateTo(self.MyApp.CurrentApplicationItem, false);
                else
                    self.NavigateToCurrentApplicationitem();
			}
			else
			{
				MainActivate.CurrentInstance.NavigateToApplicationItemWithoutView(item);
			}
        }

        #endregion

        #region ISupportsLiveUpdate Members

        public void PerformUpdate(ApplicationItem target, PropertyBag changes)
        {
            // isPhone is passed as the multiTask flag, so on phones updates are embedded while on
            // tablets they follow the back-navigation rule.
            this.ActivateSubViewController(target, isPhone);
        }

        #endregion
    }
}
