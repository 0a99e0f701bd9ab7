// Stand-in of the native page-fold gallery (HCPaperFoldGalleryView) that 003_ApiDefinition binds: it keeps
// its pages and the current one, asks its data source for them and reports each move; no folding is drawn.
using System;
using CoreGraphics;
using UIKit;

namespace PaperFoldGallery
{
	/// <summary>
	/// Supplies the pages of a gallery.
	/// </summary>
	public interface IHCPaperFoldGalleryViewDataSource
	{
		nint NumberOfPagesInGallery (HCPaperFoldGalleryView galleryView);

		UIView ViewForPageNumber (HCPaperFoldGalleryView galleryView, nint pageNumber);
	}

	public class DidScrollToPageNumberEventArgs : EventArgs
	{
		public DidScrollToPageNumberEventArgs (nint oldPageNumber, nint newPageNumber)
		{
			OldPageNumber = oldPageNumber;
			NewPageNumber = newPageNumber;
		}

		public nint OldPageNumber { get; }
		public nint NewPageNumber { get; }
	}

	public class WillFoldToPageNumberEventArgs : EventArgs
	{
		public WillFoldToPageNumberEventArgs (nint pageNumber) { PageNumber = pageNumber; }

		public nint PageNumber { get; }
	}

	public class WillUnfoldToPageNumberEventArgs : EventArgs
	{
		public WillUnfoldToPageNumberEventArgs (nint pageNumber) { PageNumber = pageNumber; }

		public nint PageNumber { get; }
	}

	/// <summary>
	/// Shows one page at a time, filling the gallery. Moving forward folds (WillFoldToPageNumber), moving
	/// back unfolds (WillUnfoldToPageNumber); DidScrollToPageNumber follows once the page is shown.
	/// </summary>
	public class HCPaperFoldGalleryView : UIView
	{
		UIView pageView;
		bool observing = true;

		public HCPaperFoldGalleryView (CGRect frame) : base (frame)
		{
		}

		public IHCPaperFoldGalleryViewDataSource DataSource { get; set; }

		public nint CurrentPageNumber { get; private set; }

		public event EventHandler<DidScrollToPageNumberEventArgs> DidScrollToPageNumber;
		public event EventHandler<WillFoldToPageNumberEventArgs> WillFoldToPageNumber;
		public event EventHandler<WillUnfoldToPageNumberEventArgs> WillUnfoldToPageNumber;

		/// <summary>The number of pages the data source gives; 0 without one.</summary>
		public nint PageNumberOfPagesInGallery (HCPaperFoldGalleryView galleryView)
		{
			return DataSource == null ? 0 : DataSource.NumberOfPagesInGallery (galleryView);
		}

		/// <summary>Goes to the page; a page out of range is ignored.</summary>
		public void SetCurrentPageNumber (nint pageNumber, bool animated)
		{
			if (pageNumber < 0 || pageNumber >= PageNumberOfPagesInGallery (this) || pageNumber == CurrentPageNumber)
				return;
			var old = CurrentPageNumber;
			if (observing) {
				if (pageNumber > old)
					WillFoldToPageNumber?.Invoke (this, new WillFoldToPageNumberEventArgs (pageNumber));
				else
					WillUnfoldToPageNumber?.Invoke (this, new WillUnfoldToPageNumberEventArgs (pageNumber));
			}
			CurrentPageNumber = pageNumber;
			ReloadData ();
			if (observing)
				DidScrollToPageNumber?.Invoke (this, new DidScrollToPageNumberEventArgs (old, pageNumber));
		}

		/// <summary>Asks the data source again for the current page and shows it.</summary>
		public void ReloadData ()
		{
			if (pageView != null && pageView.Superview == this)
				pageView.RemoveFromSuperview ();
			pageView = null;
			if (DataSource == null || CurrentPageNumber >= PageNumberOfPagesInGallery (this))
				return;
			pageView = DataSource.ViewForPageNumber (this, CurrentPageNumber);
			if (pageView == null)
				return;
			pageView.Frame = Bounds;
			AddSubview (pageView);
		}

		/// <summary>Stops reporting moves.</summary>
		public void RemoveObservers ()
		{
			observing = false;
		}
	}
}
