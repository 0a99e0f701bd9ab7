/*
 * Lays children out by docking: views go into one of five slots (top, right, bottom, left,
 * client), and each LayoutSubviews call hands the slots, the container view and the padding to
 * LayoutHelperAlt.DockUiElement. When scrolling is on, the content sits in a UIScrollView. Its
 * content inset follows the docked top and bottom views and the container, and its content size
 * follows the span of all containers. Keyboard notifications store the keyboard height, raise the
 * minimal bottom inset and scroll the registered input control into view. The UIKit insertion
 * methods are overridden so that inserting beside the header or container docks the view, and they
 * register a cleaner that runs CleanUp once the trigger view leaves.
 */
using System;
using System.Drawing;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
    partial class BaseView : UIView, IDWLayoutHost
    {
        /// <summary>
        /// Created in Setup only when enableScrollView is set; many members branch on whether it
        /// exists.
        /// </summary>
        protected UIScrollView scrollView;

        /// <summary>
        /// The size of the view's frame.
        /// </summary>
        internal CoreGraphics.CGSize FrameSize { get { return Frame.Size; } }
        /// <summary>
        /// Its height sets the scroll view's top inset and the height of the shadow strips.
        /// </summary>
        protected UIView headerView;
        /// <summary>
        /// The main content. Its bottom edge drives the bottom inset, and its frame feeds the
        /// keyboard calculations.
        /// </summary>
        protected UIView containerView;

        /// <summary>
        /// Indexed by DockSlot; Setup makes it five entries long and empties every entry.
        /// </summary>
        protected UIView[] slots;

        /// <summary>
        /// Setup reads this flag, so it must be set before Setup runs. The frame constructors set
        /// it first, while the parameterless constructor leaves it false.
        /// </summary>
        protected bool enableScrollView;

        /// <summary>
        /// Dark strips two points wide at the scroll view's left and right edges, as tall as the
        /// header; they are removed once the view no longer stretches vertically.
        /// </summary>
        private CoreAnimation.CALayer leftShadowBorder;
        private CoreAnimation.CALayer rightShadowBorder;
        
        /// <summary>
        /// The applied dock padding. The parameterless constructor attaches a listener that
        /// reapplies it on tablets when it changes; the handle constructor leaves it null.
        /// </summary>
        private DWPadding padding;

        /// <summary>
        /// Passed as zero to DockUiElement on every layout.
        /// </summary>
        private DWPadding clientPadding = DWPadding.Zero;
        private UIView backgroundView;

        /// <summary>
        /// The least bottom room the scroll content must keep. It is raised to the keyboard height
        /// while the keyboard shows and reset to zero when it hides.
        /// </summary>
        private nfloat minimalBottomContentInset = 0;

        private UIView nextPreviousView;

        /// <summary>
        /// Sets all sides and the horizontal padding to 50 points for true, or 0 for false, then
        /// applies the result through Padding.
        /// </summary>
        internal bool HasWidthPaddingOnIPad
        {
        	set
        	{
        		if(value)
        		{
        			padding.All = padding.Horizontal = 50;
        			this.Padding = padding;
        		}else{
        			padding.All = padding.Horizontal = 0;
                    
        			this.Padding = padding;
        		}
        	}
        }

        /// <summary>
        /// Like HasWidthPaddingOnIPad, true applies 50 points and false clears the padding.
        /// </summary>
        internal bool DisableTabletPaddingInLandscape
        {
            set
            {
                if (value)
                {
                    padding.All = padding.Horizontal = 50;
                    this.Padding = padding;
                }
                else
                {
                    padding.All = padding.Horizontal = 0;

                    this.Padding = padding;
                }
            }
        }

        /// <summary>
        /// The shadow strips belong to a stretching layout, so a mask without flexible height
        /// removes and disposes both layers. Before Setup, scrollView is null and only the mask is
        /// set.
        /// </summary>
        public override UIViewAutoresizing AutoresizingMask
        {
            set
            {
                base.AutoresizingMask = value;
                if (this.scrollView != null)
                {
                    if (value.HasFlag(UIViewAutoresizing.FlexibleHeight) == false)
                    {
                        remove(ref leftShadowBorder);
                        remove(ref rightShadowBorder);
                    }
                }
            }
        }

        /// <summary>
        /// The control the keyboard code keeps visible, set through SetInputControl. While it is
        /// null, CalcMaxContainerBottom and CalcKeyBoardHeight return 0.
        /// </summary>
        UIView inputControl;

        /// <summary>
        /// Tokens from NotificationCenter, kept so CleanUp can remove the observers.
        /// </summary>
        Foundation.NSObject keyboardWillShowNotification;
        Foundation.NSObject keyboardWillHideNotification;
        /// <summary>
        /// When there is no scroll view, reserves 44 points for a next/previous bar in
        /// CalcMaxContainerBottom.
        /// </summary>
        public bool CanShowNextPreviousKeyBoardButtons;
        public bool CanDoSplitLandscapeCenter;

        internal event EventHandler<Foundation.NSNotificationEventArgs> KeyBoardWillHide;
        internal event EventHandler<Foundation.NSNotificationEventArgs> KeyBoardWillShow;

        /// <summary>
        /// Detaches and disposes the layer, and clears the caller's field through ref so later null
        /// checks skip it.
        /// </summary>
        private void remove(ref CoreAnimation.CALayer layer)
        {
            if (layer != null)
            {
                layer.RemoveFromSuperLayer();
                layer.Dispose();
                layer = null;
            }
        }

        /// <summary>
        /// With a background view the top side is passed as 0. Each side is stored through
        /// setUiElementPadding only when its slot holds a view, so sides with empty slots keep
        /// their old value. A layout pass then applies the result.
        /// </summary>
        public DWPadding Padding
        {
            set
            {
                DWPadding p;
                if (this.backgroundView != null)
                {
                    p = new DWPadding(value.Left, 0, value.Bottom, value.Right);
                }
                else
                {
                    p = value;
                }
                setUiElementPadding(this.slots[(int)DockSlot.Left], p.Left);
                setUiElementPadding(this.slots[(int)DockSlot.Top], p.Top);
                setUiElementPadding(this.slots[(int)DockSlot.Right], p.Right);
                setUiElementPadding(this.slots[(int)DockSlot.Bottom], p.Bottom);
                this.LayoutSubviews();
            }
        }

        /// <summary>
        /// Each Dock setter stores the view in its slot and lays out again; a second value for the
        /// same side replaces the first in the slot.
        /// </summary>
        public UIView DockTop
        {
            set
            {
                this.AddDockedView(value, DockSlot.Top);
            }
        }

        public UIView DockRight
        {
            set
            {
                this.AddDockedView(value, DockSlot.Right);
            }
        }

        public UIView DockBottom
        {
            set
            {
                this.AddDockedView(value, DockSlot.Bottom);
            }
        }

        public UIView DockLeft
        {
            set
            {
                this.AddDockedView(value, DockSlot.Left);
            }
        }

        public UIScrollView ScrollView
        {
            get
            {
                return this.scrollView;
            }
        }

        /// <summary>
        /// Only true does anything: it registers the show and hide observers whose tokens CleanUp
        /// removes.
        /// </summary>
        public bool EnableKeyboardDetection
        {
            set
            {
                if (value)
                {
                    this.keyboardWillShowNotification = Foundation.NSNotificationCenter.DefaultCenter.AddObserver(UIKeyboard.WillShowNotification, this.HandleKeyboardWillShowNotification);
                    this.keyboardWillHideNotification = Foundation.NSNotificationCenter.DefaultCenter.AddObserver(UIKeyboard.WillHideNotification, this.HandleKeyboardWillHideNotification);
                }
            }
        }

        internal virtual UIView[] AMSubviews
        {
            get
            {
                // Returns the docking slots once Setup has made them, and the header and container
                // pair before that.
                return (slots == null) ? new UIView[] { this.headerView, this.containerView } : slots;
            }
        }

        /// <summary>
        /// Collects the leaves of the view tree below this view, depth first in subview order. A
        /// view with no subviews is its own leaf, so a bare BaseView returns just itself.
        /// </summary>
        internal UIView[] FlattenedSubViews
        {
            get
            {
                var widgets = new System.Collections.Generic.List<UIView>();
                FlattenedSubViewsHelper(this, widgets);
                return widgets.ToArray();
            }
        }

        void FlattenedSubViewsHelper(UIView view, System.Collections.Generic.List<UIView> list)
        {
            if (view.Subviews.Length > 0)
            {
                foreach (var subview in view.Subviews)
                {
                    FlattenedSubViewsHelper(subview, list);
                }
            }
            else
            {
                list.Add(view);
            }
        }

        /// <summary>
        /// Builds the padding before Setup. The listener reapplies it on tablets only, and
        /// HandleExtraiPadPadding skips the call until slots exist. enableScrollView stays false
        /// here, so no scroll view is made.
        /// </summary>
        public BaseView()
        {
            padding = new DWPadding();

            this.padding.setListener((source, value) =>
            {
                //Is iPad?
                if (isPhone == false)
                {
                    HandleExtraiPadPadding(this.padding);
                }
            });

            this.Setup();
        }

        /// <summary>
        /// Used when the object is created from a native handle. Padding stays null, which
        /// setUiElementPadding and MaxSize handle, and no scroll view is made.
        /// </summary>
        public BaseView(IntPtr ptr)
            : base(ptr)
        {
            this.Setup();
        }

        public BaseView(CGRect frame, bool enableScrollView = true)
            : base(frame)
        {
            padding = new DWPadding();
            // Set before Setup, which decides from this flag whether to create the scroll view.
            this.enableScrollView = enableScrollView;
            // Runs the AutoresizingMask override while scrollView is still null, so no shadow
            // layer is touched.
            this.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
            this.Setup();
        }

        public BaseView(CGRect frame, UIView header, bool enableScrollView = true)
            : this(frame, enableScrollView)
        {
            this.headerView = header;
            // The header stretches with the width of this view.
            this.headerView.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
        }

        /// <summary>
        /// Forgets a view that is leaving: the header, container or slot entry pointing at it is
        /// cleared so later layouts do not use it. Only the first matching slot is cleared.
        /// </summary>
        public override void WillRemoveSubview(UIView uiview)
        {
            if (uiview == this.headerView)
                this.headerView = null;
            if (uiview == this.containerView)
                this.containerView = null;

            int i = 0;
            foreach (var slot in this.slots) {
                if (slot == uiview) {
                    this.slots [i] = null;
                    break;
                }
                ++i;
            }

            base.WillRemoveSubview(uiview);
        }

        /// <summary>
        /// One pending action at a time; AddCleaner keeps the first and logs any later one.
        /// </summary>
        private Action cleaner; 

        /// <summary>
        /// While a cleaner is pending, a new registration is rejected, so only the first registered
        /// cleaner can run.
        /// </summary>
        internal void AddCleaner(Action cleaner, UIView reason)
        {
            if (this.cleaner != null)
            {
                Console.WriteLine("Cleaner already created. {0}", reason.Class.Handle.ToString());
                Console.WriteLine("can cause memory leaks");
                return;
            }

            this.cleaner = cleaner;
        }

        /// <summary>
        /// The first view docked through AddDockedView. Once it has left this view,
        /// CleanerSafetyCheck runs the cleaner.
        /// </summary>
        private UIView cleanerTrigger;

        /// <summary>
        /// Runs the cleaner once its trigger view has left this view, then forgets it.
        /// </summary>
        private void CleanerSafetyCheck()
        {
            if (this.cleaner == null || this.cleanerTrigger == null || this.cleanerTrigger.Superview != null)
                return;
            var action = this.cleaner;
            // The field is cleared before the call, so a cleaner that reaches CleanUp or registers
            // again cannot run twice.
            this.cleaner = null;
            action();
        }

        /// <summary>
        /// Stops the keyboard observers and takes every docked view out, so nothing holds on to
        /// this view any more.
        /// </summary>
        internal void CleanUp()
        {
            if (this.keyboardWillShowNotification != null)
                Foundation.NSNotificationCenter.DefaultCenter.RemoveObserver(this.keyboardWillShowNotification);
            if (this.keyboardWillHideNotification != null)
                Foundation.NSNotificationCenter.DefaultCenter.RemoveObserver(this.keyboardWillHideNotification);
            this.keyboardWillShowNotification = null;
            this.keyboardWillHideNotification = null;
            // Dropping the cleaner and its trigger keeps CleanerSafetyCheck from running it after
            // cleanup.
            this.cleaner = null;
            this.cleanerTrigger = null;
            if (this.slots != null)
            {
                for (int i = 0; i < this.slots.Length; i++)
                {
                    if (this.slots[i] != null)
                        this.slots[i].RemoveFromSuperview();
                    this.slots[i] = null;
                }
            }
        }

        private bool isPhone
        {
            get { return UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Phone; }
        }

        /// <summary>
        /// The controller whose view holds this view, found through the responder chain; null when
        /// there is none.
        /// </summary>
        internal UIViewController ViewController
        {
            get
            {
                for (UIResponder responder = this.NextResponder; responder != null; responder = responder.NextResponder)
                {
                    var controller = responder as UIViewController;
                    if (controller != null)
                        return controller;
                }
                return null;
            }
        }

        /// <summary>
        /// Stores the padding of one docked view in the side of the padding its slot stands for; a
        /// view that is not docked is ignored.
        /// </summary>
        private void setUiElementPadding(UIView element, nfloat value)
        {
            if (element == null || this.slots == null)
                return;
            if (this.padding == null)
                this.padding = new DWPadding();
            // The slot index is cast to DockSlot. Client (4) and -1, for a view in no slot, match
            // no case, so those views change nothing.
            switch ((DockSlot)Array.IndexOf(this.slots, element))
            {
                case DockSlot.Top:
                    this.padding.Top = value;
                    break;
                case DockSlot.Right:
                    this.padding.Right = value;
                    break;
                case DockSlot.Bottom:
                    this.padding.Bottom = value;
                    break;
                case DockSlot.Left:
                    this.padding.Left = value;
                    break;
            }
        }

        /// <summary>
        /// Applies a changed padding to the docked views at once; before Setup there is nothing to
        /// apply it to.
        /// </summary>
        private void HandleExtraiPadPadding(DWPadding value)
        {
            if (this.slots == null)
                return;
            this.Padding = value;
        }

        /// <summary>
        /// True while the stored keyboard height may be reused.
        /// </summary>
        private bool KeyboardOnTrack;

        /// <summary>
        /// Height in points of the keyboard's end frame from the last show notification; 0 after a
        /// hide.
        /// </summary>
        private double currentKeyBoardHeight;

        /// <summary>
        /// A keyboard height is trusted when it is above zero and below the screen height.
        /// </summary>
        private bool ObservedDeviation(double keyboardHeight)
        {
            // Example: on a screen 568 points tall, 216 is trusted, while 0 and 600 are not.
            return keyboardHeight > 0 && keyboardHeight < UIScreen.MainScreen.Bounds.Height;
        }

        #region IDWLayoutHost

        public bool ForceMeasure { get { return false; } }

        /// <summary>
        /// The bounds less the padding.
        /// </summary>
        public AMSize MaxSize
        {
            get
            {
                // A missing padding counts as zero. Example: bounds of 320×480 with 10 points on
                // every side give 300×460.
                var p = this.padding ?? DWPadding.Zero;
                return new AMSize(this.Bounds.Width - p.Left - p.Right, this.Bounds.Height - p.Top - p.Bottom);
            }
        }

        /// <summary>
        /// The client area reports the same size as MaxSize.
        /// </summary>
        public AMSize MaxClientSize { get { return MaxSize; } }

        #endregion

        /// <summary>
        /// The values double as indices into slots, so their order must match the five-entry array
        /// that Setup creates.
        /// </summary>
        internal enum DockSlot
        {
            Top,
            Right,
            Bottom,
            Left,
            Client,
        }

        /// <summary>
        /// The first docked view becomes the cleaner trigger. A view with an accessibility
        /// identifier also offers a cleaner that compares identifiers, which AddCleaner rejects
        /// while another is pending. The view then replaces any earlier one in its slot, and insets
        /// and layout are refreshed.
        /// </summary>
        internal void AddDockedView(UIView view, DockSlot slot = DockSlot.Top)
        {
            if(this is BaseView && this.cleanerTrigger == null)
            {
                this.cleanerTrigger = view;
            }

            if (string.IsNullOrEmpty(view.AccessibilityIdentifier) == false)
            {
                AddCleaner(delegate
                {
                    if (cleanerTrigger.AccessibilityIdentifier == view.AccessibilityIdentifier)
                         this.CleanUp();
                }, view);
            }
            this.slots[(int)slot] = view;
            this.AfterSubViewAdded();
        }

        /// <summary>
        /// Inserting below the header docks at the bottom, and below the container docks at the
        /// top; any other sibling uses UIKit's insertion. This cleaner is registered first, so for
        /// a docked view the one AddDockedView offers is rejected.
        /// </summary>
        override public void InsertSubviewBelow(UIView view, UIView siblingSubview)
		{
            AddCleaner(delegate
            {
                if (cleanerTrigger.Handle == view.Handle)
                    this.CleanUp();
            }, view);
                
            if (siblingSubview == this.headerView)
                this.AddDockedView(view, DockSlot.Bottom);
            else if(siblingSubview == this.containerView)
                this.AddDockedView(view, DockSlot.Top);
			else
				base.InsertSubviewBelow(view, siblingSubview);
		}

        /// <summary>
        /// The index is looked up among the current subviews. An index that hits the header or the
        /// container docks at the top, while an index out of range, or one on another view, goes to
        /// UIKit's insertion.
        /// </summary>
        override public void InsertSubview(UIView view, nint atIndex)
        {
            AddCleaner(delegate
            {
                if (cleanerTrigger.Handle == view.Handle)
                    this.CleanUp();
            }, view);
            
            var subview = (atIndex >= 0 && atIndex < Subviews.Length) ? Subviews[atIndex] : null;
            if(subview != null && subview == this.headerView)
                this.AddDockedView(view, DockSlot.Top);
            else if(subview != null && subview == this.containerView)
                this.AddDockedView(view, DockSlot.Top);
            else
                base.InsertSubview(view, atIndex);
        }

        /// <summary>
        /// Inserting above the header docks at the top, and above the container docks at the
        /// bottom.
        /// </summary>
        override public void InsertSubviewAbove(UIView view, UIView siblingSubview)
        {
            AddCleaner(delegate
            {
                if (cleanerTrigger.Handle == view.Handle)
                    this.CleanUp();
            }, view);
            
            if (siblingSubview == this.headerView)
                this.AddDockedView(view, DockSlot.Top);
            else if(siblingSubview == this.containerView)
                this.AddDockedView(view, DockSlot.Bottom);
            else
                base.InsertSubviewAbove(view, siblingSubview);
        }

        /// <summary>
        /// A plain AddSubview stores the view in the top slot through AddDockedView, and UIKit's
        /// AddSubview is not called here. A second call replaces the first view in that slot.
        /// </summary>
        override public void AddSubview(UIView view)
        {
            this.AddCleaner(delegate
            {
                if(cleanerTrigger.Handle == view.Handle)
                    this.CleanUp();
            }, view);
            this.AddDockedView(view);
        }

        /// <summary>
        /// Adds through UIKit directly, skipping docking and cleaner registration, then refreshes
        /// insets and layout.
        /// </summary>
        public void AddSubViewNormal(UIView view)
        {
            base.AddSubview(view);
            AfterSubViewAdded();
        }

        /// <summary>
        /// Keeps the header-based top inset and the strip frames current and re-adds the strips to
        /// the scroll view's layer. Adding a layer that is already a sublayer moves it to the top,
        /// which keeps the strips above the content. Ends with a layout pass.
        /// </summary>
        private void AfterSubViewAdded()
        {
            if (this.headerView != null)
            {
                if (this.scrollView != null)
                    this.scrollView.ContentInset = new UIEdgeInsets(this.headerView.Frame.Height, 0, 0, 0);
                if (leftShadowBorder != null)
                    leftShadowBorder.Frame = new CGRect(0, 0, 2, headerView.Bounds.Size.Height);
                if (rightShadowBorder != null)
                    rightShadowBorder.Frame = new CGRect(this.Frame.Width - 2, 0, 2, headerView.Bounds.Size.Height);
            }

            if (this.ScrollView != null)
            {
                if (leftShadowBorder != null)
                    this.scrollView.Layer.AddSublayer(leftShadowBorder);
                
                if (this.rightShadowBorder != null)
                    this.scrollView.Layer.AddSublayer(this.rightShadowBorder);
            }

            this.LayoutSubviews();
        }

        /// <summary>
        /// Only stores the header; the insets follow at the next AfterSubViewAdded.
        /// </summary>
        public void SetHeaderView(UIView header)
        {
            this.headerView = header;
            this.headerView.AutoresizingMask = UIViewAutoresizing.FlexibleWidth;
        }

        /// <summary>Enables the scrolling.</summary>
        public void EnableScrolling()
        {
            // Sets the flag read by Setup and CalcKeyBoardHeight, and lays out again.
            this.enableScrollView = true;
            this.LayoutSubviews();
        }

        /// <summary>
        /// Creates the scroll view when scrolling is enabled, adding it through base.AddSubview so
        /// it is not docked. It builds the shadow strips and header inset only if a header is
        /// already set, then empties all five slots and lays out.
        /// </summary>
        private void Setup()
        {
            // default setup
            if (this.enableScrollView)
            {
                if (this.scrollView == null)
                {
                    this.scrollView = new UIScrollView(this.Frame);
                    this.scrollView.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
                    this.scrollView.Opaque = false;
                    base.AddSubview(this.scrollView);
                }
            }

            if (headerView != null)
            {
                if (this.enableScrollView)
                {
                    leftShadowBorder = CoreAnimation.CALayer.Create();
                    leftShadowBorder.Frame = new CGRect(0, 0, 2, headerView.Bounds.Size.Height);
                    
                    leftShadowBorder.BackgroundColor = UIColor.Black.ColorWithAlpha(0.35f).CGColor;
                    this.scrollView.Layer.AddSublayer(leftShadowBorder);
                    
                    rightShadowBorder = CoreAnimation.CALayer.Create();
                    rightShadowBorder.Frame = new CGRect(this.Frame.Width - 2, 0, 2, headerView.Bounds.Size.Height);
                    rightShadowBorder.BackgroundColor = UIColor.Black.ColorWithAlpha(0.35f).CGColor;
                    this.scrollView.Layer.AddSublayer(rightShadowBorder);

                    this.scrollView.ContentInset = new UIEdgeInsets(headerView.Frame.Height, 0, 0, 0);
                }
            }

            // An existing array is reused, but each slot is emptied below.
            this.slots = slots ?? new UIView[5];
               
			this.slots[(int)DockSlot.Top] = null;
			this.slots[(int)DockSlot.Right] = null;
			this.slots[(int)DockSlot.Bottom] = null;
			this.slots[(int)DockSlot.Left] = null;
			this.slots[(int)DockSlot.Client] = null;

            this.LayoutSubviews();
			this.backgroundView = null;
        }

        /// <summary>
        /// True only while DockUiElement runs.
        /// </summary>
        bool resizingContainer;

        override public void LayoutSubviews()
        {
            Console.WriteLine("BaseView : LayoutSubviews");

            base.LayoutSubviews();

            // make sure we keep our scrollview insets
            if (this.scrollView != null)
            {
                var inset = this.scrollView.ContentInset;
                var slot = this.slots[(int)DockSlot.Top];
                // Top inset is the docked top view's height plus the top padding. Example: a
                // 44-point bar with 10 points of padding gives 54.
                if (slot != null)
                    inset.Top = slot.Frame.Height + this.padding.Top;
                slot = this.slots[(int)DockSlot.Bottom];
                if (slot != null)
                {
                    // A bottom dock adds its height plus padding on phone; on tablet the bottom
                    // inset starts at 0.
                    if (this.isPhone)
                    {
                        inset.Bottom = slot.Frame.Height + this.padding.Bottom;
                    }
                    else
                    {
                        inset.Bottom = 0;
                    }
                }
                if (containerView != null)
                {
                    // Without a bottom dock the container's room is worked out from nothing, so a
                    // layout pass does not add it onto the last pass's inset.
                    if (slot == null)
                        inset.Bottom = 0;
                    // The container needs room for its bottom edge, or for the keyboard's minimal
                    // inset beyond what is already reserved, whichever is larger. Example: no
                    // bottom dock, container bottom 300 and minimal inset 216 give max(300, 216 -
                    // 0) = 300, so the bottom inset is 300.
                    var min = (nfloat)Math.Max(containerView.Frame.Bottom, minimalBottomContentInset - inset.Bottom);
                    inset.Bottom += min;
                }
                // With a background view, the left, bottom and right insets become just the
                // padding and override the sums above.
                if (this.backgroundView != null)
                {
                    inset.Left = this.padding.Left;
                    inset.Bottom = this.padding.Bottom;
                    inset.Right = this.padding.Right;
                }
                this.scrollView.ContentInset = inset;
            }
            this.resizingContainer = true;
            // DockUiElement places the docked views and the container from the slots and the
            // padding.
            LayoutHelperAlt.DockUiElement(this, this.containerView, this.slots, this.padding, this.clientPadding);

            int paddingBottom = 0;
            if ((this.slots[(int)DockSlot.Bottom] == null) && (this.CanShowNextPreviousKeyBoardButtons == true) && (this.ScrollView == null))
            {
                if (this.scrollView != null)
                {
                    var inset = scrollView.ContentInset;
                    inset.Bottom = 40;
                    this.scrollView.ContentInset = inset;
                }
                else
                {
                    paddingBottom = 40;
                }
            }
            
            this.resizingContainer = false;
            // Without a scroll view the container's height is recomputed; with one, the content
            // size is recomputed instead.
            this.UpdateContainerHeight();
            this.SetContentSize();

            // The cleaner check runs only when this view holds more than one subview.
            if (this.Subviews.Length > 1)
                this.CleanerSafetyCheck ();
        }

        /// <summary>
        /// Applies only to the non-scrolling layout with a container. The container's height
        /// becomes what LayoutHelperAlt computes from the slots and this view's height, while x, y
        /// and width are kept.
        /// </summary>
        void UpdateContainerHeight()
        {
            if (this.scrollView != null || this.containerView == null)
                return;
            var height = LayoutHelperAlt.CalculateSizeForUiElement(this.containerView, this.slots, this.Frame.Height);
            var rect = this.containerView.Frame;

            rect.Height = height;
            this.containerView.Frame = rect;
        }

        void SetContentSize()
        {
            if (this.scrollView == null)
                return;

            var totalFrame = LayoutHelperAlt.CalculateFrameForAllContainers(this.containerView, this.slots);
            var size = this.scrollView.ContentSize;
            // Content height is the span of all containers plus 60 spare points, and the width is
            // kept. Example: containers spanning 700 give a height of 760.
            size.Height = totalFrame.Height + 60;
            this.scrollView.ContentSize = size;
        }

        /// <summary>
        /// Stores the value for LayoutSubviews. When the container's bottom minus the new minimum
        /// is below the current bottom inset, the inset is lowered to how far the minimum reaches
        /// past the container's bottom, with a floor of 0. Example: bottom 300, minimum 216 and
        /// inset 400 give 84 &lt; 400, so the inset becomes max(0, -84) = 0.
        /// </summary>
        public nfloat MinimalBottomContentInset
        {
            set
            {
                minimalBottomContentInset = value;
                if (scrollView == null)
                    return;
                var inset = scrollView.ContentInset;
                if (containerView!= null && containerView.Frame.Bottom - minimalBottomContentInset < inset.Bottom)
                {
                    inset.Bottom = (nfloat)Math.Max(0, minimalBottomContentInset - containerView.Frame.Bottom);
                    scrollView.ContentInset = inset;
                }
                scrollView.SetNeedsDisplay();
            }
        }

        protected nfloat CalcMaxContainerBottom
        {
            get
            {
                // Without an input control this returns 0. Otherwise it adds the container's
                // height minus its bottom edge, the input control's height, the bottom dock's
                // height, 44 for a visible navigation bar and 44 for the next/previous bar when
                // there is no scroll view. Example: height 400, bottom 460, control 30, no dock, a
                // visible bar and a scroll view give -60 + 30 + 44 = 14.
                int bottomDock = (this.slots[(int)DockSlot.Bottom] != null) ? (int)this.slots[(int)DockSlot.Bottom].Frame.Height : 0;
                if (inputControl != null)
                {

                    Console.WriteLine("containerView.Frame.Height {0}", containerView.Frame.Height);
                    Console.WriteLine("containerView.Frame.Bottom {0}", containerView.Frame.Bottom);
                    Console.WriteLine("containerView.Frame.Bottom {0}", containerView.Frame.Height - containerView.Frame.Bottom);

                    return containerView.Frame.Height - containerView.Frame.Bottom + inputControl.Frame.Height + bottomDock +
                        (this.ViewController != null && this.ViewController.NavigationController != null ? this.ViewController.NavigationController.NavigationBarHidden ? 0 : 44 : 0) +
                        (this.ScrollView == null ? (this.CanShowNextPreviousKeyBoardButtons ? 44 : 0) : 0);
                }
                return 0;
            }
        }

        internal nfloat KeyBoardHeight
        {
            get
            {
                // The stored height is reused while the last show notification gave a trusted
                // height; otherwise CalcKeyBoardHeight computes it again.
                if (KeyboardOnTrack == true && currentKeyBoardHeight > 0.0)
                    return (nfloat)currentKeyBoardHeight;
                return CalcKeyBoardHeight;
            }
        }

        protected nfloat CalcKeyBoardHeight
        {
            get
            {
                // Example: keyboard 216, screen 568 and container bottom 500 give 216 + (500 -
                // (568 - 216)) = 216 + 148 = 364. Without an input control the result is 0.
                nfloat height = 0.0f;
                if (inputControl != null)
                {
                    var currentItemHeight = inputControl.Frame.Height;
                    var contHeight = containerView.Frame.Height;
                    var contBottom = containerView.Frame.Bottom;                
                    // Both branches below overwrite this value, and they read the keyboard height
                    // stored when the keyboard showed.
                    height = contHeight - (contBottom - currentItemHeight) - currentItemHeight;

                    if(enableScrollView == false)
                        height = ((nfloat)currentKeyBoardHeight + (contBottom - (UIScreen.MainScreen.Bounds.Height - (nfloat)currentKeyBoardHeight)));
                    else
                        height = ((nfloat)currentKeyBoardHeight + (contBottom - (UIScreen.MainScreen.Bounds.Height - (nfloat)currentKeyBoardHeight)));

                    Console.WriteLine("contHeight {0}", contHeight);
                    Console.WriteLine("contBottom {0}", contBottom);
                    Console.WriteLine("KeyBoardHeight {0}", currentKeyBoardHeight);
                    Console.WriteLine("containerView.Frame.Width {0}", containerView.Frame.Width);
                    Console.WriteLine("inputControl.Frame {0}", inputControl.Frame);
                    Console.WriteLine("height {0}", height);
                }
                return height;
            }

        }

        /// <summary>
        /// Without a scroll view the container moves up by the value and grows to at least the view
        /// height plus the value. Example: value 100, frame 480 and container height 400 give y
        /// -100 and height 580. With a scroll view the bottom inset becomes the value plus the
        /// bottom padding, and a positive value also scrolls the content to that offset.
        /// </summary>
        private void UpdateScrollInset(nfloat maxContainerBottom)
        {
            if (scrollView == null)
            {
                maxContainerBottom += this.Frame.Height;
                containerView.Frame = new CGRect(
                    containerView.Frame.X,
                    this.Frame.Height - maxContainerBottom,
                    containerView.Frame.Width,
                    maxContainerBottom < containerView.Frame.Height ? containerView.Frame.Height : maxContainerBottom
                );
            }
            else
            {
                var inset = scrollView.ContentInset;
                inset.Bottom = maxContainerBottom + this.padding.Bottom;

                if (maxContainerBottom > 0)
                    scrollView.ContentOffset = new CGPoint(0, maxContainerBottom);

                scrollView.ContentInset = inset;
            }
        }

        /// <summary>
        /// Returns early for a null view, a view without a superview or a table cell. point is the
        /// container height less the room needed below it. The scroll view's bottom inset is
        /// widened when it is below that room and otherwise set from the room less the container
        /// height. The view is then scrolled into sight. Without a scroll view, nothing past the
        /// logging happens.
        /// </summary>
        public void ScrollControlInView(UIView view)
        {
            if (view == null)
                return;

            var parentView = view.Superview;
            if (parentView == null)
                return;

            if (parentView is UITableView)
            {
                Console.WriteLine("This is a scrollview: That schould scroll itself.");
            }

            if (view is UITableViewCell)
            {
                Console.WriteLine("skipping scroll for TableViewCell");
                return;
            }

            var point = containerView.Frame.Height - CalcMaxContainerBottom;

            Console.WriteLine("containerView.Frame.Height: {0}", containerView.Frame.Height);
            Console.WriteLine("CalcMaxContainerBottom: {0}", CalcMaxContainerBottom);
            Console.WriteLine("point: {0}", point);

            if (scrollView != null)
            {
                var inset = scrollView.ContentInset;

                Console.WriteLine("ScrollInset.Bottom: {0}", inset.Bottom);

                if (scrollView.ContentOffset.Y < point)
                {
                    Console.WriteLine("Scroll Disabled");
                }

                if (inset.Bottom < CalcMaxContainerBottom)
                {
                    UpdateScrollInset(CalcMaxContainerBottom);
                }
                else
                {
                    if (minimalBottomContentInset < CalcMaxContainerBottom)
                        UpdateScrollInset(CalcMaxContainerBottom - containerView.Frame.Height);
                    else
                        UpdateScrollInset(CalcMaxContainerBottom - containerView.Frame.Height);
                }

                var frameOnScreen = scrollView.ConvertRectFromView(view.Frame, parentView);
                if (parentView is UIScrollView && view is UIControl)
                {
                    var parentViewScroll = parentView as UIScrollView;

                    Console.WriteLine("parentViewScroll.ContentOffset.Y:{0}", parentViewScroll.ContentOffset.Y);

                    var newContentOffset = parentViewScroll.ContentOffset;

                    // An inner scroll view at its top jumps to 20 points past the container's
                    // bottom. One scrolled past point is pulled back to 50 points below point.
                    // Example: point 300 and offset 400 give 350.
                    if (parentViewScroll.ContentOffset.Y == 0)
                        newContentOffset.Y = this.containerView.Frame.Bottom + 20;
                    else
                        if (parentViewScroll.ContentOffset.Y > point)
                            newContentOffset.Y = new nfloat(point + 50f);

                    Console.WriteLine("point: {0}", point);

                    // When both point and the needed room fit inside the container, the extra
                    // inset is dropped, leaving only the bottom padding.
                    if (point < containerView.Frame.Height && CalcMaxContainerBottom < containerView.Frame.Height)
                        UpdateScrollInset(0);

                    parentViewScroll.SetContentOffset(newContentOffset, true);
                }
                else
                {
                    if (point < containerView.Frame.Height && CalcMaxContainerBottom < containerView.Frame.Height)
                        UpdateScrollInset(0);

                    scrollView.ScrollRectToVisible(frameOnScreen, false);
                }
            }
        }

        private void DoneClick(object sender, EventArgs e)
        {
            Console.WriteLine("Done");
        }

        /// <summary>
        /// Sets the control that the keyboard handlers keep in view.
        /// </summary>
        public void SetInputControl(UIView control)
        {
            this.inputControl = control;
        }

        void HandleKeyboardWillHideNotification(Foundation.NSNotification notification)
        {
            Console.WriteLine("BaseView - handle KeyboardWillHideNotification");

            Console.Write("KeyboardWillHide: {0}", notification);

            // The end frame's height is only logged here.
            var keyboardScreenEndFrame = (notification.UserInfo.ObjectForKey(UIKeyboard.FrameEndUserInfoKey) as Foundation.NSValue).CGRectValue;

            Console.WriteLine("\nheight:{0}", keyboardScreenEndFrame.Height);

            // Lowering the minimum first lets the bottom inset shrink back toward the container's
            // own needs.
            this.MinimalBottomContentInset = 0;
            Console.WriteLine("UIScreen.MainScreen.ApplicationFrame.Height:{0}", UIScreen.MainScreen.ApplicationFrame.Height);
            Console.WriteLine("KeyBoardHeight:{0}", KeyBoardHeight);
            Console.WriteLine("MinContentInset:{0}", minimalBottomContentInset);

            // Forgetting the height makes the next KeyBoardHeight read compute it again.
            this.currentKeyBoardHeight = 0.0;
            KeyboardOnTrack = false;
        }

        void HandleKeyboardWillShowNotification(Foundation.NSNotification notification)
        {
            Console.WriteLine("BaseView - handle KeyboardWillShowNotification");

            Console.Write("KeyboardWillShow: {0}", notification);

            var keyboardScreenEndFrame = (notification.UserInfo.ObjectForKey(UIKeyboard.FrameEndUserInfoKey) as Foundation.NSValue).CGRectValue;

            Console.WriteLine("\nheight:{0}", keyboardScreenEndFrame.Height);
            // The keyboard's height is stored first, so the inset below is worked out from it.
            this.currentKeyBoardHeight = (double)keyboardScreenEndFrame.Height;
            // Reads KeyBoardHeight before KeyboardOnTrack is updated, so it relies on the previous
            // notification's check; after a hide it takes the computed value.
            this.MinimalBottomContentInset = KeyBoardHeight;

            this.ScrollControlInView(this.inputControl);
            // The height is reused only when it lies between zero and the screen height.
            KeyboardOnTrack = ObservedDeviation(currentKeyBoardHeight);
        }

        /// <summary>
        /// Lays the view out again at once.
        /// </summary>
        internal void UpdateLayout()
        {
            SetNeedsLayout();
            LayoutIfNeeded();
        }
    }
}
