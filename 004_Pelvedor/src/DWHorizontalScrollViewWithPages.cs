/*
 * Pages a horizontally scrolling view: each page is one frame width wide, and a UIPageControl
 * follows the offset. Scroll events keep the page number current, or feed a scroll indicator while
 * the view is overscrolled past an edge. When deceleration ends, the settled page goes to lastPage
 * and is reported through OnPageSelected and then ScrolledToPage. Moves made in code go through
 * MoveToPage, which sets lastPage at once. SetPageLeft and SetPageRight can call back after
 * IndexDelay.
 */
using System;
using UIKit;
using CoreGraphics;
using Foundation;

namespace Pelvedor
{
	class DWHorizontalScrollViewWithPages : DWScrollView
	{
		UIPageControl pageControl;
		public UIPageControl PageControl
		{
			get{ return pageControl;}
		}
		/// <summary>
		/// Extra width added once after the last page in the content size.
		/// </summary>
		float pageSpace = 0;
		int pages;

		public Action<int> OnPageSelected;

		/// <summary>
		/// Index of the page last settled on or moved to; Page, SetPageLeft and SetPageRight all
		/// work from it.
		/// </summary>
		int lastPage;
		nfloat lastWidth;
		/// <summary>
		/// Invoked from LayoutSubviews when the frame width differs from the width seen at its last
		/// invocation, including the first layout, since lastWidth starts at zero.
		/// </summary>
		public Action DidResize = null;
		
		
		public DWHorizontalScrollViewWithPages (IntPtr ptr):base(ptr)
		{
			Initialize ();
		}
		public DWHorizontalScrollViewWithPages ():base()
		{
			Initialize ();
		}

		public DWHorizontalScrollViewWithPages (CGRect rect):base (rect)
		{
			Initialize ();
		}
		void Initialize ()
		{
			pageControl = new UIPageControl ();
			pageControl.UserInteractionEnabled = true;
			this.PagingEnabled = true;
			Scrolled += HandlerScrollViewScrolled;
			DecelerationEnded += HandleScrollViewDecelerationEnded;
			// Registered after HandleScrollViewDecelerationEnded, so ScrolledToPage is raised with
			// the lastPage that handler has just updated.
			DecelerationEnded += (sender, e) => ScrolledToPage?.Invoke (this, new PageEventArgs (this.lastPage));
			DraggingEnded += (sender, e) => EndDraggingAction?.Invoke (this, new DelayedAction ());
		}
		
		public float PageSpace
		{
			set{
				this.pageSpace = value;
				this.UpdateContentSize ();
				this.UpdatePage ();
			}
		}
		/// <summary>
		/// Updates the page control and the count MoveToPage checks, but leaves ContentSize alone;
		/// UpdateContentSize or the PageSpace setter recompute it.
		/// </summary>
		public int Pages
		{
			set{
				this.pageControl.Pages = value;
				this.pages = value;
			}
		}

		void HandleScrollViewDecelerationEnded (object sender, EventArgs e)
		{
			if (aniSetPage && !DragEdge.HasValue) {
				this.SetContentOffset (new CGPoint (0, this.ContentOffset.Y), false);
				aniSetPage = false;
			}
			nfloat pageWidth = this.Frame.Size.Width;
			// Rounds the offset to the nearest page: with width 320, X = 480 gives floor(1) + 1 =
			// 2, X = 320 gives floor(0.5) + 1 = 1, and X = 100 gives floor(-0.19) + 1 = 0.
			pageControl.CurrentPage = (int)Math.Floor ((float)((this.ContentOffset.X - pageWidth / 2) / pageWidth) + 1);
			if (this.lastPage != pageControl.CurrentPage) {
				this.lastPage = (int)pageControl.CurrentPage;
				if (OnPageSelected != null)
					OnPageSelected (this.lastPage);
			}
		}

		void HandlerScrollViewScrolled (object sender, EventArgs e)
		{
			// Past the left edge, or past the right edge (X beyond content width minus frame
			// width), with the matching Direction, the indicator gets the offset and the method
			// returns without updating the page number.
			if(this.ContentOffset.X < 0)
			{
				if(this.Direction == DWScrollViewDirections.DWScrollViewDirectionLeft)
				{
					// && binds tighter than ||, so a new indicator is made when there is none, or
					// when the current one has stopped and overscroll indicators are on; otherwise
					// the existing one is reused.
					if(this.scrollIndicator == null || !this.scrollIndicator.Running && this.showIndicatorIfOverlyScroll)
					{
						this.scrollIndicator = new DWScrollViewIndicator();
						this.scrollIndicator.Init(this);
					}
					this.scrollIndicator.UpdateXValue(this.ContentOffset.X,this.ContentSize.Width);
					this.scrollIndicator.UpdateDirection(Direction);
					return;
				}
			}
			else if(this.ContentOffset.X > this.ContentSize.Width - this.Frame.Size.Width)
			{
				if(this.Direction == DWScrollViewDirections.DWScrollViewDirectionRight)
				{
					if(this.scrollIndicator == null || !this.scrollIndicator.Running && this.showIndicatorIfOverlyScroll)
					{
						this.scrollIndicator = new DWScrollViewIndicator();
						this.scrollIndicator.Init(this);
					}
					this.scrollIndicator.UpdateXValue(this.ContentOffset.X,this.ContentSize.Width);
					this.scrollIndicator.UpdateDirection(Direction);
					return;
				}
			}

			// Either flag pins the vertical offset to 0 on every scroll event, so the pages move
			// only horizontally.
			if(canScrollTop)
			{
				this.SetContentOffset(new CGPoint(this.ContentOffset.X,0), false);
				var offset = this.ContentOffset;
				ContentOffset = offset;
			}

			if(aniRelaeseDragEnd)
			{
				this.SetContentOffset(new CGPoint(this.ContentOffset.X,0), false);
				var offset = this.ContentOffset;
				ContentOffset = offset;
			}
			this.UpdatePage ();
			
		}

		void UpdatePage()
		{
			if (this.pages == 0)
				return;
			nfloat pageWidth = Frame.Size.Width;
			// Same nearest-page rounding as at deceleration end, wrapped by the page count: with 3
			// pages an index of 3 shows as 0.
			pageControl.CurrentPage = (int)Math.Floor ( (float)((this.ContentOffset.X - pageWidth / 2) / pageWidth) + 1) % this.pages;
		}

		System.Collections.Generic.Dictionary<int, UIViewController> pageControllers = new System.Collections.Generic.Dictionary<int, UIViewController> ();

		/// <summary>
		/// Seconds between a page move and the call that fills the reached page.
		/// </summary>
		public double IndexDelay { get; set; }

		/// <summary>
		/// The page on show; setting it goes there without animation.
		/// </summary>
		public int Page
		{
			get { return this.lastPage; }
			set { MoveToPage (value, false); }
		}

		/// <summary>
		/// Puts a page with the Twitter account's name over a line of text at the index (the
		/// pages grow to hold it).
		/// </summary>
		public void AddTwitterAtIndex (int index, string username, string text)
		{
			// Grows the page count to cover the index; the labels are sized from the frame at call
			// time and the page sits at FrameOfPage(index), one account name prefixed with @ above
			// the text.
			if (index + 1 > this.pages) {
				Pages = index + 1;
				UpdateContentSize ();
			}
			var page = new UIView (FrameOfPage (index));
			page.AddSubview (new UILabel (new CGRect (10, 0, Frame.Width - 20, Frame.Height / 2)) { Text = "@" + username });
			page.AddSubview (new UILabel (new CGRect (10, Frame.Height / 2, Frame.Width - 20, Frame.Height / 2)) { Text = text });
			AddSubview (page);
		}

		/// <summary>
		/// The page on show (as Page).
		/// </summary>
		public int CurrentPage {
			get { return Page; }
			set { Page = value; }
		}

		public bool Paging {
			get { return PagingEnabled; }
			set { PagingEnabled = value; }
		}

		/// <summary>
		/// Raised when scrolling has come to rest on a page.
		/// </summary>
		public event EventHandler<PageEventArgs> ScrolledToPage;

		/// <summary>
		/// A view that follows the finger while the pages are dragged.
		/// </summary>
		public UIView ViewToMove { get; set; }

		/// <summary>
		/// Runs when the user lets go of the pages.
		/// </summary>
		public Action<object, DelayedAction> EndDraggingAction { get; set; }

		public CGRect FrameOfPage (int page)
		{
			return new CGRect (page * this.Frame.Width, 0, this.Frame.Width, this.Frame.Height);
		}

		/// <summary>
		/// The controller whose view is on the page; null when none is.
		/// </summary>
		public UIViewController ControllerInPage (int page)
		{
			UIViewController controller;
			return pageControllers.TryGetValue (page, out controller) ? controller : null;
		}

		public void SetControllerInPage (UIViewController controller, int page)
		{
			pageControllers [page] = controller;
		}

		/// <summary>
		/// Scrolls one page to the right and, after IndexDelay, calls pageReached; nothing happens
		/// on the last page.
		/// </summary>
		public void SetPageRight (Action pageReached)
		{
			// The bound check comes first, so on the last page MoveToPage is not called and
			// pageReached does not run.
			if (this.lastPage + 1 < this.pages && MoveToPage (this.lastPage + 1, true))
				AfterIndexDelay (pageReached);
		}

		/// <summary>
		/// Scrolls one page to the left and, after IndexDelay, calls pageReached; nothing happens
		/// on the first page.
		/// </summary>
		public void SetPageLeft (Action pageReached)
		{
			if (this.lastPage > 0 && MoveToPage (this.lastPage - 1, true))
				AfterIndexDelay (pageReached);
		}

		bool MoveToPage (int page, bool animated)
		{
			// Pages == 0 means no count is known, so any non-negative page is accepted; a rejected
			// page leaves the offset and lastPage unchanged.
			if (page < 0 || (this.pages > 0 && page >= this.pages))
				return false;
			this.SetContentOffset (new CGPoint (page * this.Frame.Width, this.ContentOffset.Y), animated);
			// lastPage and the page control change at once, before an animated scroll finishes, so
			// Page already reports the target while the view is still moving.
			this.lastPage = page;
			pageControl.CurrentPage = page;
			return true;
		}

		void AfterIndexDelay (Action action)
		{
			if (action == null)
				return;
			// A positive delay schedules a one-shot NSTimer on the current run loop; zero or less
			// runs the action synchronously.
			if (IndexDelay > 0)
				NSTimer.CreateScheduledTimer (IndexDelay, timer => action ());
			else
				action ();
		}

		public void UpdateContentSize()
		{
			// Example: width 320, 3 pages and PageSpace 20 give a content width of 980 at the
			// frame's height.
			contentSize = new CGSize (Frame.Size.Width * pages + pageSpace, Frame.Size.Height);
			this.ContentSize = contentSize;
		}


		public override void LayoutSubviews ()
		{
			// lastWidth is updated only when DidResize is set, so a handler attached later still
			// fires on its next layout.
			if(lastWidth != this.Frame.Width && DidResize!=null)
			{
				DidResize();
				this.lastWidth = this.Frame.Width;
			}
			base.LayoutSubviews ();
		}
	}
}
