// Stand-in of the iOS SDK: a page control keeps the number of pages and the current one.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIPageControl : UIControl
	{
		nint currentPage;

		public UIPageControl () { }
		public UIPageControl (CGRect frame) : base (frame) { }
		public UIPageControl (NSCoder coder) : base (coder) { }
		protected internal UIPageControl (IntPtr handle) : base (handle) { }

		public virtual nint Pages { get; set; }
		public virtual nint CurrentPage {
			get => currentPage;
			set => currentPage = Pages <= 0 ? 0 : (nint) Math.Max (0, Math.Min (value, (long) Pages - 1));
		}
		public virtual bool HidesForSinglePage { get; set; }
		public virtual bool DefersCurrentPageDisplay { get; set; }
		public virtual UIColor PageIndicatorTintColor { get; set; }
		public virtual UIColor CurrentPageIndicatorTintColor { get; set; }

		public override bool Hidden {
			get => base.Hidden || (HidesForSinglePage && Pages <= 1);
			set => base.Hidden = value;
		}

		public virtual void UpdateCurrentPageDisplay () { }
		public virtual CGSize SizeForNumberOfPages (nint pageCount) => new CGSize (pageCount * 16, 37);
	}
}
