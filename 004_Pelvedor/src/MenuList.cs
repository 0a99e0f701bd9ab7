/*
 * A table-style menu that lists its item's children, sorted by Order, one row per child.
 * ViewDidLoad runs Setup, which applies the menu layout widths, fills items and sets the
 * background. It then checks whether any item has an image, which decides row heights and table
 * height, and calls ParsMenu to install the table source and rebuild the map of click
 * destinations. A tapped row goes through DidSelectRow and NavigateChildItem, which opens the
 * mapped destination with ShowChild. SetupHeaderImage only stores a delegate in prod that builds a
 * header when called with a height. HandleDataTaskCompleted later attaches that header, or re-lays
 * out cells and recomputes the destinations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Data;
using Pelvedor.New;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
	[Widget ("Menu", 0, "default")]
	[Widget ("Menu", 2, "lijst")]
	[Widget ("Menu", 20, "lijst2")]
	[Widget ("Menu", 13, "grouped list")]
    class MenuList : BaseList<ApplicationItem, Pelvedor.New.DWDoubleListItemWithImage>
	{
		bool containsImages;
		UIView headerView;
		MenuLayoutData menuLayout;
		List<ApplicationItem> items;
		/// <summary>
		/// Maps each listed item to the item its row opens. CalculateClickDestinations rebuilds it
		/// in full each time it runs.
		/// </summary>
		Dictionary<ApplicationItem, ApplicationItem> clickDestinations;
		bool hasIcon;
		/// <summary>
		/// Stored by SetupHeaderImage; it is called with the header height.
		/// </summary>
		Action<float> prod;
		UIImage WidgetIkoontje;

		void ParsMenu()
		{
			var ms = new WidgetTableViewSource <Pelvedor.New.DWDoubleListItemWithImage, ApplicationItem> (TableView, items, DrawCell){
				OnSelect = DidSelectRow,
				HeightForRowInPath = delegate(NSIndexPath path) {
					// The base row height is two thirds of 80 or 60 points: a screen at least 768
					// wide gives 53.3, a narrower one gives 40.
					var height = ((UIScreen.MainScreen.Bounds.Width >= 768.0? 80.0f: 60.0f) / 3.0f * 2.0f);

					// Only single-column lists with images can get taller rows, and only for rows
					// whose item names an image.
					if (columns == 1 && containsImages && items[(int)path.Row].Image != null)
					{
						var icon = UIImage.FromBundle (items[(int)path.Row].Image);
						// A missing icon, or one 5 points wide or less, keeps the base height.
						if (icon == null || icon.Size.Width <= 5)
							return height;
						
						var size = new [] {
							0.0f,
							0.0f
						};
						
						// An icon wider than the table is scaled down to its width.
						var scale = Math.Min (1.0f, (float)TableView.Bounds.Width / (float)icon.Size.Width);
						size[0] = (float)icon.Size.Width * scale;
						size[1] = (float)icon.Size.Height * scale;
						// For example, a 320-wide table and a 640x200 icon give a scale of 0.5, an
						// icon 100 high and a row of 110. A 100x20 icon keeps scale 1, and 20 + 10
						// = 30 is below 40, so the row stays 40.
						height = (float)Math.Max (height, (size[1] + 10.0f));
					}

					return height;
				}
			};

			// Recomputed every time the source is rebuilt, so taps follow the current items.
			CalculateClickDestinations ();

			TableView.Source = ms;
			// A header is only shown in a single-column list.
			if (columns == 1 && headerView != null) {
				TableView.TableHeaderView = headerView;
				TableView.ScrollsToTop = true;
			} else {
				TableView.AllowsSelection = true;
				TableView.ScrollsToTop = false;
			}
		}

		public override bool CanBeMaster {
			get {
				return true;
			}
		}

		protected override void SetupHeaderImage (string headerImage)
		{
			// Nothing is built here. The header is made only when prod is invoked, and only when
			// the parent controller is an IAMHeaderProvider.
			prod = delegate(float height) {
				var topImage = ParentViewController as IAMHeaderProvider;
				if (topImage != null) {
					headerView = new UIView {
								ClipsToBounds = true,
					 			TranslatesAutoresizingMaskIntoConstraints = false
					};
					headerView.Frame = new CGRect (0, 0, View.Bounds.Width, height);
					var innerHeaderiew = new DWTopContainer ();
					innerHeaderiew.SetTopImages (new [] { headerImage });
					innerHeaderiew.View.TranslatesAutoresizingMaskIntoConstraints = false;

					topImage.SetTopImage (headerView);
					headerView.AddSubview (innerHeaderiew.View);
					// ParsMenu runs again so the new headerView is set as the table header; before
					// the view loads, ViewDidLoad does this instead.
					if (IsViewLoaded)
						ParsMenu ();
					headerView.LayoutIfNeeded ();
					
					this.TableView.ScrollsToTop = true;
				}
			};
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			
			// Loaded only when no icon was set before.
			WidgetIkoontje = WidgetIkoontje ?? UIImage.FromBundle ("Icons/Hamburger");
			
			Setup ();

			// Setup has to run first, because it fills items.
			containsImages = items.Exists (x => x.Image != null);
			
			// Without images the table is made 22 points taller.
			if (!containsImages)
				TableView.Frame = new CGRect (TableView.Frame.X, TableView.Frame.Y, TableView.Frame.Width, TableView.Frame.Height + 22);

			if (menuLayout != null) {
				menuLayout.LayoutCell ();
			}

			ParsMenu ();

			View.BackgroundColor = TableView.BackgroundColor = UIColor.White;
		}

		internal override void DrawCell (ApplicationItem item, UITableViewCell cell, NSIndexPath indexPath)
		{
			((Pelvedor.New.DWDoubleListItemWithImage)cell).Update (item, out hasIcon, !containsImages, menuLayout);
		}

		internal override void DidSelectRow (ApplicationItem item, NSIndexPath indexPath)
		{
			// Passes no ids with the item.
			NavigateChildItem (Tuple.Create (item, (long?[])null));
		}

		void Setup ()
		{
			// ApplicationItem must not be null here: the line that fills items reads its Children
			// without checking it.
			if (menuLayout != null && ApplicationItem.Children != null)
			{
				ApplicationItem.Children.ForEach (x => menuLayout.SetLayoutWidthForChild (x));
			}

			items = ApplicationItem.Children == null ? new List<ApplicationItem> () : ApplicationItem.Children.OrderBy (i => i.Order).ToList ();

			TableView.BackgroundColor = AppColors.Current.WindowBackgroundColor.ToNative ();
		}

		/// <summary>
		/// Works out what each row opens: the item itself when a page is known for its widget,
		/// else its first child that has one, so a folder item opens its first page.
		/// </summary>
		void CalculateClickDestinations ()
		{
			clickDestinations = new Dictionary<ApplicationItem, ApplicationItem> ();
			if (items == null)
				return;

			foreach (var item in items) {
				// An item with its own ControllerType, or without children, opens itself. For a
				// folder whose children have Order 1 (no page) and Order 2 (with a page), the
				// child with Order 2 opens. If no child has a page, FirstOrDefault gives null and
				// the item itself is used.
				var destination = item.ControllerType != null || item.Children == null ? item : item.Children.OrderBy (c => c.Order).FirstOrDefault (c => c.ControllerType != null);
				clickDestinations [item] = destination ?? item;
			}
		}

		/// <summary>
		/// Opens the page of the chosen item, through its click destination.
		/// </summary>
		void NavigateChildItem (Tuple<ApplicationItem, long?[]> selection)
		{
			ApplicationItem destination;
			// When the map is missing or lacks the item (for example, before ParsMenu has run),
			// the tapped item opens itself.
			if (clickDestinations == null || !clickDestinations.TryGetValue (selection.Item1, out destination))
				destination = selection.Item1;

			ShowChild (destination);
		}

		internal override void HandleDataTaskCompleted ()
		{
			// With a header, it is attached again through the parent's HideAncendents callback,
			// and only while the table has a source. Without an IAMHideableDescendent parent,
			// nothing is done.
			if (headerView != null) {
				var descendable = ParentViewController as IAMHideableDescendent;
				if (descendable == null) {
					return;
				}

				descendable.HideAncendents (he => {
					if (TableView.Source != null) {
						this.TableView.TableHeaderView = this.headerView;
					}
				});
			} else {
				if(menuLayout != null) {
					menuLayout.LayoutCell ();
				}

				// Before the view loads, items has not been filled, so the destinations are left
				// alone.
				if (IsViewLoaded) {
					CalculateClickDestinations();
				}
			}
		}

		public static void PreInitializeWidget (ApplicationItem item)
		{
			// Readies image views for the cell type used by this list, for the given item.
			DWListCell.PreloadImageViews (item, typeof(Pelvedor.New.DWDoubleListItemWithImage));
		}
	}
}
