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
	internal class RssViewController : BaseList<CMSListContent, UITableViewCell> {

        enum Weergave : int { Rss = 1, Badge = 2 }

        bool showDate, showImages;
        Weergave weergave = Weergave.Rss;
        
        // Override
        public override void ViewDidLoad()
        {
			base.ViewDidLoad();
        }

		protected override void ViewDidStart()
		{
			CmsListObjects = CurrentDataWidget.CurrentCollection.SafeConvert();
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
			((DWLinkCell)cell).ApplyTheme();
			if (item == null)
				return;

			if (item.SortDate != null)
			{
				// When dates are shown, the image view is made invisible whenever the item has a
				// date.
				if (showDate)
					cell.ImageView.Alpha = 0.0F;
			}
			var dwCell = (DWLinkCell)cell;
			dwCell.Tag += 10;
              
            if (item.imageUrl != null)
			{
				if (showImages)
				{
					// Badge mode and default images go through SetAlbumImage. Other images load as
					// widget images.
					if (weergave != Weergave.Rss || item.imageUrl.IsDefaultImage())
					{
						cell.ImageView.SetAlbumImage(item.imageUrl);
					}
					else
					{
						cell.ImageView.LoadForWidget(item.imageUrl);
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
			if (string.IsNullOrEmpty (Path.GetFileName (feeditem.ArticleUrl)))
				return;

			var alert = new ApplicationItemMenuViewController (CmsListObjects, feeditem);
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
	}
}
