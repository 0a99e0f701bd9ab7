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
        /// The app item a tap on this layout's content opens.
        /// </summary>
        public ApplicationItem AppItemContext { get; set; }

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
			// Copies the subview list first, because disposing children changes it.
			foreach (var v in this.Subviews.ToArray())
				v.DisposeWhenInactive ();
			this.ClearSubviews ();
        	base.Dispose (disposing);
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
    }
}
