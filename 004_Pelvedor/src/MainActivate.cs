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
        private int index;
        private UIViewController[] viewControllers;

        public SubMenuSiblingBrowser(ApplicationItem menu, UIViewController active)
            : this((from item in (menu.Content as CMSMenuContent).Children
            where item.Hidden == false
            select item).ToList(), active)
        {
        }

        public SubMenuSiblingBrowser(List<ApplicationItem> items, UIViewController active)
        {
            this.items = items;
            this.viewControllers = new UIViewController[items.Count];
            // Matches the active controller by OrderId, so duplicate OrderIds resolve to the first
            // match.
            index = items.Select(x => (int?)x.OrderId).ToList().IndexOf(MyApp.Instance.CurrentApplicationItem.OrderId);
            // When the current item is not among the siblings, index stays -1 and CurrentView will
            // throw on access.
            if (index == -1)
            {
                // choked, can't find active viewcontroller! Someone shipped the wrong siblings.
                return;
            }
            viewControllers[index] = active;
        }

        /// <summary>
        /// Preloads only the direct neighbours of the active index.
        /// </summary>
        public void InitialLoad()
        {
            if ((index - 1) >= 0)
                viewControllers[index - 1] = UIViewController.FromPelvedorItem(items[index - 1]);

            if ((index + 1) < items.Count)
                viewControllers[index + 1] = UIViewController.FromPelvedorItem(items[index + 1]);
        }

        public UIViewController CurrentView
        {
            get
            {
                return viewControllers[index];
            }
            set
            {
                // Replacing a different controller disposes the old one, so the caller must not
                // use it afterward.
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

        public int Count
        {
            get { return viewControllers.Length; }
        }
    }

    class SiblingNavigationViewController : BaseSubViewController
    {
        AnimationNavigationController animationController;

        UIViewController vc, viewControllerToDispose;
        IAMSiblingNavigation<UIViewController> browser;
        int selectednavigation = 0;
        PulseTimer timer;
        IAMNextPrevious _nextprevious;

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
                if (currentViewController is MultiviewViewController)
                    return ((currentViewController as MultiviewViewController).CurrentObject as System.Object);
                else if (currentViewController is AMBaseTableViewController)
                    return ((currentViewController as AMBaseTableViewController).CurrentObject as System.Object);
                else
                    return null;
            }
        }

        public bool HasAnimation
        {
            set
            {
                // Buttons are only requested while no animation controller exists yet.
                HasNextPreviousButtons = animationController == null && value;
            }
        }

        public bool HasNextPreviousButtons
        {
            set
            {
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
                if (value != null)
                {
                    value.ValueChanged += HandleNextPreviousEvent;
                    if(DockBottom == null)
                        DockBottom = new UIView(this.containerView.Frame);

                    if(animationController == null)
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
                skipScreenOnBackNavigation = value;
            }
        }

        protected override void InitBackground()
        {
            const string imageFilename = "loadingscreen.jpg";
            double dblResolution = UIScreen.MainScreen.Bounds.Width * UIScreen.MainScreen.Bounds.Height;
            if (isPhone)
            {
                if (this.MyApp.ImageFileExists("loadingscreen_320x480"))
                {
                    this.MyApp.BackgroundView = new WidgetImageContent("loadingscreen_320x480");

                    if (MyApp.EssentialImageSize == EssentialImageSize.Extrahigh)
                    {
                        // Sets the same image again, so it has no visible effect.
                        if (dblResolution == 414 * 736)
                            this.MyApp.BackgroundView = new WidgetImageContent("loadingscreen_320x480");
                    }
                }
                else
                    this.MyApp.BackgroundView = new WidgetImageContent(imageFilename);
            }
            else
            {
                this.MyApp.BackgroundView = new WidgetImageContent(imageFilename);
            }

            if (isSplitMaster)
            {
                //RESETING background
                const string splitBackground = "loadingscreen_320x448.jpg";
                this.MyApp.BackgroundView = new WidgetImageContent(splitBackground);
            }
            base.InitBackground();

            if (isPhone == false)
            {
                int y = this.MyApp.LogoImage != null ? this.MyApp.LogoImage.Data.Bottom : 140;

                var lblMsg = new UILabel(new CGRect(0,
                                                    y,
                                                    UIScreen.MainScreen.ApplicationFrame.Width,
                                                    30));
                lblMsg.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
                lblMsg.TextAlignment = UITextAlignment.Center;
                lblMsg.Font = this.MyApp.FontLoadingTitle.Font.IOSFont;
                lblMsg.TextColor = this.MyApp.FontLoadingTitle.Color.IOSColor;
                lblMsg.Text = this.MyApp.LoadingTitle != null ? this.MyApp.LoadingTitle : MyApp.DefaultLoadingTitle;
                this.View.AddSubview(lblMsg);
            }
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
            if (this.browser.Count != 0)
                base.PlaceTopImageView(view);
        }

        public SiblingNavigationViewController(UIViewController vc) : base()
        {
            this.vc = vc;
            this.vc.AutomaticallyAdjustsScrollViewInsets = false;
        }

        public SiblingNavigationViewController(IntPtr ptr) : base(ptr)
        {
        }

        public override void WillRotate(UIInterfaceOrientation toInterfaceOrientation, double duration)
        {
            // The orientation list covers every interface orientation, so any rotation away from
            // the first sibling makes the original controller active.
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
            if (browser.Index != 0 && IsLandscape && !fromInterfaceOrientation.IsLandscape())
                (currentViewController as AMBaseController).ShowDetailActive();

            base.DidRotate(fromInterfaceOrientation);
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            this.MainView.ContentSize = new CGSize(this.MainView.Frame.Width, this.MainView.Frame.Height);
        }

        /// <summary>
        /// The previous view becomes current, then the newly shown one is remembered for the next
        /// switch.
        /// </summary>
        private void DidNavigate()
        {
            MyApp.CurrentViewController = viewControllerToDispose;
            viewControllerToDispose = browser.CurrentView;
        }

        protected override void ViewDidStart()
        {
            base.ViewDidStart();

            // The animation controller is created on first start only. A NavigationTransition
            // other than Fold or Budge leaves it null and DidStart throws.
            if (animationController == null)
            {
                if (skipScreenOnBackNavigation)
                {
                    skipScreenOnBackNavigation = false;
                    // With Budge the back navigation skips this screen by sliding to the previous
                    // sibling and returning early.
                    if (this.MyApp.NavigationTransition == NavigationTransition.Budge)
                    {
                        Previous();
                        return;
                    }
                    else
                        MyApp.Switch();
                }

                // first time!
                if (this.MyApp.NavigationTransition == NavigationTransition.Fold)                                  
                    animationController = new PaperFoldAnimationController(containerView, browser, DidNavigate);
                else if (this.MyApp.NavigationTransition == NavigationTransition.Budge)
                    animationController = new SlideAnimationController(containerView, browser, DidNavigate);

                animationController.DidStart();
                HasNextPreviousButtons = browser.Count > 1;
            }

            browser.CurrentView = this.MainView;
            Console.WriteLine("viewControllerToDispose:\t\t" + viewControllerToDispose);
            viewControllerToDispose = this.MainView;
        }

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

            // Forces a full collection after releasing native controllers; this is costly on every
            // dispose.
            GC.Collect();
        }

        internal override void CleanUp()
        {
            base.CleanUp();

            this.browser.CurrentView.Dispose();
        }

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
            // With two segments the second one means next; with a single segment the only one
            // means next.
            bool isNext = (this.navControl.NumberOfSegments == 2 && selectedSegment == 1) || (this.navControl.NumberOfSegments == 1 && selectedSegment == 0);
            if (isNext)
                Next();
            else
                Previous();
        }

        private void UpdateNextPreviousControls()
        {
            // Segment 2 only exists in the animated layout; enabling it on the two-segment control
            // depends on UIKit tolerating an index that is out of range.
            this.navControl.SetEnabled(browser.Count > 0 && (browser.Index - 1) >= 0, 0);
            this.navControl.SetEnabled(browser.Count > 0 && (browser.Index + 1) < browser.Count, 1);
            this.navControl.SetEnabled(this.CurrentActiveViewController != vc, 2);
        }
        
        private void SetupNextPreviousControls()
        {
            // The setter needs DockBottom, which is created beforehand when missing.
            this.NextPreviousControl = new UISegmentedControl();
            if (this.animationController != null)
            {
                navControl.Momentary = false;
                navControl.InsertSegment("System/button_up", 0, false);
                navControl.InsertSegment("System/button_down", 1, false);
                navControl.InsertSegment("System/button_handle", 2, false);
                navControl.Frame = new CGRect(0, 0, 57 * 3, 24);
                DockBottom.Frame = new CGRect(0, UIScreen.MainScreen.Bounds.Size.Height - 24, DockBottom.Frame.Width, DockBottom.Frame.Height); 
                this.View.ClipsToBounds = false;
            }
            else
            {
                navControl.InsertSegment(UIImage.FromBundle("System/button_up"), 0, false);
                navControl.InsertSegment(UIImage.FromBundle("System/button_down"), 1, false);
                navControl.SegmentedControlStyle = UISegmentedControlStyle.Plain;
                navControl.TintColor = this.MyApp.LoadingViewWheel.Color.IOSColor;
                navControl.Frame = new CGRect((DockBottom.Frame.Width / 2) - (navControl.Frame.Width / 2), (DockBottom.Frame.Height / 2) - (navControl.Frame.Height / 2), navControl.Frame.Width, navControl.Frame.Height);
            }
        }

        public override void ViewDidAppear(bool animated)
        {      
        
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

        private void UpdateAfterNavigate()
        {
            //some general checks for all items
            if (this.Current != null)
                MyApp.BackgroundView = null;
            else
                MyApp.BackgroundView = null;
        }

        internal void UpdateToNext()
        {
            if (current != null)
                current.UpdateToNext();
            // Only the forward segment is refreshed here; the back segment keeps its previous
            // state.
            navControl.SetEnabled((browser.Index + 1) < browser.Count, 1);
        }
       
        internal void UpdateToPrevious()
        {
             if (current != null)
                current.UpdateToPrevious();
            navControl.SetEnabled((browser.Index - 1) >= 0, 0);
        }
    }

    abstract class AnimationNavigationController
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
    }
}
