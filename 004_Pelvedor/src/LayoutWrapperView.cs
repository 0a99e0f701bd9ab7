/*
 * Hosts one view and keeps it the same size as the host. SetSizeInternal puts both at origin 0,0
 * with the given width and height.
 */
using UIKit;
using ObjCRuntime;
using CoreGraphics;

namespace Pelvedor {
	public class LayoutWrapperView : UIView {
		private UIView wrapped;

		/// <summary>
		/// The 100x100 frame applies only until SetSizeInternal first runs.
		/// </summary>
		public LayoutWrapperView(UIView wrapped) : base(new CoreGraphics.CGRect(0,0,100,100)) {
			this.wrapped = wrapped;
			this.AddSubview(wrapped);
		}

		public void SetSizeInternal (CoreGraphics.CGSize size)
		{
			float width = (float)size.Width;
			float height = (float)size.Height;

			Debug.TraceFormat("LayoutWrapperView SetSizeInternal called with: " + width + ":" + height + " X:" + 0 + " Y:" + 0);
			this.Frame = new CoreGraphics.CGRect(0, 0, width, height);
			wrapped.Frame = new CoreGraphics.CGRect(0, 0, width, height);
		}
	}
}
