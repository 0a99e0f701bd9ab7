using System;
using UIKit;
using Foundation;
using CoreGraphics;
using System.Drawing;

namespace Pelvedor
{
	class DWLinearLayout : DWFrameLayout
	{
		Orientation orientation = Orientation.vertical; 

        public Orientation TheOrientation { set { orientation = value; } }
		public DWLinearLayout(IntPtr ptr) : base(ptr) {}
		public DWLinearLayout() : base() {}
		public DWLinearLayout(Orientation orientation) : base() 
		{
            this.orientation = orientation;
		}
		public DWLinearLayout(CGRect frame, Orientation orientation) : base(frame) 
		{
            this.orientation = orientation;
		}

		public DWLinearLayout(IControlDataBinding dataBinding) : base(dataBinding) 
        {
		}

		System.nfloat wrapSize;
        /// <summary>
        /// Lays the children out now and takes the height they need.
        /// </summary>
        internal void LayoutVertical()
        {
            LayoutControls();
            nfloat bottom = 0;
            foreach (var child in Subviews)
                bottom = (nfloat)Math.Max((double)bottom, (double)child.Frame.Bottom);
            if (bottom > Frame.Height)
                Frame = new CoreGraphics.CGRect(Frame.X, Frame.Y, Frame.Width, bottom);
        }

        public override void LayoutControls()
        {
			if (layout == null)
				return;
			SetNeedsLayout();
			switch (orientation)
			{
			case Orientation.vertical:
				// The wrap size is measured once; a nonzero value skips measuring on later calls.
				if (wrapSize == 0)
				{
					// A -1 height asks for a wrapped measure at the current width; the result is
					// kept.
					layout.ClientSize = new AMSize(Bounds.Width, -1);
					LayoutIfNeeded();
					wrapSize = layout.ClientSize.Height;
				}
				break;
			case Orientation.horizontal:
				if (wrapSize == 0)
				{
					// Horizontal layouts measure width the same way at fixed height.
					layout.ClientSize = new AMSize(-1, Bounds.Height);
					LayoutIfNeeded();
					wrapSize = layout.ClientSize.Width;
				}
				break;
			}
        }

		/// <summary>
		/// A vertical layout stacks its children from the top, as high as all of them together;
		/// a horizontal one puts them side by side, children with a weight sharing the width the
		/// others leave.
		/// </summary>
		protected override CGSize MeasureContent(nfloat width)
		{
			nfloat w = 0, h = 0;
			if (orientation == Orientation.vertical)
			{
				foreach (var child in VisibleControls)
				{
					var size = MeasureChild(child, width);
					var margin = child.Margin;
					w = (nfloat)Math.Max((float)w, (float)(size.Width + margin.Left + margin.Right));
					h += size.Height + margin.Top + margin.Bottom;
				}
				return new CGSize(w, h);
			}
			float totalWeight = 0;
			nfloat used = 0;
			foreach (var child in VisibleControls)
			{
				if (child.Weight > 0)
				{
					totalWeight += child.Weight;
					continue;
				}
				var size = MeasureChild(child, child.WidthSizing == SizingType.MatchParent ? width - used : (nfloat)Math.Max(0, (float)(width - used)));
				used += size.Width + child.Margin.Left + child.Margin.Right;
			}
			var rest = (nfloat)Math.Max(0, (float)(width - used));
			foreach (var child in VisibleControls)
			{
				if (child.Weight > 0)
				{
					var size = MeasureChild(child, rest * child.Weight / totalWeight);
					if (!child.WidthSizing.IsConstant)
						child.ClientSize = new AMSize((nfloat)Math.Max(0, (float)(rest * child.Weight / totalWeight - child.Margin.Left - child.Margin.Right)), size.Height);
					used += child.ClientSize.WidthNF + child.Margin.Left + child.Margin.Right;
				}
			}
			foreach (var child in VisibleControls)
				h = (nfloat)Math.Max((float)h, (float)(child.ClientSize.HeightNF + child.Margin.Top + child.Margin.Bottom));
			return new CGSize(used, h);
		}

		/// <summary>
		/// Gives each child a slot of its measured size along the orientation, one after the
		/// other; across it the slot is the whole content area.
		/// </summary>
		protected override void ArrangeContent(CGRect content)
		{
			var offset = orientation == Orientation.vertical ? content.Y : content.X;
			foreach (var child in VisibleControls)
			{
				var margin = child.Margin;
				if (orientation == Orientation.vertical)
				{
					var height = child.ClientSize.HeightNF + margin.Top + margin.Bottom;
					ArrangeChild(child, new CGRect(content.X, offset, content.Width, height));
					offset += height;
				}
				else
				{
					var width = child.ClientSize.WidthNF + margin.Left + margin.Right;
					ArrangeChild(child, new CGRect(offset, content.Y, width, content.Height));
					offset += width;
				}
			}
		}

		public DWLinearLayout(DWLayoutRule rule) : this(rule == DWLayoutRule.Horizontal ? Orientation.horizontal : Orientation.vertical)
		{
		}

		public DWLinearLayout(DWLayoutRule rule, float padding) : this(rule)
		{
			Padding = new DWPadding(padding);
		}

		/// <summary>
		/// Appends an empty space of the size along the orientation.
		/// </summary>
		internal void DWAppend(float space)
		{
			var spacer = new UIView(orientation == Orientation.vertical ? new CGRect(0, 0, 0, space) : new CGRect(0, 0, space, 0));
			AddControl(spacer, new DWLayoutParam(SizingType.Constant(orientation == Orientation.vertical ? 0 : space), SizingType.Constant(orientation == Orientation.vertical ? space : 0)));
		}

		/// <summary>
		/// Appends the view, as large as its content, with the margin around it.
		/// </summary>
		internal void DWAppend(UIView view, float margin = 0)
		{
			AddControl(view, new DWLayoutParam(SizingType.WrapContent, SizingType.WrapContent) { Margin = new DWPadding(margin) });
		}

		/// <summary>
		/// Places the view by the parameters, in its place when it is appended already, else after
		/// the others.
		/// </summary>
		internal void AddLayoutSubview(UIView view, DWLayoutParam param)
		{
			var index = controls.FindIndex(c => c.Control == view);
			if (index < 0)
			{
				AddControl(view, param);
				return;
			}
			param.Margin = controls[index].Margin;
			param.Control = view;
			controls[index] = param;
			SetNeedsLayout();
		}

		public Orientation Orientation { get { return orientation; } set { orientation = value; } }

		/// <summary>
		/// The direction the layout stacks its views in (its Orientation).
		/// </summary>
		public enum Direction
		{
			Horizontal,
			Vertical
		}

		public Direction LayoutDirection
		{
			get { return orientation == Orientation.horizontal ? Direction.Horizontal : Direction.Vertical; }
			set { orientation = value == Direction.Horizontal ? Orientation.horizontal : Orientation.vertical; }
		}

		/// <summary>
		/// How wide and high the layout is: "wrap" (its content) or "fill" (its parent).
		/// </summary>
		public string WidthSpec { get; set; }

		public string HeightSpec { get; set; }

		/// <summary>
		/// Layout parameters of a view of a fixed width and height.
		/// </summary>
		public class LinearLayoutParams : DWLayoutParam
		{
			public LinearLayoutParams(float width, float height)
				: base(SizingType.Constant(width), SizingType.Constant(height))
			{
			}

			public nfloat Width
			{
				set { WidthSizing = SizingType.Constant((float)value); }
			}

			public nfloat Height
			{
				set { HeightSizing = SizingType.Constant((float)value); }
			}
		}

		/// <summary>
		/// Appends the view, placed by the parameters.
		/// </summary>
		public void AddView(UIView view, DWLayoutParam param)
		{
			AddLayoutSubview(view, param);
		}

		/// <summary>
		/// The margins a child gets unless it sets its own: none when DoNotSetDefaultMargins.
		/// </summary>
		internal bool DoNotSetDefaultMargins { get; set; }

		internal nfloat DefaultMarginLeft { get { return DoNotSetDefaultMargins ? 0 : 10; } }

		internal nfloat DefaultMarginRight { get { return DoNotSetDefaultMargins ? 0 : 10; } }
	
		public DWLinearLayout(PointF location, UIViewController owner) : base(new CGRect(location.X, location.Y, 0, 0))
		{
		}

		public CGSize Size { get { return Frame.Size; } set { Arrange(new CGRect(Frame.Location, value)); } }

		/// <summary>
		/// The layout itself, as the view that is placed on screen.
		/// </summary>
		public UIView UI { get { return this; } }

		System.Collections.ObjectModel.ObservableCollection<UIView> children;

		/// <summary>
		/// The views the layout places, in order; a view added here goes after the others, as
		/// wide as the layout and as high as it needs.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<UIView> Children
		{
			get
			{
				if (children == null)
				{
					children = new System.Collections.ObjectModel.ObservableCollection<UIView>();
					children.CollectionChanged += (sender, e) =>
					{
						foreach (UIView view in e.NewItems ?? new UIView[0])
							AddControl(view, new DWLayoutParam(SizingType.MatchParent, SizingType.WrapContent));
						foreach (UIView view in e.OldItems ?? new UIView[0])
							view.RemoveFromSuperview();
					};
				}
				return children;
			}
		}

		readonly System.Collections.Generic.Dictionary<string, Func<object>> bindings = new System.Collections.Generic.Dictionary<string, Func<object>>();

		/// <summary>
		/// Sets the named value of the layout ("backgroundColor") from the getter, now and at each
		/// layout pass, until UndoBindings.
		/// </summary>
		public void Bind(string name, Func<object> value)
		{
			bindings[name] = value;
			ApplyBindings();
		}

		public void UndoBindings()
		{
			bindings.Clear();
		}

		void ApplyBindings()
		{
			foreach (var binding in bindings)
				if (binding.Key == "backgroundColor")
					BackgroundColor = binding.Value() as UIColor;
		}

		/// <summary>
		/// Raised with the size the layout measured when it is put in a view: as wide as that view
		/// and as high as its children.
		/// </summary>
		public event Action<SizeF> DidMeasureBounds;

		public override void MovedToSuperview()
		{
			base.MovedToSuperview();
			if (Superview == null)
				return;
			ApplyBindings();
			var size = Measure(Superview.Bounds.Width, false);
			Arrange(new CGRect(Frame.Location, size));
			if (DidMeasureBounds != null)
				DidMeasureBounds(size);
		}

		/// <summary>
		/// Whether the layout scrolls when its content is higher than it is.
		/// </summary>
		public bool VerticalScrollingEnabled { get; set; }

		/// <summary>
		/// The view that holds the views added with AddView.
		/// </summary>
		public UIView ContainerView { get { return this; } }

		/// <summary>
		/// Where a view added next goes: under the lowest view added so far.
		/// </summary>
		public PointF NextLocation
		{
			get
			{
				nfloat bottom = Padding.Top;
				foreach (var view in Subviews)
					bottom = (nfloat)Math.Max((float)bottom, (float)view.Frame.Bottom);
				return new PointF((float)Padding.Left, (float)bottom);
			}
		}

		/// <summary>
		/// Adds the view at the location, in its own size.
		/// </summary>
		public void AddView(UIView view, PointF location)
		{
			view.Frame = new CGRect(location.X, location.Y, view.Frame.Width, view.Frame.Height);
			AddSubview(view);
		}

		/// <summary>
		/// Adds the views built by the template under the views added so far.
		/// </summary>
		public void AddView(LayoutTemplate template)
		{
			if (template.Root != null)
				AddView(template.Root, NextLocation);
		}

		/// <summary>
		/// A layout at the location made for its owner; an owner that is a view is shown inside it.
		/// </summary>
		public DWLinearLayout(PointF location, object owner) : base(new CGRect(location.X, location.Y, 0, 0))
		{
			var view = owner as UIView;
			if (view != null)
				AddSubview(view);
		}

		/// <summary>
		/// The view that takes the layout's size (SetSize).
		/// </summary>
		public UIView GonerView { get; set; }

		public Gravity Gravity { get; set; }

		public Alignment Alignment { get; set; }

		public DWPadding Margin { get; set; }

		public nfloat PaddingRight
		{
			get { return Padding.Right; }
			set { Padding = new DWPadding(Padding.Top, value, Padding.Bottom, Padding.Left); }
		}

		/// <summary>
		/// Sizes the layout, and its GonerView with it.
		/// </summary>
		public void SetSize(nfloat width, nfloat height)
		{
			Frame = new CGRect(Frame.X, Frame.Y, width, height);
			if (GonerView != null)
				GonerView.Frame = new CGRect(0, 0, width, height);
		}

		/// <summary>
		/// The templates added with LayoutTemplate.AddTo, whose controls the indexer finds.
		/// </summary>
		internal System.Collections.Generic.List<LayoutTemplate> AddedTemplates { get; } = new System.Collections.Generic.List<LayoutTemplate>();

		/// <summary>
		/// The control of the id in the templates added to the layout; null when there is none.
		/// </summary>
		public object this[string id]
		{
			get
			{
				foreach (var template in AddedTemplates)
				{
					Scripting.ControlProxy proxy;
					if (template.Controls.TryGetValue(id, out proxy))
						return proxy.View;
				}
				return null;
			}
		}

		/// <summary>
		/// Adds the view in its own size under the views added so far.
		/// </summary>
		public void AddView(UIView view)
		{
			AddView(view, NextLocation);
		}
}
}
