using System;
using System.Collections.Generic;
using System.Drawing;

using UIKit;
using CoreGraphics;
using Foundation;
using System.Xml.Linq;
using System.Linq;

namespace Pelvedor
{
    class DWFrameLayout : UIView, IDWLayout, IDWLayoutHost, ILayoutTemplateControl, ICanUnwireEvents
    {
        public DWLayoutParam layout;
        protected List<DWLayoutParam> controls = new List<DWLayoutParam>();

        public event System.Action<AMSize> OnSizeChanged;

		public DWFrameLayout(IntPtr ptr) : base(ptr) {}

        public virtual void DoUnwireEvents()
        {
            OnSizeChanged = null;
        }

        public DWLayoutParam Layout { get { return layout; } set { layout = value; } }

        /// <summary>
        /// The one content view of this layout; setting it replaces the subviews with it.
        /// </summary>
        public UIView SubView
        {
            get { return Subviews.FirstOrDefault(); }
            set
            {
                this.ClearSubviews();
                if (value != null)
                    AddSubview(value);
            }
        }

        /// <summary>
        /// The views of this layout; setting it replaces its children with the views given, each
        /// as wide as the layout and as high as its content.
        /// </summary>
        public new UIView[] Subviews
        {
            get { return base.Subviews; }
            set
            {
                ClearControls();
                this.ClearSubviews();
                foreach (var view in value)
                    AddControl(view, new DWLayoutParam(SizingType.MatchParent, SizingType.WrapContent));
            }
        }

        /// <summary>
        /// Called with the new size whenever this layout lays out its children.
        /// </summary>
        public System.Action<AMSize> SizeChanged { set { OnSizeChanged += value; } }

        public AMSize Size { get { return new AMSize(Bounds.Size); } }

        LayoutBindingService layoutBindingService;

        /// <summary>
        /// The binding of the layout shown in this one to the object it shows (this layout's own,
        /// until one is given).
        /// </summary>
        internal LayoutBindingService LayoutBindingService
        {
            get { return layoutBindingService ?? (layoutBindingService = new LayoutBindingService { SourceControl = this }); }
            set { layoutBindingService = value; }
        }

        /// <summary>
        /// The size the content is given inside this layout (a zero side: as much as it needs).
        /// </summary>
        public AMSize ExpandSize { get; set; }

        /// <summary>
        /// The least size of the content inside this layout.
        /// </summary>
        public AMSize MinSize { get; set; }

        /// <summary>
        /// The area of this layout that holds a rich text: its top and its sides.
        /// </summary>
        public LayoutArea RichTextArea { get { return new LayoutArea(this); } }

        internal class LayoutArea
        {
            readonly UIView view;
            public LayoutArea(UIView view) { this.view = view; }
            public static implicit operator NSLayoutYAxisAnchor(LayoutArea area) { return area.view.TopAnchor; }
            public static implicit operator NSLayoutXAxisAnchor(LayoutArea area) { return area.view.LeadingAnchor; }
        }

        /// <summary>
        /// The app item a tap on this layout's content opens.
        /// </summary>
        public ApplicationItem AppItemContext { get; set; }

        /// <summary>
        /// The controller whose view holds this layout.
        /// </summary>
        public UIViewController AttachedViewController { get; set; }

        /// <summary>
        /// The popover that shows this layout, while it is open.
        /// </summary>
        public DWPopoverControl popup;

        /// <summary>
        /// Where the screen's content starts: below the status bar and the navigation bar.
        /// </summary>
        public nfloat ToolbarY()
        {
            var controller = AttachedViewController ?? ActionController.CurrentController;
            var navigation = controller != null ? controller.NavigationController : null;
            return navigation != null && !navigation.NavigationBarHidden ? navigation.NavigationBar.Frame.Bottom : 0;
        }

        /// <summary>
        /// Shows the modal background (with its actions) over the popover that holds this layout.
        /// </summary>
        public void DoModalInPopup(DWModalBackground background, bool animated)
        {
            background.Frame = Bounds;
            AddSubview(background);
            if (popup != null)
                popup.BackgroundView = background;
        }

        /// <summary>
        /// Sets the layout's background colour.
        /// </summary>
        public void SetBackgroundColor(UIColor color)
        {
            BackgroundColor = color;
        }

        /// <summary>
        /// Tells the layout's binding that the named property changed: the binding takes its new value.
        /// </summary>
        protected void Notify(string property)
        {
            // The most derived property of the name (a subclass may hide one, e.g. DWSpinner.Value).
            var info = dataBinding == null ? null : System.Linq.Enumerable.FirstOrDefault(GetType().GetProperties(), p => p.Name == property);
            if (dataBinding != null && info != null)
                dataBinding.Value = info.GetValue(this);
        }

        public DWFrameLayout() : base () {}
        public DWFrameLayout(CGRect frame) : base(frame) { }

		public DWFrameLayout(IControlDataBinding dataBinding) : this()
        {
            this.Binding = dataBinding;
        }

		bool forceMeasure;

		public bool ForceMeasure { get { return forceMeasure; } }

		/// <summary>
		/// The room this layout gives its children: its bounds.
		/// </summary>
		public AMSize MaxSize { get { return new AMSize(Bounds.Size); } }

		/// <summary>
		/// The size asked of this layout, or its bounds when it has no layout parameters.
		/// </summary>
		public AMSize MaxClientSize { get { return layout != null ? layout.ClientSize : MaxSize; } }

		public AMSize? DeclaredSize { get; set; }
		public override CGRect Frame { 
			set { 
				base.Frame = value;
			} 
		}
			
		public virtual void PropagateWidth()
		{
			// Only the topmost template control resets its size from its bounds; nested layouts
			// are ignored.
			if (this.TopMostParent<ILayoutTemplateControl>() == this)
			{
				forceMeasure = false;
				layout.ClientSize = Bounds.Size;
				SetNeedsLayout ();
			}
		}
		public virtual void PropagateHeight()
		{
			if (this.TopMostParent<ILayoutTemplateControl>() == this)
			{
				forceMeasure = false;
				layout.ClientSize = Bounds.Size;
				SetNeedsLayout ();
			}
		}

		public virtual void LayoutControls ()
		{
			using(new NSAutoreleasePool())
			foreach (var view in Subviews) 
			{ 
				if (view.Transform.xx != 1f || view.Transform.yy != 1f)
				{ 
					Console.WriteLine ("debugging! view.Transform == {0}", view.Transform);
				}
			}
		}

		void ForceReMeasure()
		{
			var frame = Frame;
			var h = frame.Height;
			// Shrinking the frame to zero and back forces the view to re-measure at its old size.
			Frame = new CGRect (frame.X, frame.Y, frame.Width, 0);
			Frame = new CGRect (frame.X, frame.Y, 0, 0);
			Frame = new CGRect (frame.X, frame.Y, frame.Width, h); 
		}

        private void FullMeasure()
        {
			// Skips measuring when not forced and either off screen or inside a table view that
			// has no width yet.
			if (!forceMeasure && (!this.IsShowingOnHost () || this.TopSuperview() is UITableView && this.TopSuperview().Bounds.Width == 0))
				return;
            DWLayoutParam param = layout;
            if (param == null || this.Frame.Size.Equals(default(CGSize)))
            {
                var layoutTemplateControlSizes = new ILayoutTemplateControl[] { null, null };
                UIView superView = this;
                while ((superView = superView.Superview) != null) {
                    if (superView is ILayoutTemplateControl && (superView as ILayoutTemplateControl).DeclaredSize != null)
                        layoutTemplateControlSizes[layoutTemplateControlSizes[1] == null ? 1 : 0] = superView as ILayoutTemplateControl;
                    if (!(superView is UITableViewCell))
                        continue;
					var bounds = superView.Bounds;
					// A cell with no width or height yet cannot be measured, so layout waits.
					if (bounds.Width == 0 || bounds.Height == 0)
						return;
                    param = new DWLayoutParam(AMSize.Empty);
                    if (layoutTemplateControlSizes.Where(l => l != null).Any())
                    {
                        // The cell size is clipped to the smallest declared ancestor size, e.g. a
                        // 320 by 80 cell under 300 by 100 gives 300 by 80.
                        param.ClientSize = layoutTemplateControlSizes.Where(l => l != null).Aggregate(bounds.Size, (sz, lt) => 
                            new CGSize(Math.Min((float)sz.Width, (float)lt.DeclaredSize.Value.Width), Math.Min((float)sz.Height, (float)lt.DeclaredSize.Value.Height)));
                    }
                    break;
                }
            }
            if (param != null)
            {
                // An empty size takes the bounds; otherwise the size is constrained to them.
                param.ClientSize = param.ClientSize == AMSize.Empty ? Bounds.Size : param.ClientSize.Constrained(Bounds.Size);
                param.HeightSizing = SizingType.WrapContent.ToLayoutMode();
                param.WidthSizing = SizingType.WrapContent.ToLayoutMode();
                Layout = param;
            }
        }

		public override void SetNeedsLayout ()
        {
			base.SetNeedsLayout ();
            // Each layout request also records the current height into the view holder cell.
            var set = new DWViewHolderSetter(this.TopMostParent<UITableViewCell>());
            set.Height = Bounds.Height;
        }

        public override void LayoutSubviews()
        {
            // Measuring happens before size listeners and base layout, so both see the new layout
            // parameters.
            FullMeasure();

            if (OnSizeChanged != null)
				OnSizeChanged (this.Bounds.Size);

            var head = controls.FirstOrDefault(c => c.Control != null && c.LayoutControl != null && c.LayoutControl.GetType().ToString().Contains("Query"));
            if (head != null)
                Console.WriteLine("innerControl[head] == {0} ({1})", this, head.LayoutControl);
            if (!this.IsShowingOnHost())
                Console.WriteLine("warning DWFrameLayout::LayoutSubviews FullMeasure child {0}", this.GetType ());
            base.LayoutSubviews ();
        }
        
        protected override void Dispose(bool disposing)
        {
			if (disposing)
			{
				// Copies the subview list first, because disposing children changes it.
				foreach (var v in this.Subviews.ToArray())
					v.DisposeWhenInactive ();
				this.ClearSubviews ();
			}
        	base.Dispose (disposing);
        }

        DWPadding padding = DWPadding.Zero;

        /// <summary>
        /// Room kept free inside this layout around its children.
        /// </summary>
        public DWPadding Padding { get { return padding; } set { padding = value ?? DWPadding.Zero; } }

        /// <summary>
        /// The children placed by this layout, each with its layout parameters, in the order added.
        /// </summary>
        public IEnumerable<DWLayoutParam> Controls { get { return controls; } }

        /// <summary>
        /// Adds the view as a child placed by the given parameters.
        /// </summary>
        public void AddControl(UIView view, DWLayoutParam param)
        {
            param.Control = view;
            controls.Add(param);
            AddSubview(view);
        }

        /// <summary>
        /// Removes every child placed by this layout.
        /// </summary>
        public void ClearControls()
        {
            foreach (var child in controls)
                if (child.Control != null && child.Control.Superview == this)
                    child.Control.RemoveFromSuperview();
            controls.Clear();
        }

        /// <summary>
        /// The children taking part in the layout: a hidden child takes no room.
        /// </summary>
        protected IEnumerable<DWLayoutParam> VisibleControls
        {
            get { return controls.Where(c => c.Control != null && !c.Control.Hidden && c.Control.Superview == this); }
        }

        /// <summary>
        /// The size of this layout for the given width, paddings included: the full width, or
        /// only as wide as its content when it wraps it.
        /// </summary>
        public virtual CGSize Measure(nfloat width, bool wrapWidth)
        {
            var inner = (nfloat)Math.Max(0, (float)(width - padding.Left - padding.Right));
            var content = MeasureContent(inner);
            return new CGSize((wrapWidth ? content.Width : inner) + padding.Left + padding.Right, content.Height + padding.Top + padding.Bottom);
        }

        /// <summary>
        /// The room the children need inside the given width: a frame layout stacks them on top of
        /// each other, so the widest and the highest child (with margins) decide.
        /// </summary>
        protected virtual CGSize MeasureContent(nfloat width)
        {
            nfloat w = 0, h = 0;
            foreach (var child in VisibleControls)
            {
                var size = MeasureChild(child, width);
                var margin = child.Margin;
                w = (nfloat)Math.Max((float)w, (float)(size.Width + margin.Left + margin.Right));
                h = (nfloat)Math.Max((float)h, (float)(size.Height + margin.Top + margin.Bottom));
            }
            return new CGSize(w, h);
        }

        /// <summary>
        /// The size of one child in a slot of the given width (its margins inside the slot): a
        /// constant size as given, match_parent the slot less the margins, wrap_content what the
        /// control needs. The result is kept as the child's ClientSize.
        /// </summary>
        internal static CGSize MeasureChild(DWLayoutParam param, nfloat slotWidth)
        {
            var margin = param.Margin;
            var view = param.Control;
            var width = (nfloat)Math.Max(0, (float)(slotWidth - margin.Left - margin.Right));
            if (param.WidthSizing.IsConstant)
                width = param.WidthSizing.Value;
            var layout = view as DWFrameLayout;
            var natural = layout != null ? layout.Measure(width, param.WidthSizing.IsWrapSize) : view.SizeThatFits(new CGSize(width, 0));
            if (param.WidthSizing.IsWrapSize)
                width = (nfloat)Math.Min((float)natural.Width, (float)width);
            var height = param.HeightSizing.IsConstant ? (nfloat)param.HeightSizing.Value : natural.Height;
            param.ClientSize = new AMSize(width, height);
            return new CGSize(width, height);
        }

        /// <summary>
        /// Places this layout at the frame and its children inside it.
        /// </summary>
        public void Arrange(CGRect frame)
        {
            Frame = frame;
            ArrangeContent(new CGRect(padding.Left, padding.Top, (nfloat)Math.Max(0, (float)(frame.Width - padding.Left - padding.Right)), (nfloat)Math.Max(0, (float)(frame.Height - padding.Top - padding.Bottom))));
        }

        /// <summary>
        /// Places every child in the whole content area by its gravity; a match_parent side fills
        /// the area less the child's margins.
        /// </summary>
        protected virtual void ArrangeContent(CGRect content)
        {
            foreach (var child in VisibleControls)
                ArrangeChild(child, content);
        }

        /// <summary>
        /// Places one child in its slot, by the size measured before and its gravity.
        /// </summary>
        internal static void ArrangeChild(DWLayoutParam param, CGRect slot)
        {
            var margin = param.Margin;
            var room = new CGSize((nfloat)Math.Max(0, (float)(slot.Width - margin.Left - margin.Right)), (nfloat)Math.Max(0, (float)(slot.Height - margin.Top - margin.Bottom)));
            var size = (CGSize)param.ClientSize;
            if (param.WidthSizing == SizingType.MatchParent)
                size.Width = room.Width;
            if (param.HeightSizing == SizingType.MatchParent)
                size.Height = room.Height;
            var x = slot.X + margin.Left;
            var y = slot.Y + margin.Top;
            if ((param.Gravity & DWAlignment.HorizontalCenter) != 0)
                x += (room.Width - size.Width) / 2;
            else if ((param.Gravity & DWAlignment.Right) != 0)
                x += room.Width - size.Width;
            if ((param.Gravity & DWAlignment.VerticalCenter) != 0)
                y += (room.Height - size.Height) / 2;
            else if ((param.Gravity & DWAlignment.Bottom) != 0)
                y += room.Height - size.Height;
            var frame = new CGRect(x, y, size.Width, size.Height);
            var layout = param.Control as DWFrameLayout;
            if (layout != null)
                layout.Arrange(frame);
            else
                param.Control.Frame = frame;
        }

        #region ILayoutTemplateControl implementation

        IControlDataBinding dataBinding;
        public IControlDataBinding Binding { set { dataBinding = value; } }

        private object value;
        public object Value
        {
            set
            {
                this.value = value;
                // The value is pushed to every data binding found on this view.
                foreach (var binding in this.OfType<IControlDataBinding>())
                    binding.Value = this.value;
            }
        }

        #endregion

		/// <summary>
		/// A layout that asks the full height of the screen, as a screen whose content extends
		/// under the given edges (UIRectEdge) has it.
		/// </summary>
		public DWFrameLayout(int edgesForExtendedLayout) : this(UIScreen.MainScreen.Bounds) { }

		/// <summary>
		/// A layout at the location that holds its owner view.
		/// </summary>
		public DWFrameLayout(System.Drawing.PointF location, UIView owner) : base(new CGRect(location.X, location.Y, 0, 0))
		{
			if (owner != null)
				AddSubview(owner);
		}

        internal nfloat Height
        {
            get { return Frame.Height; }
            set { Frame = new CGRect(Frame.X, Frame.Y, Frame.Width, value); }
        }

        /// <summary>
        /// A side given as points (a number) or as a part of this layout's side ("100%"); not
        /// given, the fallback.
        /// </summary>
        internal static nfloat SideOf(object side, nfloat parent, nfloat fallback)
        {
            var text = side as string;
            if (text != null)
            {
                float percent;
                return text.EndsWith("%") && float.TryParse(text.TrimEnd('%'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out percent) ? parent * percent / 100 : fallback;
            }
            if (side == null)
                return fallback;
            if (side is nfloat)
                return (nfloat)side;
            return (nfloat)Convert.ToDouble(side);
        }

        /// <summary>
        /// A view placed at left and top in this layout, of the width and height given (a number
        /// or "100%"); without a width it is as wide as the layout from its left. A layout that
        /// wraps its content grows to hold it.
        /// </summary>
        T Place<T>(T view, object width, object height, nfloat left, nfloat top, nfloat defaultHeight) where T : UIView
        {
            var w = SideOf(width, Bounds.Width, Bounds.Width - left);
            var h = SideOf(height, Bounds.Height, defaultHeight);
            view.Frame = new CGRect(left, top, w, h);
            AddSubview(view);
            if (wrapsContent && top + h > Frame.Height)
                Height = top + h;
            return view;
        }

        internal bool wrapsContent = true;

        /// <summary>
        /// A frame layout inside this one (see Place); one that wraps its content grows with it.
        /// </summary>
        internal DWFrameLayout FrameLayout(object width = null, object height = null, nfloat top = default(nfloat), nfloat left = default(nfloat), bool wrapContent = true)
        {
            return Place(new DWFrameLayout { wrapsContent = wrapContent }, width, height, left, top, 0);
        }

        internal DWFrameLayout FrameLayout(CGRect frame, bool wrapContent = true)
        {
            var layout = new DWFrameLayout(frame) { wrapsContent = wrapContent };
            AddSubview(layout);
            return layout;
        }

        /// <summary>
        /// An image view loading the address (the named image of the app shows until it is loaded).
        /// </summary>
        internal DWImageView Image(object width = null, object height = null, nfloat left = default(nfloat), nfloat top = default(nfloat), string imageURL = null, string loadingImageName = null)
        {
            var image = Place(new DWImageView(), width, height, left, top, 0);
            if (loadingImageName != null)
                image.DefaultImage = UIImage.FromBundle(loadingImageName);
            image.ImageUrl = imageURL;
            return image;
        }

        /// <summary>
        /// A label of the text, one line high unless a height is given.
        /// </summary>
        internal UILabel Text(string text = null, object width = null, object height = null, nfloat top = default(nfloat), nfloat left = default(nfloat), UIFont font = null, bool centerVertically = false)
        {
            var label = Place(new UILabel { Text = text }, width, height, left, top, 20);
            if (font != null)
                label.Font = font;
            if (!centerVertically)
                label.Lines = 0;
            return label;
        }

        internal DWTextView TextView(object width = null, nfloat top = default(nfloat), nfloat left = default(nfloat))
        {
            return Place(new DWTextView(), width, null, left, top, 40);
        }

        /// <summary>
        /// A view that takes touches (see DWTouchView).
        /// </summary>
        internal DWTouchView TouchView(object width = null, nfloat top = default(nfloat), object height = null, nfloat left = default(nfloat))
        {
            return Place(new DWTouchView(CGRect.Empty), width, height, left, top, 0);
        }

        /// <summary>
        /// A view as wide as this layout, growing with what it holds by the stretch factor.
        /// </summary>
        internal DWScalableView ScalableView(int stretchFactor = 1)
        {
            var view = new DWScalableView(new CGRect(0, 0, Bounds.Width, 0));
            AddSubview(view);
            return view;
        }
    }
}
