using System;

using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	class DWScalableView : UIView, IDWLayout
	{
		private double heightFactor = 1.0;

		System.Action onLayoutSubViews;

		DWLayoutParam layout;

		public DWScalableView(IntPtr ptr) : base(ptr) { }
		public DWScalableView (CGRect frame) : base (frame) { }

		internal System.Action OnLayoutSubViews { set { onLayoutSubViews = value; } }

        public override void LayoutSubviews()
        {
			base.LayoutSubviews ();
			// The callback runs after the base layout, so it sees the laid-out subviews.
			if (onLayoutSubViews != null)
				onLayoutSubViews ();
		}
			
		public DWLayoutParam Layout { get { return layout; } set { layout = value; SetNeedsLayout (); } }
	}
}
