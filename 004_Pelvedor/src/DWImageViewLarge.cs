using System;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Large, scrollable image view. These properties only store values.
	/// </summary>
	class DWImageViewLarge : UIImageScrollView
	{

		public bool ShowDefaultImage { set; private get;}

		public bool ShowActivityIndicator { private get; set;}
		public string ImageUrl { private get; set; }

		public DWImageViewLarge () : base()
		{
			Initialize ();
		}

		public DWImageViewLarge (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		public DWImageViewLarge (CoreGraphics.CGRect rect) : base(rect)
		{
			Initialize ();
		}

		public DWImageViewLarge (IntPtr handle) : base(handle)
		{
			Initialize ();
		}

		/// <summary>
		/// Drops the tap handlers before disposing, so they no longer hold on to their targets.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			OnSingleTap = null;
			OnDoubleTap = null;
			base.Dispose (disposing);
		}

		private void Initialize()
		{
		}
	}
}
