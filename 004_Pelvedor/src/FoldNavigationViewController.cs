using System;
using UIKit;
using Foundation;
using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// Page-fold navigation. Gallery events and the orientation observer are registered in DidStart
	/// and have to be released through DoUnwireEvents.
	/// </summary>
	internal class FoldNavigationViewController:AnimationNavigationController,
		ICanUnwireEvents, global::PaperFoldGallery.IHCPaperFoldGalleryViewDataSource
	{
		private static int defaultCellViewTag=1;
		private global::PaperFoldGallery.HCPaperFoldGalleryView galleryView;
		private nint lastPage;
		private bool cleanedUp=false;
		private Foundation.NSObject orientationObserver;
		private Action onSwitch;

		private NSString galleryCellIdentifier=new NSString("GalleryCellIdentifier");

		static FoldNavigationViewController()
		{
		}

		public FoldNavigationViewController(UIView view, IAMSiblingNavigation<UIViewController> browser, Action onSwitch)
			: base(view, browser, onSwitch)
		{
			this.onSwitch = onSwitch;
		}

		/// <summary>
		/// The gallery's pages are the siblings.
		/// </summary>
		public nint NumberOfPagesInGallery(global::PaperFoldGallery.HCPaperFoldGalleryView galleryView)
		{
			return this.browser.Count;
		}

		public UIView ViewForPageNumber(global::PaperFoldGallery.HCPaperFoldGalleryView galleryView, nint pageNumber)
		{
			var controller = this.browser.GetTabForIndex((int)pageNumber);
			return controller != null ? controller.View : null;
		}

		private void WillFoldToPageNumber (object o, global::PaperFoldGallery.WillFoldToPageNumberEventArgs e)
		{
			// Forward navigation is announced only while the current index is valid.
			if (this.browser.Index >= 0 && e.PageNumber != this.browser.Index && this.currentViewController != null)
			{
				this.currentViewController.ViewWillDisappear(true);
			}
		}
		private void WillUnfoldToPageNumber (object o, global::PaperFoldGallery.WillUnfoldToPageNumberEventArgs e)
		{
			// No back navigation is announced from index 0.
			if ((this.browser.Index > 0) && e.PageNumber != this.browser.Index)
			{
				this.currentViewController.ViewWillDisappear(true);
			}
		}
		
		/// <summary>
		/// Handlers are detached before the gallery leaves its window, so no fold event reaches
		/// this controller during teardown.
		/// </summary>
		public void DoUnwireEvents()
		{
			// Nothing was wired before DidStart made the gallery.
			if (this.galleryView == null)
				return;
			this.galleryView.WillFoldToPageNumber-=this.WillFoldToPageNumber;
			this.galleryView.WillUnfoldToPageNumber-= this.WillUnfoldToPageNumber;
			this.galleryView.DidScrollToPageNumber-= this.DidScrollToPageNumber;

			//In our special case we need to dispose
			this.galleryView.WillMoveToWindow(null);
			this.galleryView.RemoveObservers();
			NSNotificationCenter.DefaultCenter.RemoveObserver(this.orientationObserver);
		}
		
		private void DidScrollToPageNumber (object sender, global::PaperFoldGallery.DidScrollToPageNumberEventArgs e)
		{
			// Updates are skipped when the page did not change.
			if(e.NewPageNumber != this.browser.Index)UpdateBrowser(e.OldPageNumber,e.NewPageNumber);
		}
		
		/// <summary>
		/// The new page's sibling becomes the shown one, which also loads its next and previous;
		/// the old page's controller is told it disappeared.
		/// </summary>
		private void UpdateBrowser(nint oldPage,nint newPage)
		{
			var old=this.browser.GetTabForIndex((int)oldPage);
			var newPg=this.MoveTo((int)newPage);
			
			if (old != null)
				old.ViewDidDisappear(true);
			if (newPg != null)
				newPg.ViewDidAppear(true);
			this.lastPage = newPage;
		}
		
		internal override void DidStart()
		{
			//Super
			base.DidStart();

			//Orientation Issue
			orientationObserver=NSNotificationCenter.DefaultCenter.AddObserver(UIApplication.DidChangeStatusBarOrientationNotification, (notification) => {
				// Width and height are swapped from the superview's bounds. A 320×480 superview
				// gives a 480×320 frame.
				this.View.Frame=new CGRect(
					this.View.Superview.Frame.X,
					this.View.Superview.Frame.Y,
					this.View.Superview.Bounds.Height,
					this.View.Superview.Bounds.Width);
				this.View.SetNeedsDisplay();
				this.galleryView.SetNeedsDisplay();
				this.galleryView.Frame=this.View.Frame;
				this.galleryView.ReloadData();
			});

			//HACK: Sigtop issue
			if (ObjCRuntime.Runtime.Arch == ObjCRuntime.Arch.SIMULATOR)
			{
				// On the simulator the gallery is created but gets no background, no event
				// handlers and is not added to the view.
				this.galleryView = new global::PaperFoldGallery.HCPaperFoldGalleryView(
					new CGRect( 
						this.View.Frame.X,
						this.View.Frame.Y,
						this.View.Bounds.Height,
						this.View.Bounds.Width))
				{
					DataSource = this
				};
			}
			else
			{
				this.galleryView = new global::PaperFoldGallery.HCPaperFoldGalleryView(
					new CGRect( 
						this.View.Frame.X,
						this.View.Frame.Y,
						this.View.Bounds.Height,
						this.View.Bounds.Width))
				{
					DataSource = this
				};
				this.galleryView.BackgroundColor = UIColor.White;
				//Our Event wirings for Custom Behaviour for the Folding stuff
				this.galleryView.WillFoldToPageNumber+= this.WillFoldToPageNumber;
				this.galleryView.WillUnfoldToPageNumber+=this.WillUnfoldToPageNumber;
				this.galleryView.DidScrollToPageNumber+=this.DidScrollToPageNumber;

				this.View.AddSubview(this.galleryView);
			}

			// The gallery opens on the shown sibling.
			this.lastPage = this.browser.Index;
			this.galleryView.SetCurrentPageNumber(this.lastPage, false);
			this.galleryView.ReloadData();
		}
		internal override void Next()
		{

			// Advances only while a page follows: with 5 pages, page 4 is the last.
			if(this.galleryView.CurrentPageNumber + 1 < this.galleryView.PageNumberOfPagesInGallery(this.galleryView))
			{
				var dPage=this.galleryView.CurrentPageNumber;
				dPage++;
				this.galleryView.SetCurrentPageNumber(dPage, true);
			}
		}
		internal override void Previous()
		{
			// Stops at page 0.
			if (this.galleryView.CurrentPageNumber >= 1)
			{
				var dPage=this.galleryView.CurrentPageNumber;
				dPage--;
				this.galleryView.SetCurrentPageNumber(dPage,true);
			}
		}

	}
}
