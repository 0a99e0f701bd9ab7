using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A view that holds one view, its WrapperView.
	/// </summary>
	internal class DWContainerView : UIView
	{
		UIView wrapperView;

		public DWContainerView (CGRect frame) : base (frame)
		{
		}

		public UIView WrapperView {
			get { return wrapperView; }
			set {
				wrapperView?.RemoveFromSuperview ();
				wrapperView = value;
				if (value != null)
					AddSubview (value);
			}
		}
	}
}
