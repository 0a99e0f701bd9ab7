/*
 * Shows an intro of at most three swipeable pages, each an AMPhotoView built from one visible
 * child of the widget's item. ViewDidLoad adds the pager and calls SetupSortExpressions, which
 * filters the children on a worker thread. Back on the main thread, it keeps them as pageItems and
 * converts them to CMSListContent for SetDataSource. BindData then rebuilds the pages and hides
 * the activity indicator, and a tap on page i opens pageItems[i].
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics;
using System.Collections.Generic;

using System.Linq;
using System.Threading.Tasks;

namespace Pelvedor
{
	[Widget ("Intro")]
	[PelvedorID("153C2BC1-DFB6-44EB-BD6E-34E059E50242", "Intro widget")]

	[Preserve(AllMembers=true)]
	class INController : DataWidgetBase<CMSListContent>
	{
		DWHorizontalScrollViewWithPages pager;
		List<UIView> pages;
		List<CMSListContent> data;
		List<ApplicationItem> pageItems;

		public INController (IntPtr ptr)
			:base (ptr) {
			
		}


		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			IgnorePager = true;
			data = new List<CMSListContent> () {
			};
			pager = new DWHorizontalScrollViewWithPages (View.Bounds) {
				AutoresizingMask = UIViewAutoresizing.FlexibleDimensions
			};
			View.AddSubview (pager);
			SetupSortExpressions ();
		}
		public override void ViewDidLayoutSubviews ()
		{
			
			base.ViewDidLayoutSubviews ();
		}
		void CreatePages ()
		{

			// Old pages leave the pager first, so a second bind replaces them instead of stacking.
			pages?.ForEach (page => page.RemoveFromSuperview ());
			pages = new List<UIView> ();
			for (var i = 0; i < 3 && i < data.Count; i++) {

				var pageView = new AMPhotoView ();
				pageView.DoghnutItem = data [i];
				pageView.TriggerLanguageChanged ();
				pageView.SizeChanged += (size) => {
					UpdateImageSize (pageView);
				};
				pageView.Frame = pager.FrameOfPage (i);

				// A tap on a page opens the item it shows.
				var opened = pageItems != null && i < pageItems.Count ? pageItems [i] : null;
				// opened is declared inside the loop, so each page's tap keeps its own item.
				// pageItems and data come from the same list in the same order, so index i
				// matches.
				pageView.AddGestureRecognizer (new UITapGestureRecognizer (() => OpenPage (opened)));
				pager.AddSubview (pageView);
				pages.Add (pageView);
			}
			pager.Pages = pages.Count;
			pager.UpdateContentSize ();
		}

		/// <summary>
		/// The page's image fills its width, keeping its proportions, above the texts.
		/// </summary>
		void UpdateImageSize (AMPhotoView pageView)
		{
			var image = pageView.ImageView.Image;
			var width = pageView.Frame.Width;
			// For a 320-point page and a 640x480 image, the height is 240, capped at the page's
			// height. No image, or an image of zero width, gives 0.
			var height = image == null || image.Size.Width == 0 ? 0 : image.Size.Height * width / image.Size.Width;
			pageView.ImageView.Frame = new CGRect (0, 0, width, (nfloat)Math.Min ((double)height, (double)pageView.Frame.Height));
		}

		/// <summary>
		/// Opens the chosen item's screen over the intro.
		/// </summary>
		void OpenPage (ApplicationItem item)
		{
			if (item != null)
				ShowChild (item);
		}
		protected override void ViewDidStart ()
		{

		}

		internal override void CleanUp ()
		{
			// Pages that implement ICanUnwireEvents are unwired before the references are dropped.
			pages?.ForEach (page => (page as ICanUnwireEvents)?.DoUnwireEvents());
			pages = null;
			data = null;
			pager = null;
			base.CleanUp ();
		}

		public INController () : base() {

		}
		private void SetupSortExpressions()
		{
			// The intro pages are the intro item's visible children, each shown by its caption,
			// description and image.
			var intro = ApplicationItem;
			
			Task.Run(() => {
				// No item or no children gives an empty list, and so no pages.
				var results = intro == null || intro.Children == null ? new List<ApplicationItem>() : intro.Children.Where(child => child.Visible).ToList();
				// Results are read on a worker thread and passed to the UI on the main thread.
				BeginInvokeOnMainThread(() => {
					pageItems = results;
					SetDataSource(results.Select(child => new CMSListContent { Name = child.Caption, Description = child.Description, ImageId = child.Image }).ToList());
				});
			});
		}

		void HandleOnDataTaskCompleted(object sender, EventArgs e) {
			InvokeOnMainThread(delegate {
				var data = Data as ICollection<CMSListContent>;
				SetDataSource(data);
			});
		}

		protected override void SetDataSource (ICollection<CMSListContent> data)
		{
			// Copied to a list so that CreatePages can index it by position.
			this.data = data.ToList();

			BindData ();
		}

		protected virtual void WireLocalEvents()
		{
			OnDataTaskCompleted += HandleOnDataTaskCompleted;
		}


		protected virtual void UnwireLocalEvents()
		{
			OnDataTaskCompleted -= HandleOnDataTaskCompleted;
		}
		private void BindData ()
		{

			CreatePages ();
			HideActivityIndicator ();
		}
	}
}
