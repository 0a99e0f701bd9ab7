/*
 * Lets the user move between the sibling screens of a menu. SubMenuSiblingBrowser holds the menu's
 * visible children that have a controller type, creates their controllers on demand, and keeps the
 * index of the shown sibling with its neighbours preloaded. SiblingNavigationViewController hosts
 * the first sibling's controller, creates an AnimationNavigationController for the chosen
 * transition on its first start, and wires a segmented control at the bottom to Next and Previous.
 * The animation controller moves the browser through MoveTo and calls DidNavigate, which updates
 * the current page, the title and the button states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using Foundation;
using CoreGraphics;
using System.Collections.Generic;

namespace Pelvedor
{
    class SubMenuSiblingBrowser : IAMSiblingNavigation<UIViewController>
    {
        List<ApplicationItem> items;
        /// <summary>
        /// Position of the shown sibling; -1 when the active controller was not among the items.
        /// </summary>
        private int index;
        /// <summary>
        /// One cache entry per item, filled on demand; Count reports its length.
        /// </summary>
        private UIViewController[] viewControllers;

        /// <summary>
        /// Only visible children with a controller type become siblings, kept in the menu's order.
        /// </summary>
        public SubMenuSiblingBrowser(ApplicationItem menu, UIViewController active)
            : this((from item in menu.Children
            where item.Visible && item.ControllerType != null
            select item).ToList(), active)
        {
        }

        public SubMenuSiblingBrowser(List<ApplicationItem> items, UIViewController active)
        {
            this.items = items;
            this.viewControllers = new UIViewController[items.Count];
            // Matches the active controller by the application item it shows.
            index = items.IndexOf((active as WidgetBase)?.ApplicationItem);
            if (index == -1)
            {
                // choked, can't find active viewcontroller! Someone shipped the wrong siblings.
                return;
            }
            viewControllers[index] = active;
        }

        /// <summary>
        /// Preloads the controllers on either side of the current index; at either end only the
        /// existing neighbour is loaded. Example: with 3 items and index 0, only item 1 is loaded.
        /// </summary>
        public void InitialLoad()
        {
            if ((index - 1) >= 0)
                GetTabForIndex(index - 1);

            if ((index + 1) < items.Count)
                GetTabForIndex(index + 1);
        }

        /// <summary>
        /// The controller of the sibling at the given position, made from its item on first use.
        /// </summary>
        public UIViewController GetTabForIndex(int tab)
        {
            if (tab < 0 || tab >= items.Count)
                return null;
            // A null from LoadViewController is not cached, so the next call tries again.
            if (viewControllers[tab] == null)
                viewControllers[tab] = items[tab].LoadViewController();
            return viewControllers[tab];
        }

        /// <summary>
        /// Makes the sibling at the given position the active one; an item that gives no controller
        /// is not moved to.
        /// </summary>
        public bool MoveTo(int tab)
        {
            if (tab < 0 || tab >= items.Count || GetTabForIndex(tab) == null)
                return false;
            // The new neighbours are preloaded after the move.
            index = tab;
            InitialLoad();
            return true;
        }

        /// <summary>
        /// The setter fills an empty entry and keeps the same controller if it is already stored. A
        /// different controller is disposed before being replaced, so the browser disposes the
        /// controllers it stores.
        /// </summary>
        public UIViewController CurrentView
        {
            get
            {
                return viewControllers[index];
            }
            set
            {
                if (viewControllers[index] == null)
                    viewControllers[index] = value;
                else if (viewControllers[index] != value)
                {
                    viewControllers[index].Dispose();
                    viewControllers[index] = value;
                }
            }
        }

        public int Index
        {
            get { return index; }
        }

        /// <summary>
        /// The number of siblings, equal to items.Count.
        /// </summary>
        public int Count
        {
            get { return viewControllers.Length; }
        }
    }

    /// <summary>
    /// Shows one sibling at a time inside a container and switches between them with the chosen
    /// transition.
    /// </summary>
    class SiblingNavigationViewController : BaseSubViewController
    {
        /// <summary>
        /// Created once in ViewDidStart; HasAnimation and SetupNextPreviousControls test whether it
        /// exists yet.
        /// </summary>
        AnimationNavigationController animationController;

        /// <summary>
        /// vc is the first sibling's controller; viewControllerToDispose is the controller shown
        /// last, updated after each switch and start.
        /// </summary>
        UIViewController vc, viewControllerToDispose;
        /// <summary>
        /// Set through Browser before the view starts; WillRotate, PlaceTopImageView and the
        /// animation controllers use it without a null check.
        /// </summary>
        IAMSiblingNavigation<UIViewController> browser;
        int selectednavigation = 0;
        PulseTimer timer;
        IAMNextPrevious _nextprevious;
        UIScrollView mainView;
        /// <summary>
        /// containerView holds the siblings, dockBottom the button bar and backgroundView the
        /// loading image.
        /// </summary>
        UIView containerView, dockBottom, backgroundView;

        /// <summary>
        /// The effect the siblings are switched with.
        /// </summary>
        internal NavigationTransition NavigationTransition { get; set; } = NavigationTransition.Budge;

        protected UIScrollView MainView
        {
            get { return mainView; }
        }

        /// <summary>
        /// The bar at the bottom holding the next/previous buttons; setting it places it on the view.
        /// </summary>
        protected UIView DockBottom
        {
            get { return dockBottom; }
            set
            {
                // The old bar is taken out of the view before the new one is added, so only one
                // bar is shown.
                if (dockBottom != null)
                    dockBottom.RemoveFromSuperview();
                dockBottom = value;
                if (value != null)
                    this.View.AddSubview(value);
            }
        }

        public UIViewController OriginalViewController
        {
            get { return vc; }
        }

        private UIViewController currentViewController
        {
            get { return browser.CurrentView; }
        }

        private System.Object CurrentObjet
        {
            get
            {
                if (currentViewController is IAMNextPrevious)
                    return (currentViewController as IAMNextPrevious).CurrentItem;
                else
                    return null;
            }
        }

        public bool HasAnimation
        {
            set
            {
                // Buttons are requested only while no animation controller exists.
                HasNextPreviousButtons = animationController == null && value;
            }
        }

        public bool HasNextPreviousButtons
        {
            set
            {
                // Builds the bar and the segmented control once; later true values, and false
                // values, change nothing.
                if (value && navControl == null)
                {
                    DockBottom = new UIView(this.containerView.Frame);
                    SetupNextPreviousControls();
                }
            }
        }

        UISegmentedControl navControl;
        protected UISegmentedControl NextPreviousControl
        {
            set
            {
                // Hooks the value-changed handler, puts the control into the bottom bar (created
                // at the container's size when missing) and keeps it as navControl.
                if (value != null)
                {
                    value.ValueChanged += HandleNextPreviousEvent;
                    if(DockBottom == null)
                        DockBottom = new UIView(this.containerView.Frame);

                    DockBottom.AddSubview(value);

                    navControl = value;
                }

            }
        }

        bool skipScreenOnBackNavigation;
        internal override bool SkipScreenOnBackNavigation
        {
            set
            {
                // Read once on the first start and then cleared.
                skipScreenOnBackNavigation = value;
            }
        }

        /// <summary>
        /// Chooses the loading-screen image: the phone-specific one when the bundle has it, the
        /// general one otherwise, and the split-master image replaces either. On tablets, a label
        /// centred 140 points from the top shows the item's caption, or the application's name when
        /// there is no item.
        /// </summary>
        protected override void InitBackground()
        {
            const string imageFilename = "loadingscreen.jpg";
            if (isPhone)
            {
                if (UIImage.FromBundle("loadingscreen_320x480") != null)
                {
                    SetBackgroundImage("loadingscreen_320x480");
                }
                else
                    SetBackgroundImage(imageFilename);
            }
            else
            {
                SetBackgroundImage(imageFilename);
            }

            if (isSplitMaster)
            {
                //RESETING background
                const string splitBackground = "loadingscreen_320x448.jpg";
                SetBackgroundImage(splitBackground);
            }
            base.InitBackground();

            if (isPhone == false)
            {
                int y = 140;

                var lblMsg = new UILabel(new CGRect(0,
                                                    y,
                                                    UIScreen.MainScreen.ApplicationFrame.Width,
                                                    30));
                lblMsg.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
                lblMsg.TextAlignment = UITextAlignment.Center;
                lblMsg.Font = UIFont.BoldSystemFontOfSize(17);
                lblMsg.TextColor = this.ApplicationItem?.Style?.TitleColor ?? UIColor.Black;
                lblMsg.Text = this.ApplicationItem != null ? this.ApplicationItem.Caption : ApplicationInfo.Current?.Name;
                this.View.AddSubview(lblMsg);
            }
        }

        /// <summary>
        /// Shows the named image behind everything on this screen; null takes the background away.
        /// </summary>
        private void SetBackgroundImage(string imageFilename)
        {
            if (backgroundView != null)
                backgroundView.RemoveFromSuperview();
            backgroundView = null;
            if (imageFilename == null)
                return;
            backgroundView = new UIImageView(UIImage.FromBundle(imageFilename)) { Frame = this.View.Bounds, AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
            // Index 0 keeps the image behind the main view.
            this.View.InsertSubview(backgroundView, 0);
        }

        internal IAMSiblingNavigation<UIViewController> Browser
        {
            set
            {
                browser = value;
            }
        }

        protected override void PlaceTopImageView(UIView view)
        {
            // Skips the base placement when the browser holds no siblings.
            if (this.browser.Count != 0)
                base.PlaceTopImageView(view);
        }

        public SiblingNavigationViewController(UIViewController vc) : base()
        {
            // Keeps the first sibling's controller; UIKit will not adjust its scroll insets.
            this.vc = vc;
            this.vc.AutomaticallyAdjustsScrollViewInsets = false;
        }

        public SiblingNavigationViewController(IntPtr ptr) : base(ptr)
        {
        }

        public override void WillRotate(UIInterfaceOrientation toInterfaceOrientation, double duration)
        {
            // Away from index 0, any of the four orientations stores vc as the active controller.
            // A turn to LandscapeRight then stores the shown sibling as well. The setter comes
            // from BaseSubViewController and appends to the active item's stack, while the getter
            // here reads the browser.
            if (browser.Index != 0 && (toInterfaceOrientation == UIInterfaceOrientation.PortraitUpsideDown || toInterfaceOrientation == UIInterfaceOrientation.Portrait || toInterfaceOrientation == UIInterfaceOrientation.LandscapeRight || toInterfaceOrientation == UIInterfaceOrientation.LandscapeLeft))
            {
                this.CurrentActiveViewController = this.vc;
            }
            
            if (toInterfaceOrientation.IsLandscape() && toInterfaceOrientation != UIInterfaceOrientation.LandscapeLeft)
                this.CurrentActiveViewController = this.currentViewController;

            if (navControl != null)
            {
                UpdateNextPreviousControls();
            }
            base.WillRotate(toInterfaceOrientation, duration);
        }

        public override void DidRotate(UIInterfaceOrientation fromInterfaceOrientation)
        {
            // After a turn from portrait into landscape, away from index 0, the shown sibling's
            // controller is stored as the active controller.
            if (browser.Index != 0 && ScreenGeometry.IsLandscape && !fromInterfaceOrientation.IsLandscape())
                this.CurrentActiveViewController = this.currentViewController;

            base.DidRotate(fromInterfaceOrientation);
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // The siblings are shown in the container, which fills the main view.
            this.mainView = new UIScrollView(this.View.Bounds) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
            this.containerView = new UIView(this.mainView.Bounds) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
            this.mainView.AddSubview(this.containerView);
            this.View.AddSubview(this.mainView);
            // The content size equals the frame, so the main view has no extra room to scroll.
            this.MainView.ContentSize = new CGSize(this.MainView.Frame.Width, this.MainView.Frame.Height);
        }

        /// <summary>
        /// The newly shown sibling becomes the current page and is remembered for the next switch.
        /// </summary>
        private void DidNavigate()
        {
            if (browser.CurrentView is WidgetBase)
                WidgetBase.CurrentPage = (WidgetBase)browser.CurrentView;
            viewControllerToDispose = browser.CurrentView;
            this.Title = browser.CurrentView.Title;
            if (navControl != null)
                UpdateNextPreviousControls();
        }

        protected override void ViewDidStart()
        {
            base.ViewDidStart();

            // The animation controller is created on first start only; Budge, the default, slides.
            if (animationController == null)
            {
                // The first sibling is this screen's child, so it finds the navigation it is in.
                if (this.vc.ParentViewController == null)
                    this.AddChildViewController(this.vc);
                // first time!
                if (this.NavigationTransition == NavigationTransition.Fold)                                  
                    animationController = new FoldNavigationViewController(containerView, browser, DidNavigate);
                else if (this.NavigationTransition == NavigationTransition.PageTurn)
                    animationController = new PageTurnAnimationController(containerView, browser, DidNavigate);
                else if (this.NavigationTransition == NavigationTransition.Swipe)
                    animationController = new SwipeNavigationAnimationController(containerView, browser, DidNavigate);
                else if (this.NavigationTransition == NavigationTransition.Flip)
                    animationController = new FlipNavigationViewController(containerView, browser, DidNavigate);
                else
                    animationController = new SlideNavigationViewController(containerView, browser, DidNavigate);

                // Buttons are requested only with more than one sibling. Because the animation
                // controller now exists, SetupNextPreviousControls takes its three-segment branch.
                animationController.DidStart();
                HasNextPreviousButtons = browser.Count > 1;

                if (skipScreenOnBackNavigation)
                {
                    skipScreenOnBackNavigation = false;
                    // With Budge the back navigation skips this screen by sliding to the previous
                    // sibling and returning early; otherwise the screen is left.
                    if (this.NavigationTransition == NavigationTransition.Budge)
                    {
                        Previous();
                        return;
                    }
                    else
                        UIManager.Pop(this, true);
                }
            }

            Console.WriteLine("viewControllerToDispose:\t\t" + viewControllerToDispose);
            // Each start records the shown controller as the one to dispose.
            viewControllerToDispose = this.currentViewController;
        }

        /// <summary>
        /// On explicit disposal the animation controller is released and the references to the
        /// first and last controllers are dropped. A full garbage collection is requested after the
        /// base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (animationController != null)
                    animationController.Dispose();

                vc = null;
                viewControllerToDispose = null;
            }
            base.Dispose(disposing);

            GC.Collect();
        }

        internal override void CleanUp()
        {
            base.CleanUp();

            // Disposes the shown sibling after the base cleanup.
            this.browser.CurrentView.Dispose();
        }

        /// <summary>
        /// Reads the browser's shown controller instead of the active item's stack; the setter is
        /// still the inherited one.
        /// </summary>
        override internal UIViewController CurrentActiveViewController
        {
            get
            {
                return browser.CurrentView;
            }
        }

        internal void Next()
        {
            animationController.Next();
        }

        internal void Previous()
        {
            animationController.Previous();
        }

        private void HandleNextPreviousEvent(object sender, EventArgs e)
        {
            int selectedSegment = (int)this.navControl.SelectedSegment;
            // With two or more segments the second one means next and the first previous; with a
            // single segment the only one means next.
            bool isNext = (this.navControl.NumberOfSegments >= 2 && selectedSegment == 1) || (this.navControl.NumberOfSegments == 1 && selectedSegment == 0);
            // Example: with two segments, segment 1 gives Next and segment 0 gives Previous. With
            // three segments, choosing segment 2 does neither.
            if (isNext)
                Next();
            else if (selectedSegment == 0)
                Previous();
        }

        /// <summary>
        /// Segment 0 is enabled when a previous sibling exists and segment 1 when a next one does.
        /// Segment 2 is enabled while the active controller is not the first sibling's. Example: 3
        /// siblings at index 0 turn previous off and next on.
        /// </summary>
        private void UpdateNextPreviousControls()
        {
            this.navControl.SetEnabled(browser.Count > 0 && (browser.Index - 1) >= 0, 0);
            this.navControl.SetEnabled(browser.Count > 0 && (browser.Index + 1) < browser.Count, 1);
            this.navControl.SetEnabled(this.CurrentActiveViewController != vc, 2);
        }
        
        /// <summary>
        /// With an animation controller there are three text segments of 57 points each (171 wide,
        /// 24 high), and the bar sits 24 points above the screen's bottom. Clipping is turned off
        /// so the bar may draw outside the view. Without an animation controller there are two
        /// image segments, tinted from the item style and centred in the bar.
        /// </summary>
        private void SetupNextPreviousControls()
        {
            this.NextPreviousControl = new UISegmentedControl();
            if (this.animationController != null)
            {
                navControl.Momentary = false;
                navControl.InsertSegment("System/button_up", 0, false);
                navControl.InsertSegment("System/button_down", 1, false);
                navControl.InsertSegment("System/button_handle", 2, false);
                navControl.Frame = new CGRect(0, 0, 57 * 3, 24);
                DockBottom.Frame = new CGRect(0, UIScreen.MainScreen.Bounds.Size.Height - 24, DockBottom.Frame.Width, navControl.Frame.Height); 
                this.View.ClipsToBounds = false;
            }
            else
            {
                navControl.InsertSegment(UIImage.FromBundle("System/button_up"), 0, false);
                navControl.InsertSegment(UIImage.FromBundle("System/button_down"), 1, false);
                navControl.SegmentedControlStyle = UISegmentedControlStyle.Plain;
                navControl.TintColor = this.ApplicationItem?.Style?.IconColor ?? UIColor.Gray;
                navControl.Frame = new CGRect((DockBottom.Frame.Width / 2) - (navControl.Frame.Width / 2), (DockBottom.Frame.Height / 2) - (navControl.Frame.Height / 2), navControl.Frame.Width, navControl.Frame.Height);
            }
        }

        public override void ViewDidAppear(bool animated)
        {      
        
            // Refreshes the button states before the base handling runs.
            if (navControl != null)
            {
                UpdateNextPreviousControls();
            }
           
            base.ViewDidAppear(animated);
        }

        protected IAMNextPrevious current
        {
            get
            {
                // The shown sibling when it supports next/previous; null otherwise.
                return browser.CurrentView as IAMNextPrevious;
            }
        }
        public IAMNextPrevious Current
        {
            get
            {
                return this.current;
            }
        }

        /// <summary>
        /// Takes the loading-screen background away.
        /// </summary>
        private void UpdateAfterNavigate()
        {
            //some general checks for all items
            SetBackgroundImage(null);
        }

        internal void UpdateToNext()
        {
            // Steps the shown sibling to its next item, then enables the next segment while a
            // later sibling exists; navControl must exist here.
            if (current != null)
                StepCurrent(1);
            navControl.SetEnabled((browser.Index + 1) < browser.Count, 1);
        }
       
        internal void UpdateToPrevious()
        {
             // Steps the shown sibling to its previous item, then enables the previous segment
             // while an earlier sibling exists.
             if (current != null)
                StepCurrent(-1);
            navControl.SetEnabled((browser.Index - 1) >= 0, 0);
        }

        /// <summary>
        /// Shows the item the given number of places after (or before) the current one of the shown
        /// sibling's collection, when the sibling can show another item in place.
        /// </summary>
        private void StepCurrent(int step)
        {
            var collection = current.CurrentCollection;
            var updateable = browser.CurrentView as IAMUpdateable;
            if (collection == null || updateable == null)
                return;
            // IndexOf gives -1 when the current item is not in the collection, so a step of 1
            // lands on index 0. Example: a collection of 3 with the current item at 1 and step -1
            // moves to index 0. An entry that is not an ApplicationItem leaves the sibling
            // unchanged.
            int at = collection.IndexOf(current.CurrentItem) + step;
            if (at < 0 || at >= collection.Count)
                return;
            var item = collection[at] as ApplicationItem;
            if (item != null)
                updateable.UpdateFromApplicationItem(item);
        }
    }

    /// <summary>
    /// Base for the transition controllers. It holds the container view, the browser and the switch
    /// callback, and gives subclasses MoveTo, Show and Hide for their Next and Previous.
    /// </summary>
    abstract class AnimationNavigationController : IDisposable
    {
        protected UIView View;
        protected Action onSwitch;
        protected IAMSiblingNavigation<UIViewController> browser;

        internal abstract void Next();

        internal abstract void Previous();

        protected UIViewController currentViewController
        {
            get { return browser.CurrentView; }
        }

        internal virtual void DidStart()
        {
        }

        public AnimationNavigationController(UIView view, IAMSiblingNavigation<UIViewController> browser, Action onSwitch)
        {
            this.View = view;
            this.browser = browser;
            this.onSwitch = onSwitch;
        }

        /// <summary>
        /// Makes the sibling at the given position the shown one and reports the switch; null when
        /// there is no sibling there.
        /// </summary>
        protected UIViewController MoveTo(int index)
        {
            if (!browser.MoveTo(index))
                return null;
            // The callback runs after the browser has moved, so it sees the new CurrentView.
            if (onSwitch != null)
                onSwitch();
            return browser.CurrentView;
        }

        /// <summary>
        /// Places the controller's view in the animation's view, filling it.
        /// </summary>
        protected void Show(UIViewController controller)
        {
            // The frame is set on every call, so a view that is already inside is resized without
            // being added twice.
            controller.View.Frame = this.View.Bounds;
            if (controller.View.Superview != this.View)
                this.View.AddSubview(controller.View);
        }

        /// <summary>
        /// Takes the controller's view out of the animation's view.
        /// </summary>
        protected void Hide(UIViewController controller)
        {
            if (controller != null && controller.View.Superview != null)
                controller.View.RemoveFromSuperview();
        }

        public virtual void Dispose()
        {
            // A subclass that also implements ICanUnwireEvents has its events unwired; for any
            // other, nothing happens.
            var unwire = this as ICanUnwireEvents;
            if (unwire != null)
                unwire.DoUnwireEvents();
        }
    }
}
