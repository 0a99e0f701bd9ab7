using System;
using System.Collections.Generic;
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
		ImageGrid<ApplicationItem> grid;
		MenuLayoutData menuLayout;
		bool PrettyLights;
		bool measureTopView;
		bool viewMeasured;
		bool needsRebuildLayout;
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

		void RebuildLayout ()
		{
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
		}

		void DoRebuildLayout ()
		{
		}

		public override void ViewDidLayoutSubviews ()
		{
		}

		public override void ViewDidAppear (bool animated)
		{
		}

		public override void RebindData ()
		{
		}

		void BouwScrollView ()
		{
		}

		void InternalInitialise (CGRect rect)
		{
		}

		void Initialise (CGRect rect)
		{
		}

		void InitializeWithDynamicHeight (CGRect rect)
		{
		}

		void AddItemFromImageView (ApplicationItem menuItem, DWImageView imageView)
		{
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
