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
		ICanUnwireEvents
	{
		private static int defaultCellViewTag=1;
		private Pelvedor.PaperFoldGallery.HCPaperFoldGalleryView galleryView;
		private nint lastPage;
		private bool cleanedUp=false;
		private Foundation.NSObject orientationObserver;
		private Action onSwitch;

		private NSString galleryCellIdentifier=new NSString("GalleryCellIdentifier");

		static FoldNavigationViewController()
		{
		}
		private void WillFoldToPageNumber (object o, Pelvedor.PaperFoldGallery.WillFoldToPageNumberEventArgs e)
		{
			// Forward navigation is announced only while the current index is a valid tag.
			if ( CoreUtilities.IsValidTag(RootController.GetCurrentItemIndex()))
			{
				this.RootController.WillNavigateToNext();
			}
		}
		private void WillUnfoldToPageNumber (object o, Pelvedor.PaperFoldGallery.WillUnfoldToPageNumberEventArgs e)
		{
			// No back navigation is announced from index 0.
			if ((RootController.GetCurrentItemIndex() != 0))
			{
				this.RootController.WillNavigateBack();
			}
		}
		
		/// <summary>
		/// Handlers are detached before the gallery leaves its window, so no fold event reaches
		/// this controller during teardown.
		/// </summary>
		public void DoUnwireEvents()
		{
			this.galleryView.WillFoldToPageNumber-=this.WillFoldToPageNumber;
			this.galleryView.WillUnfoldToPageNumber-= this.WillUnfoldToPageNumber;
			this.galleryView.DidScrollToPageNumber-= this.DidScrollToPageNumber;

			//In our special case we need to dispose
			this.galleryView.WillMoveToWindow(null);
			this.galleryView.RemoveObservers();
			NSNotificationCenter.DefaultCenter.RemoveObserver(this.orientationObserver);
		}
		
		private void DidScrollToPageNumber (object sender, Pelvedor.PaperFoldGallery.DidScrollToPageNumberEventArgs e)
		{
			// Updates are skipped when the old page is 0 or DefaultTag.
			if(e.OldPageNumber !=0 && e.OldPageNumber != CoreUtilities.DefaultTag)UpdateBrowser(e.OldPageNumber,e.NewPageNumber);
		}
		
		/// <summary>
		/// Only the new page's controller is resolved. The cache is then refreshed around
		/// RootController's current index.
		/// </summary>
		private void UpdateBrowser(nint oldPage,nint newPage)
		{
			var old=this.RootController.GetTabForIndex((int)oldPage);
			var newPg=this.RootController.GetTabForIndex((int)newPage);
			
			this.RootController.ResolveViewController(((IAMSwipeControllerWidget)newPg).ViewController);
			
			//Update cache of the next and previous 
			this.RootController.ViewCache((int)this.RootController.GetCurrentItemIndex());

		}
		
		internal override void DidStart()
		{
			//Super
			base.DidStart();

			//Orientation Issue
			orientationObserver=NSNotificationCenter.DefaultCenter.AddObserver(UIApplication.DidChangeStatusBarOrientationNotification, (notification) => {
				SharedApplication.Instance.OrientationDidRotate(notification);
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
			if (SharedApplication.Instance.IsOnSimulator)
			{
				// On the simulator the gallery is created but gets no background, no event
				// handlers and is not added to the view.
				this.galleryView = new PaperFoldGallery.HCPaperFoldGalleryView(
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
				this.galleryView = new PaperFoldGallery.HCPaperFoldGalleryView(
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
		}
		internal override void Next()
		{

			// Advances only while the page number is below the gallery's page count. With 5 pages,
			// page 4 can still move to 5.
			if(this.galleryView.CurrentPageNumber < (uint)this.galleryView.PageNumberOfPagesInGallery(this.galleryView))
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
