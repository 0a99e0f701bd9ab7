using System;
using UIKit;
using System.Collections.Generic;
using CoreGraphics;
using System.IO;
using CoreAnimation;
using Foundation;
using System.Linq;

namespace Pelvedor {
	[Widget("RSS", (int)ThemeScreenTypes.LeftScreen, "rss")]
	[Widget("RSS", (int)ThemeScreenTypes.RightScreen, "badge")]
	internal class RssViewController : BaseList<CMSListContent, DWTableViewCell> {

        enum Weergave : int { Rss = 1, Badge = 2 }

        bool showDate, showImages;
        Weergave weergave = Weergave.Rss;

        // A row shows the item's title and, under it, its date.
        public RssViewController()
        {
            resolveTitle = item => item.Name ?? string.Empty;
            resolveDetail = item => item.SortDate == DateTime.MinValue ? string.Empty : item.SortDate.ToString("dd/MM/yyyy - H:mm");
        }
        
        // Override
        public override void ViewDidLoad()
        {
			base.ViewDidLoad();
        }

		protected override void ViewDidStart()
		{
			CmsListObjects = CurrentDataWidget.CurrentCollection.SafeConvert();
			weergave = string.Equals(CurrentDataWidget.ApplicationItem?.itemWidgetName, "badge", StringComparison.InvariantCultureIgnoreCase) ? Weergave.Badge : Weergave.Rss;
			this.HasLeftRightSwiping = true;
			Setup ();
		}

		private void Setup ()
		{
			this.ApplyThemeLayout ("scaleableview", objects => {
				if (objects.Length == 0)
					return;

				// Rss mode scales by the view's width, and badge mode by its height.
				this.ScaleViews(this.weergave == Weergave.Rss ? this.View.Frame.Width : this.View.Frame.Height, objects);
			});
		}

		protected override void SetDataSource(ICollection<CMSListContent> data)
		{
			base.SetDataSource(data);

			// Theme flags are read again each time data is set.
			showDate = IsThemeValueTrue(@"laat-datum-zien");
			showImages = IsThemeValueTrue(@"laat-plaatje-zien");
		}
        
        // Cell binder method.
		internal override void DrawCell(CMSListContent item, UITableViewCell cell, NSIndexPath indexPath)
		{
			((DWTableViewCell)cell).ApplyTheme();
			if (item == null)
				return;

			if (item.SortDate != null)
			{
				// When dates are shown, the image view is made invisible whenever the item has a
				// date.
				if (showDate)
					cell.ImageView.Alpha = 0.0F;
			}
			var dwCell = (DWTableViewCell)cell;
			dwCell.Tag += 10;
              
            if (item.ImageId != null)
			{
				if (showImages)
				{
					// Badge mode and default images go through SetAlbumImage. Other images load as
					// widget images.
					if (weergave != Weergave.Rss || item.ImageId.IsDefaultImage())
					{
						cell.ImageView.SetAlbumImage(item.ImageId);
					}
					else
					{
						cell.ImageView.LoadForWidget(item.ImageId);
					}
				}
				else
				{
					cell.ImageView.Hidden = true;
				}
			}
		}
		
		// Event implementation
		internal override void DidSelectRow (CMSListContent item, NSIndexPath indexPath)
		{
			if (item == null)
				return;

			// When moving from icalview to rssview, get item based on its externid and headlineindex instead of index.
			var feeditem = CmsListObjects.FirstOrDefault (x => x.ExternId == item.ExternId && x.HeadlineIndex == item.HeadlineIndex) ?? item;

			//Return when there is no article url inside the rss object.
			if (string.IsNullOrEmpty (Path.GetFileName (feeditem.Url)))
				return;

			var alert = new RssDetailViewController (CmsListObjects, feeditem);
			alert.CurrentDataWidget = this;
			alert.ApplicationItem = ApplicationItem;
			NavigationController.PushViewController (alert, true);
		}
		// widget type shortcut (iphoneslides)
		internal static void PreInitializeWidget(ApplicationItem instance)
		{
			if (instance.itemWidgetName.Equals ("badge", StringComparison.InvariantCultureIgnoreCase))
			{
				// parameters for badge
				instance.columnCount = 2;
				instance.values.Add(new GroundColorTypeValue() {Value = "rssbadgeview"});
				instance.workCategory = "badge";
				instance.cellTemplate = "badgecell";
			}
		}

		/// <summary>
		/// The feed is loaded when the list's view has loaded: its data task is initialized (the
		/// feed is fetched when there are no items yet) and then completed (the items are bound).
		/// </summary>
		public override void LoadView()
		{
			base.LoadView();
			DataTaskInitialized();
			DataTaskCompleted();
		}

		/// <summary>
		/// The connector's feed items become the list's rows.
		/// </summary>
		internal override void HandleDataTaskCompleted()
		{
			var items = ActiveDataConnector?.DataSource?.Result as ICollection<CMSListContent>;
			if (items != null)
				SetDataSource(items);
			base.HandleDataTaskCompleted();
		}
	}
}
