/*
 * A menu page that shows its item's children as a grid of tappable icons inside a paged horizontal
 * scroll view. ViewDidLoad calls BouwScrollView, which creates the scroll view and fills it
 * through Initialise and InternalInitialise; those build an ImageGrid from the children sorted by
 * Order. AddItemFromImageView is handed to the grid to set up each icon view: it adds a caption
 * label and a tap handler that opens the child through ShowChild. RebindData goes through
 * RebuildLayout, which sets needsRebuildLayout and, only once the view is loaded, removes the icon
 * views and builds the grid again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	[Widget ("Menu", 11, "WPF7")]
	[Widget ("Menu", 10, "Iconen 1 breed")]
	[Widget ("Menu", 9, "Iconen 2 breed")]
	[Widget ("Menu", 5, "Iconen 5 breed")]
	[Widget ("Menu", 6, "Iconen 4 breed")]
	[Widget ("Menu", 7, "Iconen 3 breed")]
	[Widget ("Menu", 14, "Scroll menu")]
	[Widget ("Menu", 16, "PrettyLights")]
	[Widget ("Menu", 17, "Image menu")]
	[Widget ("Menu", 18, "Text menu")]
	[Widget ("Menu", 19, "Big image menu")]
	[Widget ("Menu", 21, "lijstAdvanced")]
	[Widget ("Menu", 22, "Iconen simpel")]
	class ImageMenu : DataWidgetBase<ApplicationItem>
	{
		/// <summary>
		/// Created by BouwScrollView; DoRebuildLayout reuses it when it already exists and only
		/// calls BouwScrollView while it is still null.
		/// </summary>
		DWHorizontalScrollViewWithPages scrollView;
		List<ApplicationItem> itemsList;
		bool newStyleSyling;
		bool multiLineTextLabel;
		bool ShowOverLayInBackgroundColorIfNotInMenuItem;
		bool AdjustsFontSizeToFitWidth;
		bool highlightTitleOnSelect;
		bool highlightImageOnSelect;
		const float IndicatorHeight = 20f;
		nfloat maxX;
		UIView webViewHolder;
		UIView headerView;
		UIView topImageView;
		/// <summary>
		/// Replaced by a new grid on every build; DoRebuildLayout takes the old icon views off the
		/// scroll view before the replacement is made.
		/// </summary>
		ImageGrid<ApplicationItem> grid;
		MenuLayoutData menuLayout;
		bool PrettyLights;
		bool measureTopView;
		bool viewMeasured;
		bool needsRebuildLayout;
		/// <summary>
		/// The item whose icon was tapped last, stored just before ShowChild runs.
		/// </summary>
		ApplicationItem openingItem;

		public ImageMenu ()
		{
		}

		public ImageMenu (IntPtr ptr) :
		base (ptr)
		{
		}

		internal void ParsWeergave ()
		{
		}

		protected override void HeightChangedOfTopImageView (DWTopContainer container, nfloat height)
		{
		}

		protected override void PlaceTopImageView (UIView view)
		{
		}

		public override void WillRotate (UIInterfaceOrientation toInterfaceOrientation, double duration)
		{
		}

		public override void DidRotate (UIInterfaceOrientation fromInterfaceOrientation)
		{
		}

		public override void DidRotateWhileAway (UIInterfaceOrientation fromInterfaceOrientation)
		{
		}

		/// <summary>
		/// Sets the flag first. The rebuild runs at once only when the view exists, because
		/// DoRebuildLayout needs View and its bounds. Before that, the first build in ViewDidLoad
		/// reads the current children anyway.
		/// </summary>
		void RebuildLayout ()
		{
			needsRebuildLayout = true;
			if (IsViewLoaded)
				DoRebuildLayout ();
		}

		void UpdateHeaderHeight ()
		{
		}

		void ParsWeergaveForTablet (nfloat headerHeight)
		{
		}

		void ShapeMenuForTablet (int originalColumns, int extraColumns, nfloat extraWidthPadding, float reduceVerticalPaddingFactor)
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			View.BackgroundColor = UIColor.White;
			// The scroll view takes View.Bounds, so it can only be built once the view is loaded.
			BouwScrollView ();
		}

		/// <summary>
		/// Builds the grid again from the page's current items.
		/// </summary>
		void DoRebuildLayout ()
		{
			needsRebuildLayout = false;
			// When no scroll view exists yet, BouwScrollView both creates and fills it, so
			// returning here avoids filling it twice.
			if (scrollView == null) {
				BouwScrollView ();
				return;
			}

			// Only the DWImageView subviews (the icons) are removed. ToList takes them all first,
			// so no view is removed while the sequence is still being read.
			foreach (var view in scrollView.Subviews.OfType<DWImageView> ().ToList ())
				view.RemoveFromSuperview ();
			Initialise (scrollView.Bounds);
		}

		public override void ViewDidLayoutSubviews ()
		{
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
		}

		public override void RebindData ()
		{
			// New data for the page means new children, so the whole grid is built again.
			RebuildLayout ();
		}

		/// <summary>
		/// Puts the scroll view holding the grid on the screen and fills it.
		/// </summary>
		void BouwScrollView ()
		{
			// The autoresizing mask keeps the scroll view the size of View; the grid itself is
			// laid out against the bounds it has at this moment.
			scrollView = new DWHorizontalScrollViewWithPages (View.Bounds) {
				AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight
			};
			View.AddSubview (scrollView);
			Initialise (scrollView.Bounds);
		}

		/// <summary>
		/// Lays the page's items out as a grid of icons, ordered by Order; the layout's column count
		/// is used, else three.
		/// </summary>
		void InternalInitialise (CGRect rect)
		{
			// A missing item or a null child list gives an empty list, so the grid gets no icons
			// instead of failing. Children with Order 3, 1, 2 come out as 1, 2, 3.
			itemsList = ApplicationItem == null || ApplicationItem.Children == null ? new List<ApplicationItem> () : ApplicationItem.Children.OrderBy (i => i.Order).ToList ();
			// A missing layout, or a column count below 1, falls back to three columns. For
			// example, _columns 4 gives 4 columns and 0 gives 3.
			var columns = menuLayout != null && menuLayout._columns >= 1 ? (int)menuLayout._columns : 3;

			// An item without an image passes an empty string as its image name.
			grid = new ImageGrid<ApplicationItem> (scrollView, rect, itemsList, columns, 0, i => i.Image ?? string.Empty, AddItemFromImageView, true);
		}

		void Initialise (CGRect rect)
		{
			InternalInitialise (rect);
		}

		void InitializeWithDynamicHeight (CGRect rect)
		{
		}

		/// <summary>
		/// Makes the icon of the item open the item's page when tapped.
		/// </summary>
		void AddItemFromImageView (ApplicationItem menuItem, DWImageView imageView)
		{
			// Ties the view to its item so it can be found again from the view.
			imageView.AppItemContext = menuItem;
			imageView.AccessibilityLabel = menuItem.Caption;
			// The caption sits at the foot of the icon.
			imageView.AddSubview (new UILabel (new CGRect (0, imageView.Frame.Height - 24, imageView.Frame.Width, 24)) {
				Text = menuItem.Caption,
				TextAlignment = UITextAlignment.Center,
				AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleTopMargin
			});
			imageView.OnClick = delegate {
				// Recorded before ShowChild runs, so openingItem already names the item being
				// opened.
				openingItem = menuItem;
				ShowChild (menuItem);
			};
		}

		internal void AddItem (ApplicationItem menuItem, CGRect rect)
		{
		}

		internal void AddItemNieuweStijl (ApplicationItem menuItem, CGRect rect, DWImageView iconImageView, UIView parent)
		{
		}

		internal void AddItemOudeStijl (ApplicationItem menuItem, CGRect rect)
		{
		}

		void CreateHeaderView (float height)
		{
		}

		void RefreshHeaderView ()
		{
		}

		/// <summary>
		/// The constructor takes the padding first and the column count second, which is not the
		/// order in which the fields are declared.
		/// </summary>
		struct MenuShapeParams
		{
			public int extraColumns;
			public float extraWidthPadding;
			public float reduceVerticalPaddingFactor;

			public MenuShapeParams (float extraWidthPadding, int extraColumns, float reduceVerticalPaddingFactor)
			{
				this.extraWidthPadding = extraWidthPadding;
				this.extraColumns = extraColumns;
				this.reduceVerticalPaddingFactor = reduceVerticalPaddingFactor;
			}
		}
	}
}
