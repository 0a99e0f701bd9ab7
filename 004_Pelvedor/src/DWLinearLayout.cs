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

		internal enum Orientation
		{
			vertical = 0,
			horizontal = 1,
		}
	}
}
