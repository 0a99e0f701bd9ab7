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
		float pageSpace = 0;
		int pages;

		public Action<int> OnPageSelected;

		int lastPage;
		nfloat lastWidth;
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
		}
		
		public float PageSpace
		{
			set{
				this.pageSpace = value;
				this.UpdateContentSize ();
				this.UpdatePage ();
			}
		}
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
			pageControl.CurrentPage = (int)Math.Floor ((float)((this.ContentOffset.X - pageWidth / 2) / pageWidth) + 1);
			if (this.lastPage != pageControl.CurrentPage) {
				this.lastPage = (int)pageControl.CurrentPage;
				if (OnPageSelected != null)
					OnPageSelected (this.lastPage);
			}
		}

		void HandlerScrollViewScrolled (object sender, EventArgs e)
		{
			if(this.ContentOffset.X < 0)
			{
				if(this.Direction == DWScrollViewDirections.DWScrollViewDirectionLeft)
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
			pageControl.CurrentPage = (int)Math.Floor ( (float)((this.ContentOffset.X - pageWidth / 2) / pageWidth) + 1) % this.pages;
		}

		public void UpdateContentSize()
		{
			contentSize = new CGSize (Frame.Size.Width * pages + pageSpace, Frame.Size.Height);
			this.ContentSize = contentSize;
		}


		public override void LayoutSubviews ()
		{
			if(lastWidth != this.Frame.Width && DidResize!=null)
			{
				DidResize();
				this.lastWidth = this.Frame.Width;
			}
			base.LayoutSubviews ();
		}
	}
}
